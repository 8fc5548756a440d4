namespace DalneRio.API
{
    /// <summary>
    /// This class is used to specify user location.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Provider names accepted by the constructor; NONE_PROVIDER is the empty string.
        /// </summary>
        public const string NETWORK_PROVIDER = "network";
        public const string GPS_PROVIDER = "gps";
        public const string PASSIVE_PROVIDER = "passive";
        public const string NONE_PROVIDER = "";
        private readonly string _provider;

        public Location(string provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// To get the provider name of Location Object.
        /// provider name can only be <see cref="NETWORK_PROVIDER, GPS_PROVIDER, PASSIVE_PROVIDER, NONE_PROVIDER"/>
        /// </summary>
        /// <returns></returns>
        public string getProvider()
        {
            return _provider;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
