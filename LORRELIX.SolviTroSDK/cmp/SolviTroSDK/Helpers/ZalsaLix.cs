using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LORRELIX.SolviTroSDK.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LORRELIX.SolviTroSDK.MainUI.Models;
using SolviTro;
using Microsoft.Maui.Devices;

namespace cmp.SolviTroSDK.Helpers
{
    /// <summary>
    /// This is a static wrapper over CMPSDK.sharedInstance. Every property reads the SDK singleton
    /// at the moment it is called.
    /// </summary>
    public class ZalsaLix
    {
        //NOTES
        // this is the buiness logic for calling the TELDANIX class and showing the UI files that live in the Views folder
        // this class raises the OTUI_DataIsReady event which lets you know when the data (i.e. config data) dictionaries are ready and filled
        public static event EventHandler OTUI_DataIsReady;


        #region Setup/SolviTro Start-SDK Calls

        /// <summary>
        /// This method 
        /// 1 - Builds the SDK parameters from the settings, 
        /// 2 - Adds the user agent on mobile platforms
        /// 3 - Subscribe your app to listening to the CMPSDK's events
        /// </summary>
        static public void SetupSDKParameters(SolviTroSettings sdkSettings)
        {
            // lets check here for the OS prior to calling platform code
            var isMobilePlatform = DeviceInfo.Current.Platform == DevicePlatform.iOS
                || DeviceInfo.Current.Platform == DevicePlatform.Android;
            // The "UserAgent" key is added with Dictionary.Add, so the settings must not already
            // supply that key, or the Add throws.
            var parameters = sdkSettings.ToDictionary();
            // dictionary of the sdk parameters that our sample passes to out SDK

            if (isMobilePlatform)
            {
                var userAgentString = UserAgentStrings.GetUserAgentString();
                parameters.Add("UserAgent", userAgentString);
                // The agent is also put in the session log, so the log shows what was sent to the
                // SDK.
                SolviTro.CMPSDK.sharedInstance.sessionLogs.Add($"UserAgent: {userAgentString}"); // push the user agent to the SDK Session Logs
            }
            /* subscribe to the TELDANIX Events; more information about these
             * events are available in the mobile app testing guide
            */
            SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription += SDK_Event_Handler;

            // The SDK event handler is attached before StartSDK, so the ready event is not missed.
            // Calling SetupSDKParameters again attaches a second handler, and every event then
            // arrives twice. init_SolviTroSDK is async void, so this call returns before the SDK
            // has started.
            init_SolviTroSDK(parameters);// setup the parameters

        }

        /// <summary>
        /// Prints the reason code the SDK computed for showing or not showing the banner.
        /// </summary>
        static public void printBannerDisplayReason()
        {
            SolviTro.CMPSDK.sharedInstance.printBannerDisplayReason();
        }


        /// <summary>
        /// This function is the SDK Entry point, where we establish our communication channel with the CMP
        /// to setup the SDK to display the banner
        /// </summary>
        static async public void init_SolviTroSDK(Dictionary<string, string> sdkParams)
        {

            var startSDKTask = SolviTro.CMPSDK.sharedInstance.StartSDK(sdkParams, null);

            // StartSDK may throw instead of reporting through the payload. If it does, the
            // exception escapes this async void method and no caller can catch it.
            var callbackPayload = await startSDKTask;

            // A failure reported in the payload is only written to debug output, and nothing else
            // is signalled from here.
            if (callbackPayload.hasException)
            {
                Debug.WriteLine("!!! OT SDK NOT LOADED !!! ");
                Debug.WriteLine(callbackPayload.exception.ToString());
            }
        }
        #endregion
        #region TELDANIX Profile Management

        //The SDK has 3 profile piblic functions to change and add DSID as needed

        /// <summary>
        /// This function allows for programatically changing of a user profile in the SDK; calling this from the sample app
        /// mimics the use cases of when a user logs out/logs in of a developer controlled login system
        /// DSID is selected from the public method <b>UserProfiles</b>
        /// </summary>
        /// <param name="DSID"></param>
        static public void switchProfile(string DSID)
        {
            SolviTro.CMPSDK.sharedInstance.switchUserProfile(DSID);
        }

        /// <summary>
        /// Call this method when a user record is deleted, that DSID will no longer render in the <b>UserProfiles</b> method
        /// </summary>
        /// <param name="DSID"></param>
        static public void deleteProfile(string DSID)
        {
            SolviTro.CMPSDK.sharedInstance.deleteProfile(DSID);
        }

        /// <summary>
        /// Call this when you want to allow a logged out user to save their privacy preferences to the logged in user record.
        /// <b>fromDSID</b> is magic string "{{ot_guest_user}}"
        /// <b>toDSID</b> is the DSID of the logged in user. 
        /// Note: In this sample there is no login screen or actual login occuring so we are client side changing the DSID for a proof of concept. 
        /// </summary>
        /// <param name="fromDSID"></param>
        /// <param name="toDSID"></param>
        static public void renameProfile(string fromDSID, string toDSID)
        {
            SolviTro.CMPSDK.sharedInstance.renameProfile(fromDSID, toDSID);
        }

        /// <summary>
        /// This function returns an array of dictionaries. there is a single dictionary per DSID
        /// </summary>
        /// <returns></returns>
        static public List<Dictionary<string, object>> userProfiles()
        {
            return SolviTro.CMPSDK.sharedInstance.userProfiles();
        }
        #endregion

        #region Historical Consent Events

        /// <summary>
        /// Use this method when the happens if a user action, like the tapping a cookie category toggle switch changes the OnChangeList.
        /// SolviTro SDK uses OnChangeList to write updated consent choices to disk. this acts as the User Profile and Cookie Consent Store to auto present user preferences in the SDK
        /// There are for these cookie methods refelected below for actions to save user consent to the SDK OnChanges profile list
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="consentValue"></param>
        /// <param name="autoUpdateParentChildRelationship"></param>

        static public void UpdateConsentValueForCategoryOnChangesList(string categoryId, bool consentValue, bool autoUpdateParentChildRelationship = true)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForCategoryOnChangesList(categoryId, consentValue, autoUpdateParentChildRelationship);
        }
        static public void UpdateConsentValueForCategoryLegitimateInterestOnChangesList(string categoryId, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForCategoryLegitimateInterestOnChangesList(categoryId, consentValue);
        }

        /// <summary>
        /// Use when a user actions a cookie category toggle button to update the OnChanges profile
        /// </summary>
        /// <param name="SdkIds"></param>
        /// <param name="consentValue"></param>
        static public void UpdateConsentValueForSDK(string SdkIds, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForSDK(SdkIds, consentValue);
        }

        /// <summary>
        /// Use when a user actions a cookie category toggle button to update the OnChanges profile
        /// </summary>
        /// <param name="SdkIds"></param>
        /// <param name="consentValue"></param>
        static public void UpdateConsentValueForSDKs(string SdkIds, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForSDKs(SdkIds, consentValue);
        }

        /// <summary>
        /// Use when a user actions a cookie category toggle button to update the OnChanges profile
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="consentValue"></param>
        static public void UpdateConsentValueForVendor(string vendorId, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForVendor(vendorId, consentValue);
        }

        /// <summary>
        /// Use when a user actions a cookie category toggle button to update the OnChanges profile
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="consentValue"></param>
        static public void UpdateConsentValueForVendorLegitimateInterest(string vendorId, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForVendorLegitimateInterest(vendorId, consentValue);
        }

        static public void UpdateConsentValueForVendors(string vendorIds, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForVendors(vendorIds, consentValue);
        }

        static public void UpdateConsentValueForGoogleVendor(string vendorId, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForGoogleVendor(vendorId, consentValue);
        }
        static public void UpdateConsentValueForGoogleVendors(string vendorIds, bool consentValue)
        {
            SolviTro.CMPSDK.sharedInstance.updateConsentValueForGoogleVendors(vendorIds, consentValue);
        }
        #endregion

        #region TELDANIX Events
        /// <summary>
        /// Handle the TELDANIX Events here, this function decides when the VM should handle the event to update the data
        /// when <b>OTGlobalUIEvent.OTConsentSDKDataIsReady</b> is fired
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static private void SDK_Event_Handler(object sender, SolviTroEventArgs e)
        {
            // Only two SDK events are acted on. All others are ignored.
            switch (e.eventName)
            {
                case SolviTroEvent.EventNamesEnum.otConsentDataIsReady:
                    // Subscribers run synchronously, before the path is logged. The sender and
                    // event args are passed on unchanged.
                    OTUI_DataIsReady?.Invoke(sender, e);
                // get the path to the solvitro files
                string fullSolvitroPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLVITRO");

                // display the path to the debug output window in visual studio, can be used by tester to go through the OT files
                // Android is a sandboxed environment. to view the contents of your files you will need to run this 
                //    command then use the file explorer in the bottom of the output debug window to go the path
                //  adb shell run-as com.companyName.otmauicmpemptytemplateapp
                // remember to replace com.companyName.otmauicmpemptytemplateapp with your apps identifier

                //to push the files up to your development machine from an Android Emulator
                // adb pull /data/data/"com.companyName.otmauicmpemptytemplateapp"/files/Android/data/com.SolviTroCmpSDK/1.0.0.0/SOLVITRO
                System.Diagnostics.Debug.WriteLine("***** PATH TO SOLVITRO CONTENT ******");
                // The folder path is only logged. Nothing here reads it.
                System.Diagnostics.Debug.WriteLine(fullSolvitroPath);
                break;
                case SolviTroEvent.EventNamesEnum.otDsidListForProfileManagement:
                    System.Diagnostics.Debug.WriteLine(e.eventPropertybag.ToString(Newtonsoft.Json.Formatting.Indented));
                    // The alert is skipped when there is no MainPage. A property bag without a
                    // "message" key makes ToString throw. DisplayAlert is not awaited, so the
                    // handler returns before the user closes the alert.
                    if (Microsoft.Maui.Controls.Application.Current.MainPage != null)
                       Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert("User Profile Management", e.eventPropertybag["message"].ToString(), "Ok");
                    break;
                default:
                    break;
            }

        }

        #endregion

        #region TELDANIX Global Variables

        /// <summary>
        /// This value is determined by the OT SDK if the warning text is empty and the geolocation value is in the geo list configured to show the banner on app start
        /// </summary>
        static public bool ShowBanner
        {
            get { return SolviTro.CMPSDK.sharedInstance.showBanner; }
        }

        /// <summary>
        /// This value is set by tester to see what the legacy SDK looks like in dark mode. it is set based on the switch toggle
        /// </summary>
        static public bool IsDarkMode
        {
            get { return SolviTro.CMPSDK.sharedInstance.isDarkMode; }
            set
            {
                // A value is written only when it differs, so setting the current value leaves the
                // SDK untouched.
                if (SolviTro.CMPSDK.sharedInstance.isDarkMode != value)
                {
                    SolviTro.CMPSDK.sharedInstance.isDarkMode = value;
                }
            }
        }

        // the log history
        static public List<string> SessionLogs
        {
            get { return SolviTro.CMPSDK.sharedInstance.sessionLogs; }
        }
        #endregion

        #region Presentation Content Dictionaries
        /// <summary>
        /// This dictionary is used to Present the UI built in the InApp UI for the Banner
        /// Also, notice the <b>SolviTroDataReady</b> event to determine when this is filled with data and ready for presentation.
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject DataForBanner
        {
            // This is read from the SDK at call time. Use it after OTUI_DataIsReady has fired.
            get { return SolviTro.CMPSDK.sharedInstance.dataForBanner; }
        }

        ///<summary>
        /// This dictionary is used to Present the UI built in the InApp UI for the PreferenceCenter
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject DataForPreferenceCenter
        {
            get { return SolviTro.CMPSDK.sharedInstance.dataForPreferenceCenter; }
        }

        /// <summary>
        /// This dictionary is used to Present the UI built in the InApp UI for the Vendor List
        /// </summary>
        static public Newtonsoft.Json.Linq.JObject DataForVendorList
        {
            get { return SolviTro.CMPSDK.sharedInstance.dataForVendorList; }
        }

        //< summary>
        //This dictionary is used to Present the UI built in the InApp UI for the PreferenceCenter dsid information
        static public Newtonsoft.Json.Linq.JObject DsIdInfo
        {
            // Each access calls getDsIdDetails again. Nothing is cached here.
            get { return SolviTro.CMPSDK.sharedInstance.getDsIdDetails(); }
        }

        #endregion





    }
}
