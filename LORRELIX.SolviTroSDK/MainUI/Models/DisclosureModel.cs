/*
 * Describes one disclosed storage item: its identifier, type, lifetime as a number and as text,
 * refresh flag, domain, purpose numbers and a list of ConsentModel entries. Its nullable fields
 * stay null when absent.
 */
using System.Collections.Generic;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class DisclosureModel
    {
        public string Identifier { get; set; }

        public string Type { get; set; }

        public double? MaxAgeSeconds { get; set; }

        public string MaxAgeSecondsString { get; set; }

        public bool? CookieRefresh { get; set; }

        public string Domain { get; set; }

        public List<int> Purposes { get; set; }

        public List<ConsentModel> PurposesData { get; set; }
    }
}
