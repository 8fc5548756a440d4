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
}
