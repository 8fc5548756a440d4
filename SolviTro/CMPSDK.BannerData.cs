/*
 * Turns the server's culture JSON into one flat JObject of banner settings, choosing a layout by
 * SDK version. Below 6.24 a short builder reads only DomainData and CommonData; otherwise the full
 * builder also reads the MobileData bannerData tree. Both builders pick a logo URL, download the
 * logo into the images directory and record its local path in Preferences. The full builder
 * registers MobileData paths in three maps by value type and sets a light or dark color for each
 * Calculated key from isDarkMode. It then substitutes the vendor count into the description texts
 * and copies every mapped path into the result under its flat key.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SolviTro
{
    public partial class CMPSDK
    {
        /// <summary>
        /// Returns the flat banner object, with keys such as titleText, titleShow and
        /// titleTextColorCalculated. Any exception raised on the way is logged and thrown again,
        /// including one from the older builder or from the logo download.
        /// </summary>
        internal JObject buildDataForBanner(JObject serverData)
        {
            try
            {
                // Versions below 6.24 get the older, smaller key set. For example, 6.23 goes to
                // the older builder, while 6.24 and above continue here.
                if (sdkVersionDbl() < 6.24)
                {
                    return buildDataForBannerPre624(serverData);
                }

                // Each map links a dotted MobileData path to an output key. The maps are split by
                // how the loops near the end convert the value: text, whole number or boolean.
                // ListDictionary.Add throws on a repeated key, so each path may be registered only
                // once per map.
                ListDictionary dataMapper = new ListDictionary();
                ListDictionary dataMapperFontSize = new ListDictionary();
                ListDictionary dataMapperShow = new ListDictionary();

                // These locals hide the class properties of the same names; this method neither
                // reads nor sets those properties.
                JObject culture = serverData.GetValue("culture").ToObject<JObject>();
                JObject MobileData = culture.GetValue("MobileData").ToObject<JObject>();
                JObject DomainData = culture.GetValue("DomainData").ToObject<JObject>();
                JObject CommonData = culture.GetValue("CommonData").ToObject<JObject>();
                JObject dataForBanner = new JObject();

                // CommonData's logo is the default. A MobileData logo URL replaces it only when it
                // is non-empty and starts with http in any letter case.
                string logoURLString = CommonData["OptanonLogo"].ToString();

                // Check  if banners logo is set in the Mobile BannerData
                if (MobileData != null)
                {
                    string mobileBannerLogoURL = MobileData["bannerData"]["logo"]["url"].ToObject<string>();
                    if (mobileBannerLogoURL != null && mobileBannerLogoURL != string.Empty && mobileBannerLogoURL.ToLower().StartsWith("http"))
                    {
                        logoURLString = mobileBannerLogoURL;
                    }
                }

                // The tick count gives every call a distinct file name, so the download never
                // writes over an earlier logo file.
                string localPath = string.Format("{0}/bannerBrandingLogo_{1}.png", m_SolviTro_ImagesDirectory, DateTime.Now.Ticks);
                DirectoryInfo directory = new DirectoryInfo(m_SolviTro_ImagesDirectory);
                // The directory is listed before the download, so the new file is absent from this
                // list and survives the cleanup below.
                System.IO.FileInfo[] earlierLogos = directory.GetFiles();

                // The download is synchronous and runs on every call, unlike the older branch,
                // which skips it when the URL is unchanged. If it throws, the earlier logo and the
                // stored path are kept.
                sharedWebClient.DownloadFile(new Uri(logoURLString), localPath);

                // The stored path is set once the new file exists.
                Preferences.Set("brandingLogoPath", localPath);

                // Removes every earlier file whose name starts with bannerBrandingLogo, including
                // the fixed name the older builder writes. Other files in the directory are kept.
                foreach (System.IO.FileInfo file in earlierLogos)
                {
                    if (file.Name.StartsWith("bannerBrandingLogo")) File.Delete(file.FullName);
                }

                // The result carries the new logo path as well as the stored preference.
                dataForBanner["logoLocalPathForBanner"] = localPath;
                dataMapper.Add("bannerData.general.layoutHeight", "layoutHeight");
                dataMapper.Add("bannerData.general.backgroundColor", "backgroundColor");
                dataMapper.Add("bannerData.general.backgroundColorDark", "backgroundColorDark");
                // Each Calculated key holds the single color for the current mode. With isDarkMode
                // true this is backgroundColorDark, otherwise backgroundColor. The raw pair is
                // still copied through the map.
                dataForBanner["backgroundColorCalculated"] = isDarkMode ? MobileData["bannerData"]["general"]["backgroundColorDark"].ToString() : MobileData["bannerData"]["general"]["backgroundColor"].ToString();


                dataMapperShow.Add("bannerData.logo.show", "logoShow");
                dataMapper.Add("bannerData.logo.url", "logoURL");

                dataMapperFontSize.Add("bannerData.summary.title.fontSize", "titleFontSize");
                dataMapperShow.Add("bannerData.summary.title.show", "titleShow");
                dataMapper.Add("bannerData.summary.title.text", "titleText");
                dataMapper.Add("bannerData.summary.title.textAlign", "titleTextAlign");
                dataMapper.Add("bannerData.summary.title.textColor", "titleTextColor");
                dataMapper.Add("bannerData.summary.title.textColorDark", "titleTextColorDark");
                dataForBanner["titleTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["summary"]["title"]["textColorDark"].ToString() : MobileData["bannerData"]["summary"]["title"]["textColor"].ToString();


                dataMapperFontSize.Add("bannerData.summary.description.fontSize", "descriptionFontSize");
                dataMapperShow.Add("bannerData.summary.description.show", "descriptionShow");
                // The vendor count comes from the vendor list held on the instance; without that
                // list the count stays an empty string.
                JArray vendorArray = this.dataForVendorList != null ? this.dataForVendorList["vendors"].ToObject<JArray>() : null;
                string vendorNumber = "";
                if (vendorArray != null)
                {
                    // Counts vendors that are shown and not flagged as Google vendors. For
                    // example, three vendors where one is a Google vendor and one is hidden give
                    // 1.
                    vendorNumber = vendorArray.Count(vendor => (bool)vendor["shouldShowVendor"] && !(bool)vendor["isGoogleVendor"]).ToString();
                }
                // The placeholder is replaced in all three texts before the copy loop reads
                // MobileData. As a result descriptionText, additionalDescriptionText and
                // dpdDescription carry the count in bold, e.g. <b>1</b>, or <b></b> when there is
                // no vendor list.
                MobileData["bannerData"]["summary"]["description"]["text"] = MobileData["bannerData"]["summary"]["description"]["text"].ToString().Replace("[VENDOR_NUMBER]", "<b>" + vendorNumber + "</b>");
                MobileData["bannerData"]["summary"]["additionalDescription"]["text"] = MobileData["bannerData"]["summary"]["additionalDescription"]["text"].ToString().Replace("[VENDOR_NUMBER]", "<b>" + vendorNumber + "</b>");
                MobileData["bannerData"]["summary"]["dpdDescription"]["text"] = MobileData["bannerData"]["summary"]["dpdDescription"]["text"].ToString().Replace("[VENDOR_NUMBER]", "<b>" + vendorNumber + "</b>");
                dataMapper.Add("bannerData.summary.description.text", "descriptionText");
                dataMapper.Add("bannerData.summary.description.textAlign", "descriptionTextAlign");
                dataMapper.Add("bannerData.summary.description.textColor", "descriptionTextColor");
                dataMapper.Add("bannerData.summary.description.textColorDark", "descriptionTextColorDark");
                dataForBanner["descriptionTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["summary"]["description"]["textColorDark"].ToString() : MobileData["bannerData"]["summary"]["description"]["textColor"].ToString();

                dataMapperFontSize.Add("bannerData.summary.additionalDescription.fontSize", "additionalDescriptionFontSize");
                dataMapperShow.Add("bannerData.summary.additionalDescription.show", "additionalDescriptionShow");
                dataMapper.Add("bannerData.summary.additionalDescription.text", "additionalDescriptionText");
                dataMapper.Add("bannerData.summary.additionalDescription.textAlign", "additionalDescriptionTextAlign");
                dataMapper.Add("bannerData.summary.additionalDescription.textColor", "additionalDescriptionTextColor");
                dataMapper.Add("bannerData.summary.additionalDescription.textColorDark", "additionalDescriptionTextColorDark");
                dataForBanner["additionalDescriptionTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["summary"]["additionalDescription"]["textColorDark"].ToString() : MobileData["bannerData"]["summary"]["additionalDescription"]["textColor"].ToString();

                // Placement comes from DomainData, not from the mobile banner data.
                dataForBanner["additionalDescriptionPlacement"] = DomainData["BannerAdditionalDescPlacement"].ToString();

                dataMapper.Add("bannerData.summary.dpdTitle.text", "dpdTitle");
                dataMapper.Add("bannerData.summary.dpdDescription.text", "dpdDescription");

                dataMapper.Add("bannerData.buttons.closeButton.color", "closeButtonColor");
                dataMapper.Add("bannerData.buttons.closeButton.colorDark", "closeButtonColorDark");
                dataForBanner["closeButtonColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["closeButton"]["colorDark"].ToString() : MobileData["bannerData"]["buttons"]["closeButton"]["color"].ToString();

                dataMapperShow.Add("bannerData.buttons.closeButton.showAsLink", "closeButtonShowAsLink");
                dataMapper.Add("bannerData.buttons.closeButton.borderRadius", "closeButtonBorderRadius");
                // This font size goes through the text map, so it is stored as a string, unlike
                // the other font sizes, which become integers.
                dataMapper.Add("bannerData.buttons.closeButton.fontSize", "closeButtonFontSize");
                dataMapperShow.Add("bannerData.buttons.closeButton.show", "closeButtonShow");
                dataMapperShow.Add("bannerData.buttons.closeButton.showText", "closeButtonShowText");
                dataMapper.Add("bannerData.buttons.closeButton.text", "closeButtonText");
                dataMapper.Add("bannerData.buttons.closeButton.textColor", "closeButtonTextColor");
                dataMapper.Add("bannerData.buttons.closeButton.textColorDark", "closeButtonTextColorDark");
                dataForBanner["closeButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["closeButton"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["closeButton"]["textColor"].ToString();
                // When one close button text color is blank, the matching mode falls back to the
                // description text color. For example, textColor empty in light mode gives the
                // description textColor, and textColorDark empty in dark mode gives the
                // description textColorDark. Because of the else, only the first blank found
                // applies.
                if (MobileData["bannerData"]["buttons"]["closeButton"]["textColor"].ToString() == "")
                {
                    dataForBanner["closeButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["closeButton"]["textColorDark"].ToString() : MobileData["bannerData"]["summary"]["description"]["textColor"].ToString();
                }
                else if (MobileData["bannerData"]["buttons"]["closeButton"]["textColorDark"].ToString() == "")
                {
                    dataForBanner["closeButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["summary"]["description"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["closeButton"]["textColor"].ToString();
                }

                dataMapper.Add("bannerData.buttons.acceptAll.borderRadius", "acceptAllButtonBorderRadius");
                dataMapper.Add("bannerData.buttons.acceptAll.color", "acceptAllButtonColor");
                dataMapper.Add("bannerData.buttons.acceptAll.colorDark", "acceptAllButtonColorDark");
                dataForBanner["acceptAllButtonColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["acceptAll"]["colorDark"].ToString() : MobileData["bannerData"]["buttons"]["acceptAll"]["color"].ToString();
                dataMapperFontSize.Add("bannerData.buttons.acceptAll.fontSize", "acceptAllButtonFontSize");
                dataMapperShow.Add("bannerData.buttons.acceptAll.show", "acceptAllButtonShow");
                dataMapper.Add("bannerData.buttons.acceptAll.text", "acceptAllButtonText");
                dataMapper.Add("bannerData.buttons.acceptAll.textColor", "acceptAllButtonTextColor");
                dataMapper.Add("bannerData.buttons.acceptAll.textColorDark", "acceptAllButtonTextColorDark");
                dataForBanner["acceptAllButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["acceptAll"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["acceptAll"]["textColor"].ToString();

                dataMapper.Add("bannerData.buttons.rejectAll.borderRadius", "rejectAllButtonBorderRadius");
                dataMapper.Add("bannerData.buttons.rejectAll.color", "rejectAllButtonColor");
                dataMapper.Add("bannerData.buttons.rejectAll.colorDark", "rejectAllButtonColorDark");
                dataForBanner["rejectAllButtonColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["rejectAll"]["colorDark"].ToString() : MobileData["bannerData"]["buttons"]["rejectAll"]["color"].ToString();
                dataMapperFontSize.Add("bannerData.buttons.rejectAll.fontSize", "rejectAllButtonFontSize");
                dataMapperShow.Add("bannerData.buttons.rejectAll.show", "rejectAllButtonShow");
                dataMapper.Add("bannerData.buttons.rejectAll.text", "rejectAllButtonText");
                dataMapper.Add("bannerData.buttons.rejectAll.textColor", "rejectAllButtonTextColor");
                dataMapper.Add("bannerData.buttons.rejectAll.textColorDark", "rejectAllButtonTextColorDark");
                dataForBanner["rejectAllButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["rejectAll"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["rejectAll"]["textColor"].ToString();

                dataMapper.Add("bannerData.buttons.showPreferences.borderRadius", "showPreferencesButtonBorderRadius");
                dataMapper.Add("bannerData.buttons.showPreferences.color", "showPreferencesButtonColor");
                dataMapper.Add("bannerData.buttons.showPreferences.colorDark", "showPreferencesButtonColorDark");
                dataForBanner["showPreferencesButtonColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["showPreferences"]["colorDark"].ToString() : MobileData["bannerData"]["buttons"]["showPreferences"]["color"].ToString();
                dataMapperFontSize.Add("bannerData.buttons.showPreferences.fontSize", "showPreferencesButtonFontSize");
                dataMapperShow.Add("bannerData.buttons.showPreferences.show", "showPreferencesButtonShow");
                dataMapperShow.Add("bannerData.buttons.showPreferences.showAsLink", "showPreferencesButtonShowAsLink");
                // The preferences button label is taken from DomainData's AlertMoreInfoText, the
                // same text used for manageMySettingsText below, not from the mobile data.
                dataForBanner["showPreferencesButtonText"] = DomainData["AlertMoreInfoText"].ToString();
                dataMapper.Add("bannerData.buttons.showPreferences.textColor", "showPreferencesButtonTextColor");
                dataMapper.Add("bannerData.buttons.showPreferences.textColorDark", "showPreferencesButtonTextColorDark");
                dataForBanner["showPreferencesButtonTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["showPreferences"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["showPreferences"]["textColor"].ToString();

                dataMapperShow.Add("bannerData.buttons.vendorList.show", "vendorListShow");
                dataMapper.Add("bannerData.buttons.vendorList.text", "vendorListText");
                dataMapper.Add("bannerData.buttons.vendorList.textNonIAB", "vendorListTextNonIAB");
                dataMapper.Add("bannerData.buttons.vendorList.textColor", "vendorListTextColor");
                dataMapper.Add("bannerData.buttons.vendorList.textColorDark", "vendorListTextColorDark");
                dataForBanner["vendorListTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["buttons"]["vendorList"]["textColorDark"].ToString() : MobileData["bannerData"]["buttons"]["vendorList"]["textColor"].ToString();

                // policyLink.show is in the text map, so it comes out as a string rather than a
                // boolean.
                dataMapper.Add("bannerData.links.policyLink.show", "policyLinkShow");
                dataMapper.Add("bannerData.links.policyLink.text", "policyLinkText");
                dataMapper.Add("bannerData.links.policyLink.textAlign", "policyLinkTextAlign");
                dataMapperFontSize.Add("bannerData.links.policyLink.fontSize", "policyLinkFontSize");
                dataMapper.Add("bannerData.links.policyLink.textColor", "policyLinkTextColor");
                dataMapper.Add("bannerData.links.policyLink.textColorDark", "policyLinkTextColorDark");
                dataForBanner["policyLinkTextColorCalculated"] = isDarkMode ? MobileData["bannerData"]["links"]["policyLink"]["textColorDark"].ToString() : MobileData["bannerData"]["links"]["policyLink"]["textColor"].ToString();
                dataMapper.Add("bannerData.links.policyLink.url", "policyLinkURL");
                // From 6.34 two more DomainData labels are read. Earlier versions still get both
                // keys, set to empty strings, so they are always present.
                if (sdkVersionDbl() >= 6.34)
                {
                    dataForBanner["bannerCloseButtonText"] = DomainData["BannerCloseButtonText"].ToString();
                    dataForBanner["pcPrivacyLinkActionAriaLabel"] = DomainData["PCPrivacyLinkActionAriaLabel"].ToString();
                }
                else
                {
                    dataForBanner["bannerCloseButtonText"] = "";
                    dataForBanner["pcPrivacyLinkActionAriaLabel"] = "";
                }
                // A missing path yields null here, 0 in the font-size loop and false in the show
                // loop, so every mapped key ends up in the result.
                foreach (DictionaryEntry de in dataMapper)
                {
                    string value = null;
                    if (PathExists(MobileData, de.Key.ToString()))
                    {
                        value = MobileData.SelectToken(de.Key.ToString()).ToString();
                    }
                    dataForBanner[de.Value] = value;
                }
                foreach (DictionaryEntry de in dataMapperFontSize)
                {
                    int value = 0;
                    if (PathExists(MobileData, de.Key.ToString()))
                    {
                        // A value that cannot convert to an int makes ToObject throw, which lands
                        // in the catch below.
                        value = MobileData.SelectToken(de.Key.ToString()).ToObject<int>();
                    }
                    dataForBanner[de.Value] = value;
                }
                foreach (DictionaryEntry de in dataMapperShow)
                {
                    bool value = false;
                    if (PathExists(MobileData, de.Key.ToString()))
                    {
                        value = MobileData.SelectToken(de.Key.ToString()).ToObject<bool>();
                    }
                    dataForBanner[de.Value] = value;
                }
                // This must run after the text loop, which is what sets dpdDescription. dpdShow is
                // true when the substituted DPD text is non-empty.
                dataForBanner["dpdShow"] = dataForBanner["dpdDescription"].ToString().Length > 0;
                // These keys share their names with the older builder's, so both layouts expose
                // them.
                dataForBanner["bannerTitle"] = DomainData["BannerTitle"].ToString();
                dataForBanner["bannerNoticeText"] = DomainData["AlertNoticeText"].ToString();
                // The accept and manage-settings visibility flags come from CommonData; the texts
                // and the reject flag come from DomainData.
                dataForBanner["showManageMySettingsButton"] = CommonData["ShowBannerCookieSettings"].ToObject<bool>();
                dataForBanner["manageMySettingsText"] = DomainData["AlertMoreInfoText"].ToString();
                dataForBanner["showRejectAllButton"] = DomainData["BannerShowRejectAllButton"].ToObject<bool>();
                dataForBanner["rejectAllText"] = DomainData["BannerRejectAllButtonText"].ToString();
                dataForBanner["showAcceptAllButton"] = CommonData["ShowBannerAcceptButton"].ToObject<bool>();
                dataForBanner["acceptAllText"] = DomainData["AlertAllowCookiesText"].ToString();
                dataForBanner["bannerIABPartnersLink"] = DomainData["BannerIABPartnersLink"].ToString();
                return dataForBanner;
            }
            catch (Exception ex)
            {
                // The full exception text is logged before the same exception object is thrown
                // again to the caller.
                TELDANIX_logger("buildDataForBanner error -> " + ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Older layout with no MobileData copying, no dark-mode colors and no
        /// logoLocalPathForBanner key; the logo path is left in Preferences only. It has no catch
        /// of its own, so failures reach the caller's catch above.
        /// </summary>
        private JObject buildDataForBannerPre624(JObject serverData)
        {
            JObject culture = serverData.GetValue("culture").ToObject<JObject>();
            JObject DomainData = culture.GetValue("DomainData").ToObject<JObject>();
            JObject CommonData = culture.GetValue("CommonData").ToObject<JObject>();
            JObject MobileData = culture.GetValue("MobileData").ToObject<JObject>();
            JObject dataForBanner = new JObject();

            String logoURLString = CommonData["OptanonLogo"].ToString();
            // Check  if banners logo is set in the Mobile BannerData
            if (MobileData != null)
            {
                string mobileBannerLogoURL = MobileData["bannerData"]["logo"]["url"].ToObject<string>();
                if (mobileBannerLogoURL != null && mobileBannerLogoURL != string.Empty && mobileBannerLogoURL.ToLower().StartsWith("http"))
                {
                    logoURLString = mobileBannerLogoURL;
                }
            }
            // The default -1 differs from any real URL, so the first call always downloads.
            String urlFromPreferences = Preferences.Get("SolviTro_brandingLogoURL", "-1");

            if (urlFromPreferences != logoURLString)
            {
                // Takes the text after the last dot as the extension. For example, a URL ending in
                // logo.png gives png and the path bannerBrandingLogo.png in the images directory.
                string logoFileName = logoURLString.Split('.').Last();

                string localPath = String.Format("{0}/{1}.{2}", m_SolviTro_ImagesDirectory, "bannerBrandingLogo", logoFileName);

                // The path is stored before the download, but the URL only after the download
                // succeeds. A failed download leaves the old URL stored, so the next call tries
                // again.
                Preferences.Set("brandingLogoPath", localPath);

                sharedWebClient.DownloadFile(new Uri(logoURLString), localPath);
                Preferences.Set("SolviTro_brandingLogoURL", logoURLString);
            }

            // backgroundColor is always empty in this layout.
            dataForBanner["backgroundColor"] = "";
            dataForBanner["bannerTitle"] = DomainData["BannerTitle"].ToString();
            dataForBanner["bannerNoticeText"] = DomainData["AlertNoticeText"].ToString();
            dataForBanner["showManageMySettingsButton"] = CommonData["ShowBannerCookieSettings"].ToObject<bool>();
            dataForBanner["manageMySettingsText"] = DomainData["AlertMoreInfoText"].ToString();
            dataForBanner["showRejectAllButton"] = DomainData["BannerShowRejectAllButton"].ToObject<bool>();
            dataForBanner["rejectAllText"] = DomainData["BannerRejectAllButtonText"].ToString();
            dataForBanner["showAcceptAllButton"] = CommonData["ShowBannerAcceptButton"].ToObject<bool>();
            dataForBanner["acceptAllText"] = DomainData["AlertAllowCookiesText"].ToString();
            dataForBanner["bannerDPDTitle"] = DomainData["BannerDPDTitle"].ToString();
            // BannerDPDDescription is kept as an array here, while the newer layout gives
            // dpdDescription as text.
            dataForBanner["bannerDPDDescription"] = DomainData["BannerDPDDescription"].ToObject<JArray>();
            dataForBanner["bannerIABPartnersLink"] = DomainData["BannerIABPartnersLink"].ToString();
            dataForBanner["preferenceCenterMainText"] = DomainData["MainText"].ToString();
            dataForBanner["preferenceCenterMainInfotext"] = DomainData["MainInfoText"].ToString();
            return dataForBanner;
        }
    }
}
