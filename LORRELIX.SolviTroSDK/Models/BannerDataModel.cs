/*
 * Turns a Json.NET JObject of banner configuration into flat properties that a MAUI view can bind
 * to. The constructor runs eleven setters, each reading its own keys and writing its own group of
 * properties. No setter reads another's results, so the order of the calls does not change the
 * outcome. Most values are copied as strings, and a few are derived: the layoutHeight string
 * becomes two grid row sizes and a page color, show flags are combined into exclusive placement or
 * link-versus-button choices, policy URLs get a scheme, HTML text loses target="_blank", and each
 * button's height is picked from its text length.
 */
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json.Linq;

namespace LORRELIX.SolviTroSDK.Models;

/// <summary>
/// Banner display model built from configuration JSON. Missing keys give false or null; a null
/// argument leaves all defaults.
/// </summary>
public class BannerDataModel
{
    /// <summary>
    /// Button text longer than 30 characters gets the two-line height of 70; otherwise the height
    /// is 38.
    /// </summary>
    private const int _textLength = 30;
    private const int _oneLineTextHeight = 38;
    private const int _twoLineTextHeight = 70;

    /// <summary>
    /// Because the heights are set only inside the setters, a null argument leaves every
    /// CustomHeight at 0 rather than 38.
    /// </summary>
    public BannerDataModel(JObject dataForBanner)
    {
        if (dataForBanner != null)
        {
            // Each setter is internal and reads from the same JObject, so one group can be
            // refilled by calling its setter again without touching the others.
            SetGeneralBannerProps(dataForBanner);
            SetLogoProps(dataForBanner);
            SetTitleProps(dataForBanner);
            SetDescriptionTextProps(dataForBanner);
            SetAdditionalDescrProps(dataForBanner);
            SetPolicyLinkProps(dataForBanner);
            SetDPDProps(dataForBanner);
            SetVendorListProps(dataForBanner);
            SetAcceptAllProps(dataForBanner);
            SetRejectAllProps(dataForBanner);
            SetPCButtonProps(dataForBanner);
        }
    }

    /// <summary>
    /// A missing key gives an empty string here, while the other string properties fall back to
    /// null.
    /// </summary>
    public string BackgroundColor { get; set; }

    /// <summary>
    /// Copies BackgroundColor for full or unknown layouts, and holds a transparent ARGB hex string
    /// for the partial heights.
    /// </summary>
    public string FullSizeBackgroundColor { get; set; }

    #region GeneralBannerProps

    /// <summary>
    /// Star or absolute size of the top grid row, which stays empty above the banner; the second
    /// row below holds the banner.
    /// </summary>
    public GridLength LayoutHeightFirstHalf { get; set; }

    public GridLength LayoutHeightSecondHalf { get; set; }

    /// <summary>
    /// True exactly when the top row has zero absolute height, for "full" and for any unrecognized
    /// layoutHeight.
    /// </summary>
    public bool IsFullScreen { get; set; }

    #endregion

    #region LogoProps

    public string BannerLogoAriaLabel { get; set; }

    public bool LogoShow { get; set; }


    /// <summary>
    /// Stored as given, with no scheme added, unlike PolicyLinkUrl.
    /// </summary>
    public string LogoURL { get; set; }

    #endregion

    #region TitleProps

    public bool TitleShow { get; set; }

    public string TitleText { get; set; }

    public string TitleTextColor { get; set; }

    public string TitleFontSize { get; set; }

    public string TitleTextAlign { get; set; }

    #endregion

    #region AdditionalDescriptionProps

    public bool ShowAdditionalDescAfterTitle { get; set; }

    public bool AdditionalDescriptionShow { get; set; }

    public string AdditionalDescriptionPlacement { get; set; }

    public string AdditionalDescriptionText { get; set; }

    public string AdditionalDescriptionTextColor { get; set; }

    public string AdditionalDescriptionFontSize { get; set; }

    public string AdditionalDescriptionTextAlign { get; set; }

    #endregion

    #region DescriptionProps

    public bool DescriptionShow { get; set; }

    /// <summary>
    /// HTML text with every target="_blank" attribute removed; see SetDescriptionTextProps.
    /// </summary>
    public string DescriptionText { get; set; }

    public string DescriptionTextColor { get; set; }

    public string DescriptionFontSize { get; set; }

    public string DescriptionTextAlign { get; set; }

    #endregion

    #region PolicyLinkProps

    public bool PolicyLinkShow { get; set; }

    public string PolicyLinkText { get; set; }

    public string PolicyLinkTextColor { get; set; }

    public string PolicyLinkFontSize { get; set; }

    public string PolicyLinkTextAlign { get; set; }

    public string PolicyLinkAriaLabel { get; set; }

    public string PolicyLinkUrl { get; set; }

    /// <summary>
    /// Written by SetAdditionalDescrProps, not SetPolicyLinkProps, although it sits in this region.
    /// </summary>
    public bool ShowAdditionalDescAfterDescription { get; set; }

    #endregion

    #region DPDProps

    public string DpdTitle { get; set; }

    public bool DpdShow { get; set; }

    public string DpdDescription { get; set; }

    #endregion

    /// <summary>
    /// Like the other placement flags, this is written by SetAdditionalDescrProps.
    /// </summary>
    public bool ShowAdditionalDescAfterDPD { get; set; }

    #region VendorListProps

    public bool VendorListShow { get; set; }

    public string VendorListText { get; set; }

    public string VendorListTextColor { get; set; }

    #endregion

    #region AcceptAllProps

    public bool AcceptAllButtonShow { get; set; }

    public string AcceptAllButtonText { get; set; }

    public string AcceptAllButtonTextColor { get; set; }

    public string AcceptAllButtonColor { get; set; }

    public string AcceptAllButtonBorderRadius { get; set; }

    public string AcceptAllButtonFontSize { get; set; }

    /// <summary>
    /// Either 38 or 70, chosen from the length of AcceptAllButtonText; it stays 0 when the
    /// constructor receives null.
    /// </summary>
    public int AcceptAllButtonCustomHeight { get; set; }

    #endregion

    #region RejectAllProps

    public bool RejectAllButtonShow { get; set; }

    public string RejectAllButtonText { get; set; }

    public string RejectAllButtonTextColor { get; set; }

    public string RejectAllButtonColor { get; set; }

    public string RejectAllButtonBorderRadius { get; set; }

    public string RejectAllButtonFontSize { get; set; }

    public int RejectAllButtonCustomHeight { get; set; }

    #endregion

    #region PreferenceCenterButtonProps

    /// <summary>
    /// Never true at the same time as PreferencesButtonShowAsButton.
    /// </summary>
    public bool PreferencesButtonShowAsLink { get; set; }

    public string ShowPreferencesButtonText { get; set; }

    public string ShowPreferencesButtonTextColor { get; set; }

    public string ShowPreferencesButtonFontSize { get; set; }

    public bool PreferencesButtonShowAsButton { get; set; }

    public string ShowPreferencesButtonColor { get; set; }

    public string ShowPreferencesButtonBorderRadius { get; set; }

    public int ShowPreferencesButtonCustomHeight { get; set; }

    #endregion

    internal void SetGeneralBannerProps(JObject data)
    {
        BackgroundColor = data["backgroundColorCalculated"]?.ToString() ?? string.Empty;

        // A missing key becomes an empty string, which no case matches, so it reaches the default
        // branch.
        var layoutHeight = data["layoutHeight"]?.ToString() ?? string.Empty;

        // Sets the two grid rows. The first is empty space above the banner; the second holds the
        // banner. Example: "one_third" gives 2* : 1*, so the banner takes one third of the height.
        switch (layoutHeight)
        {
            // Full screen gives the top row zero height, and the page background matches the
            // banner.
            case "full":
                IsFullScreen = true;
                LayoutHeightFirstHalf = new GridLength(0, GridUnitType.Absolute);
                LayoutHeightSecondHalf = new GridLength(1, GridUnitType.Star);
                FullSizeBackgroundColor = BackgroundColor;
                break;
            // "one_half" splits the height 1* : 1*, so the banner fills the lower half.
            case "one_half":
                IsFullScreen = false;
                LayoutHeightFirstHalf = new GridLength(1, GridUnitType.Star);
                LayoutHeightSecondHalf = new GridLength(1, GridUnitType.Star);
                // Partial heights keep the page transparent so the content behind it shows above
                // the banner.
                FullSizeBackgroundColor = Colors.Transparent.ToArgbHex(true);
                break;
            // "two_third" gives 1* : 2*, so the banner takes two thirds of the height.
            case "two_third":
                IsFullScreen = false;
                LayoutHeightFirstHalf = new GridLength(1, GridUnitType.Star);
                LayoutHeightSecondHalf = new GridLength(2, GridUnitType.Star);
                FullSizeBackgroundColor = Colors.Transparent.ToArgbHex(true);
                break;
            case "one_third":
                IsFullScreen = false;
                LayoutHeightFirstHalf = new GridLength(2, GridUnitType.Star);
                LayoutHeightSecondHalf = new GridLength(1, GridUnitType.Star);
                FullSizeBackgroundColor = Colors.Transparent.ToArgbHex(true);
                break;
            // An unknown or missing value is treated as "full".
            default:
                IsFullScreen = true;
                LayoutHeightFirstHalf = new GridLength(0, GridUnitType.Absolute);
                LayoutHeightSecondHalf = new GridLength(1, GridUnitType.Star);
                FullSizeBackgroundColor = BackgroundColor;
                break;
        }
    }

    internal void SetLogoProps(JObject data)
    {
        BannerLogoAriaLabel = data["bannerLogoAriaLabel"]?.ToString();

        // ToObject<bool> converts the token to a bool, and the ?? false covers only a missing key.
        LogoShow = data["logoShow"]?.ToObject<bool>() ?? false;
        LogoURL = data["logoURL"]?.ToString();
    }

    internal void SetTitleProps(JObject data)
    {
        TitleShow = data["titleShow"]?.ToObject<bool>() ?? false;
        TitleText = data["titleText"]?.ToString();
        // An empty title hides the title even when titleShow is true. A null title leaves the flag
        // as set.
        if (TitleText?.Length <= 0) TitleShow = false;
        // Colors come from the *Calculated keys, while font size and alignment come from the plain
        // keys.
        TitleTextColor = data["titleTextColorCalculated"]?.ToString();
        TitleFontSize = data["titleFontSize"]?.ToString();
        TitleTextAlign = data["titleTextAlign"]?.ToString();
    }

    internal void SetDescriptionTextProps(JObject data)
    {
        // Strips target="_blank" from the HTML. When the key is missing, the ?. stops before
        // Replace and the result is null.
        DescriptionText = data["descriptionText"]?.ToString().Replace("target=\"_blank\"", "");
        // Unlike the title, an empty description text does not clear this flag.
        DescriptionShow = data["descriptionShow"]?.ToObject<bool>() ?? false;
        DescriptionTextColor = data["descriptionTextColorCalculated"]?.ToString();
        DescriptionFontSize = data["descriptionFontSize"]?.ToString();
        DescriptionTextAlign = data["descriptionTextAlign"]?.ToString();
    }

    internal void SetAdditionalDescrProps(JObject data)
    {
        // The placement is compared below with a case-sensitive ==, so a value such as
        // "aftertitle" sets no flag, and a missing key gives null, which also matches none.
        AdditionalDescriptionPlacement = data["additionalDescriptionPlacement"]?.ToString();
        var showAdditionalDescriptionText = data["additionalDescriptionShow"]?.ToObject<bool>() ?? false;

        // At most one of the three placement flags can be true. An unrecognized placement shows
        // none of them, even when AdditionalDescriptionShow is true.
        ShowAdditionalDescAfterTitle = showAdditionalDescriptionText &&
                                       AdditionalDescriptionPlacement == "AfterTitle";
        ShowAdditionalDescAfterDescription = showAdditionalDescriptionText &&
                                             AdditionalDescriptionPlacement == "AfterDescription";
        ShowAdditionalDescAfterDPD =
            showAdditionalDescriptionText && AdditionalDescriptionPlacement == "AfterDPD";
        // Reads the same key a second time, so it always agrees with the local value used for the
        // three placement flags.
        AdditionalDescriptionShow = data["additionalDescriptionShow"]?.ToObject<bool>() ?? false;
        AdditionalDescriptionTextColor = data["additionalDescriptionTextColorCalculated"]?.ToString();
        AdditionalDescriptionFontSize = data["additionalDescriptionFontSize"]?.ToString();
        AdditionalDescriptionTextAlign = data["additionalDescriptionTextAlign"]?.ToString();
        // Gets the same target="_blank" removal as DescriptionText, and it stays null when the key
        // is missing.
        AdditionalDescriptionText = data["additionalDescriptionText"]?.ToString().Replace("target=\"_blank\"", "");
    }

    internal void SetPolicyLinkProps(JObject data)
    {
        var linkString = data["policyLinkURL"]?.ToString();
        if (linkString != null && !linkString.ToLower().StartsWith("http"))
            PolicyLinkUrl = "https://" + data["policyLinkURL"]?.ToString();
        else PolicyLinkUrl = data["policyLinkURL"]?.ToString();
        // This flag is read independently of the URL, so the link can be shown even when
        // PolicyLinkUrl is null.
        PolicyLinkShow = data["policyLinkShow"]?.ToObject<bool>() ?? false;
        PolicyLinkText = data["policyLinkText"]?.ToString();
        PolicyLinkTextColor = data["policyLinkTextColorCalculated"]?.ToString();
        PolicyLinkFontSize = data["policyLinkFontSize"]?.ToString();
        PolicyLinkTextAlign = data["policyLinkTextAlign"]?.ToString();
        PolicyLinkAriaLabel = data["policyLinkAriaLabel"]?.ToString();
    }

    internal void SetDPDProps(JObject data)
    {
        DpdTitle = data["dpdTitle"]?.ToString();
        // Like DescriptionShow, this flag does not depend on whether the title or description text
        // is present.
        DpdShow = data["dpdShow"]?.ToObject<bool>() ?? false;
        DpdDescription = data["dpdDescription"]?.ToString();
    }

    internal void SetVendorListProps(JObject data)
    {
        // Shown or hidden only by this flag, regardless of whether VendorListText is present.
        VendorListShow = data["vendorListShow"]?.ToObject<bool>() ?? false;

        VendorListText = data["vendorListText"]?.ToString();
        VendorListTextColor = data["vendorListTextColorCalculated"]?.ToString();
    }

    internal void SetAcceptAllProps(JObject data)
    {
        AcceptAllButtonShow = data["acceptAllButtonShow"]?.ToObject<bool>() ?? false;
        AcceptAllButtonText = data["acceptAllButtonText"]?.ToString();
        AcceptAllButtonTextColor = data["acceptAllButtonTextColorCalculated"]?.ToString();
        AcceptAllButtonColor = data["acceptAllButtonColorCalculated"]?.ToString();
        AcceptAllButtonBorderRadius = data["acceptAllButtonBorderRadius"]?.ToString();
        AcceptAllButtonFontSize = data["acceptAllButtonFontSize"]?.ToString();

        // A null text compares as false, so it gets the one-line height. For example, 31
        // characters gives 70.
        AcceptAllButtonCustomHeight = AcceptAllButtonText?.Length > _textLength
            ? _twoLineTextHeight
            : _oneLineTextHeight;
    }

    internal void SetRejectAllProps(JObject data)
    {
        RejectAllButtonShow = data["rejectAllButtonShow"]?.ToObject<bool>() ?? false;
        RejectAllButtonText = data["rejectAllButtonText"]?.ToString();
        RejectAllButtonTextColor = data["rejectAllButtonTextColorCalculated"]?.ToString();
        RejectAllButtonColor = data["rejectAllButtonColorCalculated"]?.ToString();
        RejectAllButtonBorderRadius = data["rejectAllButtonBorderRadius"]?.ToString();
        RejectAllButtonFontSize = data["rejectAllButtonFontSize"]?.ToString();

        // Same rule as the accept button: exactly 30 characters keeps 38, and 31 or more gives 70.
        RejectAllButtonCustomHeight = RejectAllButtonText?.Length > _textLength
            ? _twoLineTextHeight
            : _oneLineTextHeight;
    }

    internal void SetPCButtonProps(JObject data)
    {
        // Both the show flag and the as-link flag default to false, so a missing show flag hides
        // the preferences control in either form.
        var showPreferenceCenterButton = data["showPreferencesButtonShow"]?.ToObject<bool>() ?? false;
        var showPreferenceCenterAsLink = data["showPreferencesButtonShowAsLink"]?.ToObject<bool>() ?? false;
        // Link and button are mutually exclusive, and both are false when
        // showPreferencesButtonShow is false.
        PreferencesButtonShowAsLink = showPreferenceCenterButton && showPreferenceCenterAsLink;
        PreferencesButtonShowAsButton = showPreferenceCenterButton && !showPreferenceCenterAsLink;

        ShowPreferencesButtonText = data["showPreferencesButtonText"]?.ToString();
        ShowPreferencesButtonTextColor = data["showPreferencesButtonTextColorCalculated"]?.ToString();
        ShowPreferencesButtonFontSize = data["showPreferencesButtonFontSize"]?.ToString();
        ShowPreferencesButtonColor = data["showPreferencesButtonColorCalculated"]?.ToString();
        ShowPreferencesButtonBorderRadius = data["showPreferencesButtonBorderRadius"]?.ToString();

        // Computed from the text alone, so the height is set to 38 or 70 even when both the link
        // and the button flags are false.
        ShowPreferencesButtonCustomHeight = ShowPreferencesButtonText?.Length > _textLength
            ? _twoLineTextHeight
            : _oneLineTextHeight;
    }
}
