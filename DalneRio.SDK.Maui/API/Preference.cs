using DalneRio.Rumtime.Internal;
using System;
namespace DalneRio.API
{
    /// <summary>
    /// Unknown is the default value of the enum.
    /// </summary>
    public enum Gender { Unknown, Male, Female };


    /// <summary>
    /// This class is used to set preferences for banner. All set preferences uses to signal individual audiences and/or to request audience segments for ads.
    /// </summary>
    public class Preference
    {
        IPreferenceClient _preferenceClient;

        /// <summary>
        /// Requires the factory, so on platforms without one construction fails.
        /// </summary>
        public Preference() : this(DalneRioAds.GetClientsFactory().CreateIPreferenceClient()) { }

        internal Preference(IPreferenceClient preferenceClient)
        {
            _preferenceClient = preferenceClient;
        }

        /// <summary>
        /// This method is used to set Age of user. here <c>age</c> is the user's age.
        /// </summary>
        /// <param name="age">Age</param> 
        public void SetAge(int age)
        {
            _preferenceClient.SetAge(age);
        }

        ///<summary>
        ///This method is used to set Geographic Location. <c>location</c> is the geographic location of user. and <c> consentFlag </c> is the consent value.
        ///</summary>
        ///<param name="location">Location</param>
        ///<param name="consentFlag">Consent</param>
        public void SetLocation(Location location, int consentFlag)
        {
            _preferenceClient.SetLocation(location, consentFlag);
        }

        /// <summary>
        /// This method is used to set Language. <c>language</c> is the language in ISO-639-1-alpha-2 format.
        /// </summary>
        /// <param name="language">Language</param>
        public void SetLanguage(String language)
        {
            _preferenceClient.SetLanguage(language);
        }

        /// <summary>
        /// This method is used to set Gender. <c>gender</c> is the gender of user.
        /// </summary>
        /// <param name="gender">Gender</param>
        public void SetGender(Gender gender)
        {
            _preferenceClient.SetGender(gender);
        }

        /// <summary>
        /// This method sets keyword values. <c>keyword</c> is the keyword values.
        /// </summary>
        /// <param name="keyword">Keyword</param>
        public void SetKeyword(String keyword)
        {
            _preferenceClient.SetKeyword(keyword);
        }

        /// <summary>
        /// This method is used to set content url. <c>contentUrl</c> is the content Url of publisher page.
        /// </summary>
        /// <param name="contentUrl">Content Url</param>
        public void SetContentUrl(String contentUrl)
        {
            _preferenceClient.SetContentUrl(contentUrl);
        }

        /// <summary>
        /// Exposes the platform client so ad loads can pass it through.
        /// </summary>
        public IPreferenceClient getIPreferenceClient()
        {
            return _preferenceClient;
        }

        /// <summary>
        /// Releases the platform client; the object should not be used for loads afterwards.
        /// </summary>
        public void Destroy()
        {
            _preferenceClient.Destroy();
        }
    }
}
