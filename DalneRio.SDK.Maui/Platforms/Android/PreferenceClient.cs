/*
 * Collects targeting values into one native AdPreference created in the constructor, with each
 * setter writing straight through to it. getAdPreference hands that object to the ad clients when
 * they load with preferences.
 */
using DalneRio.Rumtime.Internal;
using AdPreference = Com.Zallatia.Dalnerio.Maui.AdPreference;

namespace Platforms.Android;

public class PreferenceClient: IPreferenceClient
{
    private Com.Zallatia.Dalnerio.Maui.AdPreference _adPreference;

    public PreferenceClient() {
        _adPreference = new AdPreference();
    }

    public void SetAge(int age) {
        _adPreference.SetAge(age);
    }

    public void SetLocation(DalneRio.API.Location location, int consentFlag) {
        // Only the provider, latitude and longitude are copied into the Android Location. The
        // consent flag is stored alongside it, so the two are always set together.
        var androidLocation = new global::Android.Locations.Location(location.getProvider());
        androidLocation.Latitude = location.Latitude;
        androidLocation.Longitude = location.Longitude;
        _adPreference.SetLocation(androidLocation);
        _adPreference.SetConsentFlag(consentFlag);
    }

    public void SetLanguage(string language) {
        _adPreference.SetLanguage(language);
    }

    public void SetGender(DalneRio.API.Gender gender) {
        switch (gender) {
            case DalneRio.API.Gender.Male:
                _adPreference.SetGender(Com.Zallatia.Dalnerio.Maui.Gender.Male);
                break;
            case DalneRio.API.Gender.Female:
                _adPreference.SetGender(Com.Zallatia.Dalnerio.Maui.Gender.Female);
                break;
            // Any gender value other than Male or Female becomes Unknown.
            default:
                _adPreference.SetGender(Com.Zallatia.Dalnerio.Maui.Gender.Unknown);
                break;
        }
    }

    public void SetKeyword(string keyword) {
        _adPreference.SetKeyword(keyword);
    }

    public void SetContentUrl(string contentUrl) {
        _adPreference.SetContentUrl(contentUrl);
    }

    public void Destroy() {
        // After this, the object returned by getAdPreference is disposed.
        _adPreference.Dispose();
    }

    public Com.Zallatia.Dalnerio.Maui.AdPreference getAdPreference() {
        return _adPreference;
    }
}
