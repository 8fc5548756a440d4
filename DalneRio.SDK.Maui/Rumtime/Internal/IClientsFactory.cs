namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    /// Single source of platform clients; each call creates a new client.
    /// </summary>
    public interface IClientsFactory
    {
        /// <summary>
        /// It creates the main entry for the SDK (DalneRioAds Client).
        /// </summary>
        /// <returns>DalneRioAds Client</returns>
        IDalneRioClient CreateDalneRioClient();

        /// <summary>
        /// This creates the RewardedVideoAd Client.
        /// </summary>
        /// <returns><see cref="IRewardedVideoAdClient"/></returns>
        IRewardedVideoAdClient CreatRewardedVideoAdClient();

        /// <summary>
        ///  This creates the InterstitialAd Client.
        /// </summary>
        /// <returns><see cref="IInterstitialAdClient"/></returns>
        IInterstitialAdClient CreatInterstitialAdClient();

        /// <summary>
        /// This creates IPreferenceClient
        /// </summary>
        /// <returns><see cref="IPreferenceClient"/></returns>
        IPreferenceClient CreateIPreferenceClient();
    }
}
