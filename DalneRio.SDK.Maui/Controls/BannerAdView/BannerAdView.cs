/*
 * A MAUI control whose public methods do no ad work themselves. Each one builds an argument and
 * sends it through Handler.Invoke, using the name of one of the internal events as the command
 * key, so the platform handler carries out the action. Until a handler is attached, Handler is
 * null and every call is dropped without error. The placement id is a bindable property, so it can
 * be set from XAML or from bindings.
 */
using System;
using DalneRio.API;
using Microsoft.Maui.Controls;

namespace DalneRio.Controls.BannerAdView
{
    public class BannerAdView : View
    {
        public static readonly BindableProperty PlacementIdProperty =
            BindableProperty.Create(
                propertyName: "PlacementId",
                returnType: typeof(string),
                declaringType: typeof(BannerAdView),
                defaultValue: null);

        public string PlacementId {
            get => (string)GetValue(PlacementIdProperty);
            set => SetValue(PlacementIdProperty, value);
        }

        /// <summary>
        /// These events serve as command names through nameof. For example, Load(adSize) sends the
        /// key "LoadCalled", so renaming an event changes the key the handler must match.
        /// </summary>
        internal event EventHandler<BannerLoadEventArgs>? LoadCalled;

        internal event EventHandler<BannerLoadWithPreferenceEventArgs>? LoadCalledWithPreference;

        internal event EventHandler? StartRefreshCalled;

        internal event EventHandler? StopRefreshCalled;

        internal event EventHandler? ForceRefreshCalled;
        
        internal event EventHandler? DestroyCalled;
        
        internal event EventHandler? SetBannerAdListenerCalled;
        
        public void Load(AdSize adSize) {
            var eventArgs = new BannerLoadEventArgs(adSize);
            Handler?.Invoke(nameof(LoadCalled), eventArgs);
        }

        public void Load(AdSize adSize, Preference preference)
        {
            // Both preference overloads send the same key, so the handler always receives
            // BannerLoadWithPreferenceEventArgs. A null preference throws here, before anything is
            // sent.
            var eventArgs = new BannerLoadWithPreferenceEventArgs(adSize,preference.getIPreferenceClient());
            Handler?.Invoke(nameof(LoadCalledWithPreference), eventArgs);
        }

        public void Load(AdSize adSize, DalneRio.Rumtime.Internal.IPreferenceClient preferenceClient)
        {
            Handler?.Invoke(nameof(LoadCalledWithPreference), new BannerLoadWithPreferenceEventArgs(adSize, preferenceClient));
        }

        public void StartRefresh() {
            Handler?.Invoke(nameof(StartRefreshCalled), EventArgs.Empty);
        }

        public void StopRefresh() {
            Handler?.Invoke(nameof(StopRefreshCalled), EventArgs.Empty);
        }

        public void ForceRefresh() {
            Handler?.Invoke(nameof(ForceRefreshCalled), EventArgs.Empty);
        }
        
        public void Destroy() {
            Handler?.Invoke(nameof(DestroyCalled), EventArgs.Empty);
        }

        public void SetBannerAdListener(IMauiBannerAdListener mauiBannerAdListener) {
            // The listener object itself is the command argument; it is not wrapped in EventArgs.
            Handler?.Invoke(nameof(SetBannerAdListenerCalled), mauiBannerAdListener);

        }
    }
}
