/*
 * Handles the consent-logging upload, the GPP setup, category status lookups and an in-memory
 * session log for the SDK's single shared instance. uploadConsentToCMP builds a JSON payload from
 * m_serverData, preferences and the data subject ID, posts it to the configured consent API, and
 * returns the parsed reply or the caught exception instead of throwing. processGPPData either
 * builds GPP data or moves it back to TCF keys, depending on isGPPEnabled. Every logging path ends
 * in TELDANIX_logger, which appends timestamped lines to sessionLogs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net;
using Formatting = Newtonsoft.Json.Formatting;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using static SolviTro.TELDANIXEnums;
using System.Linq;
using Newtonsoft.Json;
namespace SolviTro
{
    public partial class CMPSDK
    {
        //Singleton pattern
        private static readonly CMPSDK instance = new CMPSDK();
        /// <summary>
        /// The instance is created once in the static initializer, so every read of sharedInstance
        /// returns that same object.
        /// </summary>
        public static CMPSDK sharedInstance { get; } = instance;

        /// <summary>
        /// Returns a payload in every case: with serverResponse set on success, with hasException
        /// and exception set on any failure, or with neither set when consent logging is disabled.
        /// </summary>
        internal async Task<UploadToCMPCallbackPayload> uploadConsentToCMP(JArray purposesArray)
        {
            WebClient webClient = null;
            UploadToCMPCallbackPayload answer = new UploadToCMPCallbackPayload();
            try
            {
                // m_serverData must hold "culture" and "domain" objects, and culture must hold
                // "DomainData" and "CommonData"; if any is missing, the resulting exception is
                // recorded in the answer by the catch block.
                JObject culture = m_serverData.GetValue("culture").ToObject<JObject>();
                JObject domain = m_serverData.GetValue("domain").ToObject<JObject>();
                JObject DomainData = culture.GetValue("DomainData").ToObject<JObject>();
                JObject CommonData= culture.GetValue("CommonData").ToObject<JObject>();
                JObject ConsentIntegration = CommonData.GetValue("ConsentIntegration").ToObject<JObject>();

               
                bool isConsentLoggingEnabled = DomainData["IsConsentLoggingEnabled"].ToObject<bool>();
                // When logging is disabled, no request is sent and the default answer comes back.
                if (!isConsentLoggingEnabled)
                {
                    return answer;
                }

                String ConsentApi = ConsentIntegration["ConsentApi"].ToString();
                String RequestInformation = ConsentIntegration["RequestInformation"].ToString();
               
                JObject payload = new JObject();
                payload["requestInformation"] = RequestInformation;
                payload["identifier"] = this.dataSubjectID;
                payload["purposes"] = purposesArray;
                // Any ScriptType other than the exact string "PRODUCTION" marks the upload as a
                // test; for example, "TEST" gives true.
                payload["test"] = domain["ScriptType"].ToString() != "PRODUCTION";
                payload["isAnonymous"] = isAnonymousDS(this.dataSubjectID);
                // If no TCF v2 string is stored, the empty string is sent.
                payload["tcStringV2"] = this.Preferences.Get(CommonTCFKeys.iabTcf2TCString.GetRawValue(),"");
                payload["syncGroup"] = domain["SyncGroupId"];
                // Extra data-subject elements are attached only when AdvancedAnalyticsCategory
                // exists and is non-empty.
                if (DomainData.ContainsKey("AdvancedAnalyticsCategory") && DomainData["AdvancedAnalyticsCategory"].ToString().Length > 0)
                {
                    JObject dsDataElements = new JObject();
                    // UserAgent is sent only if it was supplied in m_sdkParams; Country and
                    // InteractionType are always included in this block.
                    if (m_sdkParams.ContainsKey("UserAgent"))
                    {
                        dsDataElements["UserAgent"] = m_sdkParams["UserAgent"];
                    }
                    dsDataElements["Country"] = domain["countryCode"];
                    dsDataElements["InteractionType"] = this.Preferences.Get("SolviTro_lastInteraction", "");
                    payload["dsDataElements"] = dsDataElements;
                }
                
                webClient = new WebClient();
                webClient.Headers.Clear();
                webClient.Encoding = Encoding.UTF8;
                webClient.Headers.Add("Content-Type", "application/json");
                webClient.Headers.Add("cache-control", "no-cache");
                // The compact form is what is sent; the indented form is only used for the two log
                // lines.
                String strPayload = payload.ToString(Formatting.None);
                Debug.WriteLine("System logger Consent Logging Payload: " + payload.ToString(Formatting.Indented));
                this.TELDANIX_logger("TELDANIX Logger Consent Logging Payload: " + payload.ToString(Formatting.Indented));
                // UploadStringTaskAsync sends a POST. The reply must be a JSON object, or
                // JObject.Parse throws and the catch records the error.
                String responseString = await webClient.UploadStringTaskAsync(ConsentApi, strPayload);
                answer.serverResponse = JObject.Parse(responseString);
                return answer;
            }
            catch (Exception exception)
            {
                // Failures are returned to the caller instead of rethrown, and are also written to
                // the session log.
                answer.hasException = true;
                answer.exception = exception;
                TELDANIX_logger("uploadConsentToCMP error -> " + exception);
                return answer;
            }
            finally
            {
                // webClient stays null if the failure happens before it is created, so it is
                // disposed only when it exists.
                if (webClient != null)
                    webClient.Dispose();
            }
        }

        private void processGPPData(){
            // The enabled path runs in order: migrate TCF keys into GPP, load GPP keys from the
            // active profile's profile.json, compute the US string, then compute the GPP string
            // for the current iabType.
            if(isGPPEnabled){
                TELDANIX_logger($"GPP data is enabled on SolviTro admin portal.");
                GPPMigration.migrateTCFKeysToGPP(true);
                GPPMigration.loadGPPKeysFromActiveProfile(Path.Combine(m_ACTIVE_PROFILE_DIR, "profile.json"));
                USStringHandler.computeAndSaveUSString();
                GPPStringHandler.computeAndSave(this.iabType);
            }
            else{
                TELDANIX_logger($"GPP data is not enabled on SolviTro admin portal. Please enable it on the server in order for OT SDK to process and generate GPP Data.");
                // When GPP is disabled, data is migrated back to TCF before the GPP keys are
                // removed.
                GPPMigration.migrateGPPToTCF();
                GPPMigration.RemoveGPPKeys(null);
            }
        }
        /// <summary>
        ///Returns the count of vendors under a group
        /// </summary>
        /// <param name="groupId">IAB or Google vendor List type</param>
        /// <returns> Count of vendors</returns>
        public int getVendorsCount(string groupId)
        {
            return PCHelper.getVendorCount(groupId);
        }
        /// <summary>
        ///Returns the uiControlState or the ConsentStatus for the given category ID 
        /// </summary>
        /// <param name="categoryId">group/category ID</param>
        /// <returns> User's consent status</returns>
        public int getUIControlStateOrConsentStatusForCategory(string categoryId)
        {
            // Finds the first group whose CustomGroupId equals categoryId; groups without that
            // field are skipped instead of matched.
            JToken group= m_PreferenceCenterUIData["groups"].ToArray().FirstOrDefault( g => g["CustomGroupId"]?.ToString().Equals(categoryId) ?? false);
            // -1 means no group has that ID.
            if(group==null) return -1;
            string status = group["Status"].ToString();
            if (group["uiControlState"] != null)
            {
                // A stored uiControlState takes priority and maps true to On and false to Off,
                // returned as the enum's integer value.
                return group["uiControlState"].ToObject<bool>() ? Convert.ToInt32(ConsentStatus.On) : Convert.ToInt32(ConsentStatus.Off);
            }
            // Without a UI state, the stored consent status for the category is used.
            return getConsentStatusForCategory(categoryId);
        }
        private void parseGPPData()
        {
            // Only initializes the GPP model when MobileData and its "gppData" entry both exist;
            // otherwise the model is left unchanged.
            if (MobileData != null && MobileData["gppData"] != null) GPPMobileDataModel.initializeGPPMobileDataModel(MobileData["gppData"].ToObject<JObject>());
        }
        internal void TELDANIX_performance_logger(int metricEnum, DateTime startDate, DateTime stopDate){
            string metricMsg = string.Empty;  
            // The difference is in fractional seconds; for example, a start of 10:00:00 and a stop
            // of 10:00:02.5 give 2.5.
            double difference = (stopDate - startDate).TotalSeconds;
            switch (metricEnum)
            {
                case (int)performanceMetricEnum.otSetupDataFetchTime:
                    metricMsg = "Time taken for OT SDK setup data fetch: " + difference + " seconds.";
                    break;
                case (int)performanceMetricEnum.iabVendorDataProcessTime:
                    metricMsg =  "Time taken for IAB vendor list data setup: " + difference + " seconds.";
                    break;
                case (int)performanceMetricEnum.googleVendorDataProcessTime:
                    metricMsg =  "Time taken for Google vendor list data setup: " + difference + " seconds.";
                    break;
                case (int)performanceMetricEnum.teldaNixDataProcessTime:
                    metricMsg =  "Time taken for OT SDK data setup: " + difference + " seconds.";
                    break;
            }
            // A metric value outside the four handled cases leaves the message empty, so nothing
            // is logged.
            if(metricMsg != string.Empty){ TELDANIX_logger("logExecutionTime -> " + metricMsg);}
            
        }
        internal void TELDANIX_logger(string data)
        {
            // Each entry is prefixed with the local time in brackets.
            sessionLogs.Add("[" + DateTime.Now + "] " + data);
        }
    }
}
