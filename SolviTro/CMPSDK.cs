/*
 * Holds the state the banner builders share: images folder, preferences store, web client, vendor
 * and culture data, and the mode flag.
 */
using System.Collections.Generic;
using System.Net;
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;

namespace SolviTro {
    public partial class CMPSDK {

        private string m_SolviTro_ImagesDirectory;

        internal List<string> vendorList;

        internal IPreferences Preferences;

        private WebClient sharedWebClient { get; }


        //"vendors"
        public JObject dataForVendorList { get; private set; }

        public JObject DomainData { get; private set; }

        public JObject MobileData { get; private set; }

        public JObject CommonData { get; private set; }

        /// <summary>
        /// When true, each Calculated banner key takes the Dark color variant.
        /// </summary>
        public bool isDarkMode { get; set; }
    }
}
