namespace SolviTro
{
    /// <summary>
    /// The engine's enums, imported with <c>using static</c>; the extension methods give the key
    /// strings they stand for in the data document and in the device's preferences.
    /// </summary>
    public static class TELDANIXEnums
    {
        public enum performanceMetricEnum { otSetupDataFetchTime, iabVendorDataProcessTime, googleVendorDataProcessTime, teldaNixDataProcessTime }

        public enum ConsentStatus { NotCollected = -1, Off = 0, On = 1 }

        public enum CommonTCFKeys { iabTcf2TCString }

        public enum IABTCFPrefix { IAB2V2_Prefix, IAB2v2, IABGroup }

        public enum IABTCFVersion { IAB1V2, IAB2V2, IAB2v2, IABTCF_V2 }

        public enum GPPMobileDataKeys { general, gppCategoriesMap }

        public enum GPPMobileDataGeneralKeys { isEnabled, isKnownChildApplicable, isSensitiveDPApplicable, isMSPAEnabled, mspaOptionMode, useGPPUSNational }

        public enum GPPMobileDataCategoriesKeys
        {
            sensitivePI, sensitiveSI, geolocation, rrepInfo, communication, genetic, biometric, health, sexualOrientation,
            knownChildSell, knownChildSharePI, knownChildProcess, sharePI, salePI, personalData, targetedAd, religion, race,
            immigration, personalDataConsentBelowAge, personalDataConsentAboveAge, unionMembership
        }

        public static string GetRawValue(this CommonTCFKeys key) => key switch
        {
            CommonTCFKeys.iabTcf2TCString => "IABTCF_TCString",
            _ => key.ToString(),
        };

        public static string getValue(this GPPMobileDataKeys key) => key.ToString();
        public static string getValue(this GPPMobileDataGeneralKeys key) => key.ToString();
        public static string getValue(this GPPMobileDataCategoriesKeys key) => key.ToString();
    }

    public static class StringExtensions
    {
        /// <summary>
        /// The IAB type and group-type stem of a TCF version, as the data names it: "IAB2" for
        /// TCF 2.0 (IAB1V2), "IAB2V2" for TCF 2.2. Every prefix here belongs to the "IAB" family.
        /// </summary>
        public static string getCustomGroupIdPrefix(this string prefix, TELDANIXEnums.IABTCFVersion version)
            => prefix.Substring(0, 3) + (version == TELDANIXEnums.IABTCFVersion.IAB1V2 ? "2" : "2V2");
    }
}
