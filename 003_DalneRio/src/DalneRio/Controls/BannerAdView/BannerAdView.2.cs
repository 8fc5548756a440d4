using DalneRio.SDK.Maui;
using Internal;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;

namespace DalneRio.Controls.BannerAdView
{
    public partial class BannerAdView : View
    {
        /// <summary>
        /// Changes reach the handler through its property mapper.
        /// </summary>
        public static readonly BindableProperty PlacementIdProperty =
            BindableProperty.Create(nameof(PlacementId), typeof(string), typeof(BannerAdView));
        public string PlacementId
        {
            get => (string)GetValue(PlacementIdProperty);
            set => SetValue(PlacementIdProperty, value);
        }

        /// <summary>
        /// With no handler attached yet, the call does nothing and no load is queued.
        /// </summary>
        public void Load(AdSize adSize)
        {
            Handler?.Invoke(nameof(LoadCalled), new BannerLoadEventArgs(adSize));
        }

        /// <summary>
        /// The preference client must be the Android implementation, or the handler drops the
        /// request.
        /// </summary>
        public void Load(AdSize adSize, IPreferenceClient preferenceClient)
        {
            Handler?.Invoke(nameof(LoadCalledWithPreference), new BannerLoadWithPreferenceEventArgs(adSize, preferenceClient));
        }

        public void StartRefresh()
        {
            Handler?.Invoke(nameof(StartRefreshCalled), new RefreshEventArgs());
        }

        public void StopRefresh()
        {
            Handler?.Invoke(nameof(StopRefreshCalled), new RefreshEventArgs());
        }

        public void ForceRefresh()
        {
            Handler?.Invoke(nameof(ForceRefreshCalled), new RefreshEventArgs());
        }

        public void Destroy()
        {
            Handler?.Invoke(nameof(DestroyCalled), new DestroyEventArgs());
        }

        /// <summary>
        /// The listener itself is the command argument; nothing is stored on the view.
        /// </summary>
        public void SetBannerAdListener(IMauiBannerAdListener mauiBannerAdListener)
        {
            Handler?.Invoke(nameof(SetBannerAdListenerCalled), mauiBannerAdListener);
        }
    }
}
