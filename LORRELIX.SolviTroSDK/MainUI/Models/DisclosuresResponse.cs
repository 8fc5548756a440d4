using System.Collections.Generic;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// Class that represents the Disclosure API's response
    /// </summary>
    public class DisclosuresResponse
    {
        /// <summary>
        /// Both lists are null unless the response fills them.
        /// </summary>
        public List<DisclosureModel> Disclosures { get; set; }

        public List<DomainModel> Domains { get; set; }
    }
}
