/*
 * Carries retention data: a standard retention value that defaults to -1, and per-category JSON
 * objects that stay null until set.
 */
using Newtonsoft.Json.Linq;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class DataRetentionModel
    {
        public int StdRetention { get; set; } = -1;

        public JObject Purposes { get; set; }

        public JObject Features { get; set; }

        public JObject SpecialFeatures { get; set; }

        public JObject SpecialPurposes { get; set; }
    }
}
