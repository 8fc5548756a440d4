/*
 * Holds the GPP settings from the server's gppData object in static fields that any code can read
 * after parseGPPData runs. initializeGPPMobileDataModel looks up the general and category-map
 * sections under keys taken from GPPMobileDataKeys, then builds a GppGeneralData and a
 * GppCategoriesMapData from them. Each constructor reads its fields one by one, using the key
 * strings returned by the matching enum's getValue. A section that is absent leaves its static
 * field untouched, so it keeps an earlier value or stays null.
 */
using Newtonsoft.Json.Linq;
using static SolviTro.TELDANIXEnums;

namespace SolviTro
{
    public class GppGeneralData
    {
        public bool isEnabled;
        public bool isKnownChildApplicable;
        public bool isSensitiveDPApplicable;
        public bool isMSPAEnabled;
        public string mspaOptionMode;
        public bool useGPPUSNational;

        /// <summary>
        /// Every boolean key must be present with a value, because an explicit cast of a missing
        /// token to a non-nullable bool throws. Only mspaOptionMode may be absent, and in that case
        /// it becomes null.
        /// </summary>
        public GppGeneralData(JObject serverData)
        {
            isEnabled = (bool)serverData?[GPPMobileDataGeneralKeys.isEnabled.getValue()];
            isKnownChildApplicable = (bool)serverData?[GPPMobileDataGeneralKeys.isKnownChildApplicable.getValue()];
            isSensitiveDPApplicable = (bool)serverData?[GPPMobileDataGeneralKeys.isSensitiveDPApplicable.getValue()];
            isMSPAEnabled = (bool)serverData?[GPPMobileDataGeneralKeys.isMSPAEnabled.getValue()];
            mspaOptionMode = (string)serverData?[GPPMobileDataGeneralKeys.mspaOptionMode.getValue()];
            useGPPUSNational = (bool)serverData?[GPPMobileDataGeneralKeys.useGPPUSNational.getValue()];
        }
    }

    public class GppCategoriesMapData
    {
        public string sensitivePI;
        public string sensitiveSI;
        public string geolocation;
        public string rrepInfo;
        public string communication;
        public string genetic;
        public string biometric;
        public string health;
        public string sexualOrientation;
        public string knownChildSell;
        public string knownChildSharePI;
        public string knownChildProcess;
        public string sharePI;
        public string salePI;
        public string personalData;
        public string targetedAd;
        public string religion;
        public string race;
        public string immigration;
        public string personalDataConsentBelowAge;
        public string personalDataConsentAboveAge;
        public string unionMembership;
        /// <summary>
        /// Every field here is a string cast, so a missing key, or a null serverData, leaves that
        /// field null instead of failing.
        /// </summary>
        public GppCategoriesMapData(JObject serverData)
        {
            sensitivePI = (string)serverData?[GPPMobileDataCategoriesKeys.sensitivePI.getValue()];
            sensitiveSI = (string)serverData?[GPPMobileDataCategoriesKeys.sensitiveSI.getValue()];
            geolocation = (string)serverData?[GPPMobileDataCategoriesKeys.geolocation.getValue()];
            rrepInfo = (string)serverData?[GPPMobileDataCategoriesKeys.rrepInfo.getValue()];
            communication = (string)serverData?[GPPMobileDataCategoriesKeys.communication.getValue()];
            genetic = (string)serverData?[GPPMobileDataCategoriesKeys.genetic.getValue()];
            biometric = (string)serverData?[GPPMobileDataCategoriesKeys.biometric.getValue()];
            health = (string)serverData?[GPPMobileDataCategoriesKeys.health.getValue()];
            sexualOrientation = (string)serverData?[GPPMobileDataCategoriesKeys.sexualOrientation.getValue()];
            knownChildSell = (string)serverData?[GPPMobileDataCategoriesKeys.knownChildSell.getValue()];
            knownChildSharePI = (string)serverData?[GPPMobileDataCategoriesKeys.knownChildSharePI.getValue()];
            knownChildProcess = (string)serverData?[GPPMobileDataCategoriesKeys.knownChildProcess.getValue()];
            sharePI = (string)serverData?[GPPMobileDataCategoriesKeys.sharePI.getValue()];
            salePI = (string)serverData?[GPPMobileDataCategoriesKeys.salePI.getValue()];
            personalData = (string)serverData?[GPPMobileDataCategoriesKeys.personalData.getValue()];
            targetedAd = (string)serverData?[GPPMobileDataCategoriesKeys.targetedAd.getValue()];
            religion = (string)serverData?[GPPMobileDataCategoriesKeys.religion.getValue()];
            race = (string)serverData?[GPPMobileDataCategoriesKeys.race.getValue()];
            immigration = (string)serverData?[GPPMobileDataCategoriesKeys.immigration.getValue()];
            personalDataConsentBelowAge = (string)serverData?[GPPMobileDataCategoriesKeys.personalDataConsentBelowAge.getValue()];
            personalDataConsentAboveAge = (string)serverData?[GPPMobileDataCategoriesKeys.personalDataConsentAboveAge.getValue()];
            unionMembership = (string)serverData?[GPPMobileDataCategoriesKeys.unionMembership.getValue()];
        }
    }

    public class GPPMobileDataModel
    {
        /// <summary>
        /// These static fields are shared by the whole process and are replaced on each
        /// initialization that contains their section.
        /// </summary>
        public static GppGeneralData general;
        public static GppCategoriesMapData gppCategoriesMap;

        public static void initializeGPPMobileDataModel(JObject serverData)
        {
            // The null-conditional operators turn a null serverData or a missing "general" entry
            // into null instead of an exception.
            JObject generalData = serverData?[GPPMobileDataKeys.general.getValue()]?.ToObject<JObject>();
            // Replacing only on presence means a payload without this section keeps the previous
            // general settings.
            if (generalData != null)
            {
                general = new GppGeneralData(generalData);
            }
            JObject gppMapData = serverData?[GPPMobileDataKeys.gppCategoriesMap.getValue()]?.ToObject<JObject>();
            if (gppMapData != null)
            {
                // The category map is replaced independently of the general section, so one can be
                // updated while the other keeps its old value.
                gppCategoriesMap = new GppCategoriesMapData(gppMapData);
            }
        }
    }
}
