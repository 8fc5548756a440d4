using DalneRio.API;
using System;

namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    ///This class is used to set preferences for banner. All set preferences uses to signal individual audiences and/or to request audience segments for ads.
    ///
    /// </summary>
    public interface IPreferenceClient
    {
        /// <summary>
        /// This method is used to set Age. <c>age</c> is user age.
        /// </summary>
        /// <param name="age">Age</param>
        void SetAge(int age);

        /// <summary>
        /// This method is used to set Geographic Location. <c>location</c> are the geographic location of user and <c>consentFlag</c> is the value of consent.
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="consentFlag">Consent</param>
        void SetLocation(DalneRio.API.Location location, int consentFlag);

        /// <summary>
        /// This method is used to set Language. <c>language</c> is the language in ISO-639-1-alpha-2 format .
        /// </summary>
        /// <param name="language">Language</param>
        void SetLanguage(String language);

        /// <summary>
        /// This method is used to set Gender. <c>gender</c> is the gender of user. 
        /// </summary>
        /// <param name="gender">Gender</param>
        void SetGender(Gender gender);

        /// <summary>
        /// This method set the keyword value. <c>keyword</c> is the keyword values.
        /// </summary>
        /// <param name="keyword">Keyword</param>
        void SetKeyword(String keyword);

        /// <summary>
        /// This method is used to set content url. <c>contentUrl</c> is the content Url of publisher page.
        /// </summary>
        /// <param name="contentUrl">Content Url</param>
        void SetContentUrl(String contentUrl);

        /// <summary>
        /// Releases platform resources held for the preference.
        /// </summary>
        void Destroy();

    }
}
