using System;
using System.Linq;
using static SolviTro.TELDANIXEnums;

namespace SolviTro
{
    public static class PCHelper
    {
        /// <summary>Counts the shown vendors of a vendor list: "google" for Google's, any other for the IAB list.</summary>
        public static int getVendorCount(string groupId)
        {
            var vendors = CMPSDK.sharedInstance.dataForVendorList?["vendors"];
            if (vendors == null) return 0;
            var google = string.Equals(groupId, "google", StringComparison.OrdinalIgnoreCase);
            return vendors.Count(v => (bool)v["shouldShowVendor"] && (bool)v["isGoogleVendor"] == google);
        }
    }
}
