/*
 * Builds one flat JObject of settings for the preference center screen from the nested server
 * response held in serverData. It reads the culture's MobileData.preferenceCenterData branch,
 * downloads a logo image into the images directory and stores its path, and resolves each
 * light/dark pair by isDarkMode into a "...Calculated" key. It copies texts from CommonData and
 * DomainData, then registers dotted paths in four maps and copies each path's value under a short
 * output key, using a conversion and default set by the map. Versions below 6.24 are handed to
 * buildDataForPreferenceCenterPre624, and from 6.34 extra accessibility labels are read. Any
 * exception is passed to TELDANIX_logger and rethrown.
 */
using System;
using System.IO;
using System.Collections;
using System.IO.Compression;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using Microsoft.Maui.Networking;
using Microsoft.Maui.ApplicationModel;
using System.Linq;

namespace SolviTro
{
    public partial class CMPSDK
    {
        /// <summary>
        /// Returns the flat settings object with no partial result on failure. The work has side
        /// effects (a new logo file and a stored preference) that happen before most keys are read.
        /// </summary>
        internal JObject buildDataForPreferenceCenter(JObject serverData)
        {
            // Each map pairs a dotted path relative to mobileData with an output key in ret. The
            // map chosen only decides the conversion and the default when the path is absent:
            // colorMap and stringMap give a string or null, intMap gives an int or 0, and boolMap
            // gives a bool or false. ListDictionary.Add throws on a repeated key, so a path may
            // appear only once within a single map, though the same path may sit in two different
            // maps.
            var colorMap = new ListDictionary();
            var intMap = new ListDictionary();
            var boolMap = new ListDictionary();
            var stringMap = new ListDictionary();

            // The single result object that every step below writes into.
            JObject ret = new JObject();

            try
            {
                // Example: a version of 6.23 returns the older layout's result at once, while 6.24
                // and above continue here.
                if (sdkVersionDbl() < 6.24) return buildDataForPreferenceCenterPre624(serverData);

                // This and the following direct reads require
                // culture.MobileData.preferenceCenterData.general to exist as objects; if any
                // level is missing, the chained access throws into the catch below.
                var mobileData = (JObject)(serverData["culture"]["MobileData"]);

                bool sdkLevelOptOutShow = false;

                var preferenceCenterData = (JObject)(mobileData["preferenceCenterData"]);
                var prefCenterGeneral = (JObject)(preferenceCenterData["general"]);

                // Tests by property name, so an absent key leaves the default false rather than
                // throwing.
                if (prefCenterGeneral.Properties().Select(p => p.Name).ToList().Contains("sdkLevelOptOutShow"))
                {
                    sdkLevelOptOutShow = prefCenterGeneral["sdkLevelOptOutShow"].ToObject<bool>();
                }

                // Always written, so consumers find this key even when the server omits it.
                ret["sdkLevelOptOutShow"] = sdkLevelOptOutShow;

                // OptanonLogo from CommonData is the fallback logo URL; the mobile logo below
                // replaces it only when usable.
                var logoURLForPC = (serverData["culture"]["CommonData"]["OptanonLogo"]).ToString();

                if (mobileData != null)
                {

                    // ToObject<string> yields null for a JSON null, which is why the next check
                    // tests for null as well as empty.
                    string logoUrlToCheck = mobileData["preferenceCenterData"]["logo"]["url"].ToObject<string>();

                    // The test lowercases the URL first, so any casing of "http" or "https"
                    // passes. An empty or relative value keeps the OptanonLogo URL.
                    if (logoUrlToCheck != null && logoUrlToCheck != String.Empty && logoUrlToCheck.ToLower().StartsWith("http"))

                        logoURLForPC = logoUrlToCheck;
                }

                // DateTime.Now.Ticks gives each call a new file name, so the download never writes
                // over the logo file that is still in use.
                String subfolderPath = String.Format("{0}/preferenceCenterBrandingLogo_{1}.png", m_SolviTro_ImagesDirectory, DateTime.Now.Ticks);

                DirectoryInfo dir = new DirectoryInfo(m_SolviTro_ImagesDirectory);

                // The listing is taken before the download, so the new file is not in it. That is
                // why the prefix-based delete below spares the new logo. Moving this line after
                // the download would delete the new file too.
                FileInfo[] fileList = dir.GetFiles();

                // DownloadFile blocks this thread until the whole image is written. A bad URL or a
                // network error throws, and the catch below logs and rethrows it, so the caller
                // gets no result at all; the earlier logo and its stored path are then kept.
                sharedWebClient.DownloadFile(new System.Uri(logoURLForPC), subfolderPath);

                // Every earlier logo file whose name starts with this prefix is removed after the
                // new download, so only one copy stays on disk.
                foreach (FileInfo file in fileList)
                {
                    // Only top-level files of the images directory are listed, and matching is by
                    // name prefix alone.
                    if(file.Name.StartsWith("preferenceCenterBrandingLogo"))
                        File.Delete(file.FullName);
                }

                // The new path is saved once its file exists.
                Preferences.Set("brandingLogoPath_PC", subfolderPath);


                // Reports the same local path that was just stored under brandingLogoPath_PC.
                ret["logoLocalPathForPC"] = subfolderPath;
                ret["IabLegalTextUrl"] = (serverData["culture"]["CommonData"]["IabLegalTextUrl"]).ToString();

                // These bannerData paths are read from mobileData.bannerData, not from the
                // preference center branch. Both this entry and the later preferenceCenterData
                // entry write the output key "backgroundColor". ListDictionary enumerates in
                // insertion order, so the preferenceCenterData value, added later, is the one that
                // remains.
                colorMap.Add("bannerData.general.layoutHeight", "layoutHeight");
                colorMap.Add("bannerData.general.backgroundColor", "backgroundColor");
                colorMap.Add("bannerData.general.backgroundColorDark", "backgroundColorDark");
                colorMap.Add("preferenceCenterData.general.backgroundColor", "backgroundColor");
                colorMap.Add("preferenceCenterData.general.backgroundColorDark", "backgroundColorDark");

                // Every "...Calculated" value is resolved once at this point, so it reflects
                // isDarkMode as it stands during this call. These direct reads need each key to
                // exist, unlike the mapped paths.
                ret["backgroundColorCalculated"] = (isDarkMode ? (preferenceCenterData["general"]["backgroundColorDark"]) : (preferenceCenterData["general"]["backgroundColor"])).ToString();

                colorMap.Add("preferenceCenterData.general.toggleActiveColor", "toggleActiveColor");
                colorMap.Add("preferenceCenterData.general.toggleActiveColorDark", "toggleActiveColorDark");
                ret["toggleActiveColorCalculated"] = (isDarkMode ? (preferenceCenterData["general"]["toggleActiveColorDark"]) : (preferenceCenterData["general"]["toggleActiveColor"])).ToString();

                colorMap.Add("preferenceCenterData.general.toggleInactiveColor", "toggleInactiveColor");
                colorMap.Add("preferenceCenterData.general.toggleInactiveColorDark", "toggleInactiveColorDark");
                ret["toggleInactiveColorCalculated"] = (isDarkMode ? (preferenceCenterData["general"]["toggleInactiveColorDark"]) : (preferenceCenterData["general"]["toggleInactiveColor"])).ToString();

                // If logo.show is absent, it becomes false, so the logo is reported hidden.
                boolMap.Add("preferenceCenterData.logo.show", "logoShow");
                colorMap.Add("preferenceCenterData.logo.url", "logoURL");

                colorMap.Add("preferenceCenterData.summary.title.fontSize", "titleFontSize");
                boolMap.Add("preferenceCenterData.summary.title.show", "titleShow");
                colorMap.Add("preferenceCenterData.summary.title.text", "titleText");
                colorMap.Add("preferenceCenterData.summary.title.textAlign", "titleTextAlign");
                colorMap.Add("preferenceCenterData.summary.title.textColor", "titleTextColor");
                colorMap.Add("preferenceCenterData.summary.title.textColorDark", "titleTextColorDark");
                ret["titleTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["summary"]["title"]["textColorDark"]) : (preferenceCenterData["summary"]["title"]["textColor"])).ToString();

                boolMap.Add("preferenceCenterData.summary.description.show", "descriptionShow");
                intMap.Add("preferenceCenterData.summary.description.fontSize", "descriptionFontSize");
                colorMap.Add("preferenceCenterData.summary.description.text", "descriptionText");
                colorMap.Add("preferenceCenterData.summary.description.textAlign", "descriptionTextAlign");
                colorMap.Add("preferenceCenterData.summary.description.textColor", "descriptionTextColor");
                colorMap.Add("preferenceCenterData.summary.description.textColorDark", "descriptionTextColorDark");
                ret["descriptionTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["summary"]["description"]["textColorDark"]) : (preferenceCenterData["summary"]["description"]["textColor"])).ToString();

                /* GENERAL VENDOR LIST FOR PC - this is different than the general vendor lsit */
                boolMap.Add("preferenceCenterData.generalVendors.general.show", "generalVendorListShow");
                // The title text comes from vendorList.general, while the size, alignment and
                // colours on the next lines come from purposeListItem.
                colorMap.Add("preferenceCenterData.vendorList.general.pageHeaderTitle", "generalVendorListTitle");
                // This same path is also registered in colorMap further down under
                // purposeListItemTitleFontSize. It is therefore emitted twice: once as an int here
                // and once as a string there.
                intMap.Add("preferenceCenterData.purposeListItem.titleFontSize", "generalVendorListTitleFontSize");
                stringMap.Add("preferenceCenterData.purposeListItem.titleTextAlign", "generalVendorListTitleAlign");
                stringMap.Add("preferenceCenterData.purposeListItem.titleTextColor", "generalVendorListTitleColor");
                stringMap.Add("preferenceCenterData.purposeListItem.titleTextColorDark", "generalVendorListTitleColorDark");
                // This calculated colour is read from purposeList, not from the purposeListItem
                // paths mapped just above.
                ret["generalVendorListTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["purposeList"]["titleTextColorDark"]) : (preferenceCenterData["purposeList"]["titleTextColor"])).ToString();

                colorMap.Add("preferenceCenterData.buttons.closeButton.color", "closeButtonColor");
                colorMap.Add("preferenceCenterData.buttons.closeButton.colorDark", "closeButtonColorDark");
                ret["closeButtonColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["closeButton"]["colorDark"]) : (preferenceCenterData["buttons"]["closeButton"]["color"])).ToString();

                boolMap.Add("preferenceCenterData.buttons.closeButton.showAsLink", "closeButtonShowAsLink");
                colorMap.Add("preferenceCenterData.buttons.closeButton.borderRadius", "closeButtonBorderRadius");
                intMap.Add("preferenceCenterData.buttons.closeButton.fontSize", "closeButtonFontSize");
                boolMap.Add("preferenceCenterData.buttons.closeButton.show", "closeButtonShow");
                boolMap.Add("preferenceCenterData.buttons.closeButton.showText", "closeButtonShowText");
                colorMap.Add("preferenceCenterData.buttons.closeButton.text", "closeButtonText");
                colorMap.Add("preferenceCenterData.buttons.closeButton.textColor", "closeButtonTextColor");
                colorMap.Add("preferenceCenterData.buttons.closeButton.textColorDark", "closeButtonTextColorDark");
                ret["closeButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["closeButton"]["textColorDark"]) : (preferenceCenterData["buttons"]["closeButton"]["textColor"])).ToString();

                // The fallback applies when one close-button text colour is empty. With textColor
                // "" in light mode, the result becomes summary.description.textColor, for example
                // "#333333". In dark mode it stays textColorDark.
                if ((preferenceCenterData["buttons"]["closeButton"]["textColor"]).ToString() == "")
                {
                    ret["closeButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["closeButton"]["textColorDark"]) : (preferenceCenterData["summary"]["description"]["textColor"])).ToString();
                }
                else if ((preferenceCenterData["buttons"]["closeButton"]["textColorDark"]).ToString() == "")
                {
                    ret["closeButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["summary"]["description"]["textColorDark"]) : (preferenceCenterData["buttons"]["closeButton"]["textColor"])).ToString();
                }

                colorMap.Add("preferenceCenterData.buttons.acceptAll.borderRadius", "acceptAllButtonBorderRadius");
                colorMap.Add("preferenceCenterData.buttons.acceptAll.color", "acceptAllButtonColor");
                colorMap.Add("preferenceCenterData.buttons.acceptAll.colorDark", "acceptAllButtonColorDark");
                ret["acceptAllButtonColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["acceptAll"]["colorDark"]) : (preferenceCenterData["buttons"]["acceptAll"]["color"])).ToString();

                intMap.Add("preferenceCenterData.buttons.acceptAll.fontSize", "acceptAllButtonFontSize");
                boolMap.Add("preferenceCenterData.buttons.acceptAll.show", "acceptAllButtonShow");
                colorMap.Add("preferenceCenterData.buttons.acceptAll.text", "acceptAllButtonText");
                colorMap.Add("preferenceCenterData.buttons.acceptAll.textColor", "acceptAllButtonTextColor");
                colorMap.Add("preferenceCenterData.buttons.acceptAll.textColorDark", "acceptAllButtonTextColorDark");
                ret["acceptAllButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["acceptAll"]["textColorDark"]) : (preferenceCenterData["buttons"]["acceptAll"]["textColor"])).ToString();

                colorMap.Add("preferenceCenterData.buttons.rejectAll.borderRadius", "rejectAllButtonBorderRadius");
                colorMap.Add("preferenceCenterData.buttons.rejectAll.color", "rejectAllButtonColor");
                colorMap.Add("preferenceCenterData.buttons.rejectAll.colorDark", "rejectAllButtonColorDark");
                ret["rejectAllButtonColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["rejectAll"]["colorDark"]) : (preferenceCenterData["buttons"]["rejectAll"]["color"])).ToString();

                intMap.Add("preferenceCenterData.buttons.rejectAll.fontSize", "rejectAllButtonFontSize");
                boolMap.Add("preferenceCenterData.buttons.rejectAll.show", "rejectAllButtonShow");
                colorMap.Add("preferenceCenterData.buttons.rejectAll.text", "rejectAllButtonText");
                colorMap.Add("preferenceCenterData.buttons.rejectAll.textColor", "rejectAllButtonTextColor");
                colorMap.Add("preferenceCenterData.buttons.rejectAll.textColorDark", "rejectAllButtonTextColorDark");
                ret["rejectAllButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["rejectAll"]["textColorDark"]) : (preferenceCenterData["buttons"]["rejectAll"]["textColor"])).ToString();

                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.borderRadius", "savePreferencesButtonBorderRadius");
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.color", "savePreferencesButtonColor");
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.colorDark", "savePreferencesButtonColorDark");
                ret["savePreferencesButtonColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["savePreferencesButton"]["colorDark"]) : (preferenceCenterData["buttons"]["savePreferencesButton"]["color"] )).ToString();

                // Font size for this button is in colorMap, so it is emitted as a string, unlike
                // the other buttons' font sizes in intMap.
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.fontSize", "savePreferencesButtonFontSize");
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.text", "savePreferencesButtonText");
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.textColor", "savePreferencesButtonTextColor");
                colorMap.Add("preferenceCenterData.buttons.savePreferencesButton.textColorDark", "savePreferencesButtonTextColorDark");
                ret["savePreferencesButtonTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["buttons"]["savePreferencesButton"]["textColorDark"]) : (preferenceCenterData["buttons"]["savePreferencesButton"]["textColor"])).ToString();

                intMap.Add("preferenceCenterData.links.policyLink.fontSize", "policyLinkFontSize");
                boolMap.Add("preferenceCenterData.links.policyLink.show", "policyLinkShow");
                colorMap.Add("preferenceCenterData.links.policyLink.text", "policyLinkText");
                colorMap.Add("preferenceCenterData.links.policyLink.textAlign", "policyLinkTextAlign");
                colorMap.Add("preferenceCenterData.links.policyLink.textColor", "policyLinkTextColor");
                colorMap.Add("preferenceCenterData.links.policyLink.textColorDark", "policyLinkTextColorDark");
                ret["policyLinkTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["links"]["policyLink"]["textColorDark"]) : (preferenceCenterData["links"]["policyLink"]["textColor"])).ToString();

                colorMap.Add("preferenceCenterData.links.policyLink.url", "policyLinkURL");

                boolMap.Add("preferenceCenterData.purposeListItem.alwaysActiveLabelTextShow", "purposeListItemAlwaysActiveLabelTextShow");
                colorMap.Add("preferenceCenterData.purposeListItem.alwaysActiveLabelText", "purposeListItemAlwaysActiveLabelText");
                colorMap.Add("preferenceCenterData.purposeListItem.alwaysActiveLabelColor", "purposeListItemAlwaysActiveLabelColor");
                colorMap.Add("preferenceCenterData.purposeListItem.alwaysActiveLabelColorDark", "purposeListItemAlwaysActiveLabelColorDark");
                ret["purposeListItemAlwaysActiveLabelColorCalculated"] = (isDarkMode ? (preferenceCenterData["purposeListItem"]["alwaysActiveLabelColorDark"]) : (preferenceCenterData["purposeListItem"]["alwaysActiveLabelColor"])).ToString();

                colorMap.Add("preferenceCenterData.purposeListItem.alwaysActiveLabelFontSize", "purposeListItemAlwaysActiveLabelFontSize");

                colorMap.Add("preferenceCenterData.purposeListItem.titleFontSize", "purposeListItemTitleFontSize");
                colorMap.Add("preferenceCenterData.purposeListItem.titleTextAlign", "purposeListItemTitleTextAlign");
                colorMap.Add("preferenceCenterData.purposeListItem.titleTextColor", "purposeListItemTitleTextColor");
                colorMap.Add("preferenceCenterData.purposeListItem.titleTextColorDark", "purposeListItemTitleTextColorDark");
                ret["purposeListItemTitleTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["purposeListItem"]["titleTextColorDark"]) : (preferenceCenterData["purposeListItem"]["titleTextColor"])).ToString();

                // Consent and legitimate-interest labels come from CommonData rather than from
                // mobileData.
                ret["purposeListItemConsentText"] = (serverData["culture"]["CommonData"]["BConsentText"]).ToString();
                ret["purposeListItemLegitInterestText"] = (serverData["culture"]["CommonData"]["BLegitInterestText"]).ToString();

                boolMap.Add("preferenceCenterData.purposeList.titleShow", "purposeListTitleShow");
                colorMap.Add("preferenceCenterData.purposeList.titleText", "purposeListTitleText");
                intMap.Add("preferenceCenterData.purposeList.titleFontSize", "purposeListTitleFontSize");
                colorMap.Add("preferenceCenterData.purposeList.titleTextAlign", "purposeListTitleAlign");

                ret["purposeListTitleTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["purposeList"]["titleTextColorDark"]) : (preferenceCenterData["purposeList"]["titleTextColor"])).ToString();

                // Both raw variants are emitted alongside the calculated one, so the consumer can
                // switch theme without this method running again.
                ret["purposeListTitleColor"] = ((preferenceCenterData["purposeList"]["titleTextColor"]).ToString());
                ret["purposeListTitleColorDark"] = ((preferenceCenterData["purposeList"]["titleTextColorDark"]).ToString());

                boolMap.Add("preferenceCenterData.purposeDetails.general.showLegitIntToggle", "purposeDetailsShowLegitIntToggle");
                colorMap.Add("preferenceCenterData.purposeDetails.general.descriptionDetails", "purposeDetailsDescriptionDetails");
                colorMap.Add("preferenceCenterData.purposeDetails.links.position", "purposeDetailsLinksPosition");
                colorMap.Add("preferenceCenterData.purposeDetails.links.sdkListText", "purposeDetailsLinksSDKListText");
                colorMap.Add("preferenceCenterData.purposeDetails.links.vendorListText", "purposeDetailsLinksVendorListText");
                colorMap.Add("preferenceCenterData.purposeDetails.links.fullLegalText", "purposeDetailsLinksFullLegalText");

                // ToObject<bool> turns these CommonData flags into JSON booleans in ret.
                ret["purposeDetailsLinksShowSDKList"] = (serverData["culture"]["CommonData"]["ShowCookieList"].ToObject<bool>());
                ret["purposeDetailsShowCookieDescription"] = (serverData["culture"]["CommonData"]["PCShowCookieDescription"].ToObject<bool>());

                // This is the one DomainData read guarded with ?. and ??. A missing PCIllusText
                // becomes "" instead of throwing like its neighbours.
                ret["PCIllusText"] = ((serverData["culture"]["DomainData"]["PCIllusText"])?.ToString() ?? "");

                ret["sdklistApplyFiltersText"] = (serverData["culture"]["DomainData"]["PCenterApplyFiltersText"]).ToString();
                ret["sdklistClearFiltersText"] = (serverData["culture"]["DomainData"]["PCenterClearFiltersText"]).ToString();
                ret["sdklistCancelFiltersText"] = (serverData["culture"]["DomainData"]["PCenterCancelFiltersText"]).ToString();

                // In dark mode the search bar uses its own backgroundColorDark. In light mode it
                // reuses the general preference center backgroundColor, not a search-bar value.
                ret["vendorListSearchBackgroundColorCalculated"] = (isDarkMode ? (preferenceCenterData["vendorList"]["general"]["searchBar"]["backgroundColorDark"]) : (preferenceCenterData["general"]["backgroundColor"])).ToString();
                ret["vendorListSearchBarTextColorCalculated"] = (isDarkMode ? (preferenceCenterData["vendorList"]["general"]["searchBar"]["textColorDark"]) : (preferenceCenterData["vendorList"]["general"]["searchBar"]["textColor"])).ToString();
                ret["pCenterCookieListSearch"] = (serverData["culture"]["DomainData"]["PCenterCookieListSearch"]).ToString();

                colorMap.Add("preferenceCenterData.general.lineBreakColor", "lineBreakColor");

                colorMap.Add("preferenceCenterData.general.sdkListManageServicesLabel", "sdkListManageServicesLabel");
                colorMap.Add("preferenceCenterData.general.sdkListLabel", "sdkListLabel");
                boolMap.Add("preferenceCenterData.general.sdkListShow", "sdkListShow");

                boolMap.Add("preferenceCenterData.dsIdDetails.showDividerBar", "showDividerBar");

                colorMap.Add("preferenceCenterData.vendorList.general.allowAllConsentText", "sdkListAllowAllConsentText");
                
                //new keys in 6.34

                if (sdkVersionDbl() >= 6.34)
                {

                    // These 13 DomainData labels must all exist for versions of 6.34 and up; a
                    // missing one throws into the catch.
                    ret["pCenterVendorListFilterAria"] = (serverData["culture"]["DomainData"]["PCenterVendorListFilterAria"]).ToString();
                    ret["pCenterCookieListFilterAria"] = (serverData["culture"]["DomainData"]["PCenterCookieListFilterAria"]).ToString();
                    ret["pCenterCookieSearchAriaLabel"] = (serverData["culture"]["DomainData"]["PCenterCookieSearchAriaLabel"]).ToString();
                    ret["pCenterVendorSearchAriaLabel"] = (serverData["culture"]["DomainData"]["PCenterVendorSearchAriaLabel"]).ToString();
                    ret["bannerLogoAriaLabel"] = (serverData["culture"]["DomainData"]["BannerLogoAriaLabel"]).ToString();
                    ret["pcPrivacyLinkActionAriaLabel"] = (serverData["culture"]["DomainData"]["PCPrivacyLinkActionAriaLabel"]).ToString();
                    ret["pcVendorListFilterSelectedAriaLabel"] = (serverData["culture"]["DomainData"]["PCVendorListFilterSelectedAriaLabel"]).ToString();
                    ret["pcVendorListFilterUnselectedAriaLabel"] = (serverData["culture"]["DomainData"]["PCVendorListFilterUnselectedAriaLabel"]).ToString();
                    ret["pcDSIDCopyAriaLabel"] = (serverData["culture"]["DomainData"]["PCDSIDCopyAriaLabel"]).ToString();
                    ret["pCenterVendorListScreenReader"] = (serverData["culture"]["DomainData"]["PCenterVendorListScreenReader"]).ToString();
                    ret["pcLogoScreenReader"] = (serverData["culture"]["DomainData"]["PCLogoScreenReader"]).ToString();
                    ret["pCenterBackText"] = (serverData["culture"]["DomainData"]["PCenterBackText"]).ToString();
                    ret["closeText"] = (serverData["culture"]["DomainData"]["CloseText"]).ToString();

                }
                else
                {
                    // Older versions get the same 13 keys set to "", so the key set of ret does
                    // not depend on the version. For example, 6.30 lands here.
                    ret["pCenterVendorListFilterAria"] = "";
                    ret["pCenterCookieListFilterAria"] = "";
                    ret["pCenterCookieSearchAriaLabel"] = "";
                    ret["pCenterVendorSearchAriaLabel"] = "";
                    ret["bannerLogoAriaLabel"] = "";
                    ret["pcPrivacyLinkActionAriaLabel"] = "";
                    ret["pcVendorListFilterSelectedAriaLabel"] = "";
                    ret["pcVendorListFilterUnselectedAriaLabel"] = "";
                    ret["pcDSIDCopyAriaLabel"] = "";
                    ret["pCenterVendorListScreenReader"] = "";
                    ret["pcLogoScreenReader"] = "";
                    ret["pCenterBackText"] = "";
                    ret["closeText"] = "";
                }

                // The whole LegIntSettings and Groups subtrees are placed in ret as they are, not
                // flattened like the mapped paths.
                ret["LegIntSettings"] = (serverData["culture"]["DomainData"]["LegIntSettings"]);
                ret["groups"] = (serverData["culture"]["DomainData"]["Groups"]);
                ret["iabType"] = (this.iabType);

                // SelectToken walks the dotted path from mobileData. For example,
                // "preferenceCenterData.summary.title.text" is read from
                // mobileData.preferenceCenterData.summary.title.text and written to
                // ret["titleText"]. The lookup runs only when PathExists reports the path,
                // otherwise the key is still written with null. The maps are applied in the order
                // colour, string, int, bool.
                foreach (DictionaryEntry entry in colorMap)
                {
                    string value = null;
                    if (PathExists(mobileData, entry.Key.ToString()))
                        value = mobileData.SelectToken(entry.Key.ToString(), false).ToString();
                    ret[entry.Value.ToString()] = value;
                }

                // Same lookup and null default as the colour map; the separate map only groups the
                // generalVendorList entries.
                foreach (DictionaryEntry entry in stringMap)
                {
                    string value = null;
                    if (PathExists(mobileData, entry.Key.ToString()))
                        value = mobileData.SelectToken(entry.Key.ToString(), false).ToString();
                    ret[entry.Value.ToString()] = value;
                }

                // The int default is 0. A present value is converted with ToObject<int>, and a
                // value that cannot be converted throws into the catch.
                foreach (DictionaryEntry entry in intMap)
                {
                    int value = 0;
                    if (PathExists(mobileData, entry.Key.ToString()))
                        value = mobileData.SelectToken(entry.Key.ToString(), false).ToObject<int>();
                    ret[entry.Value.ToString()] = value;
                }

                // Absent flags become false, so any mapped "show" option missing on the server is
                // reported as hidden.
                foreach (DictionaryEntry entry in boolMap)
                {
                    bool value = false;
                    if (PathExists(mobileData, entry.Key.ToString()))
                        value = mobileData.SelectToken(entry.Key.ToString(), false).ToObject<bool>();
                    ret[entry.Value.ToString()] = value;
                }

            }
            catch (Exception e)
            {
                // Logs the full exception text, including its stack, before it propagates. A
                // failure after the download still leaves the new logo file on disk and its path
                // stored in Preferences.
                TELDANIX_logger("buildDataForPreferenceCenter error -> " + e.ToString());
                throw e;
            }

            

            // Reached only when every step above succeeded.
            return ret;
        }

        
    }
}
