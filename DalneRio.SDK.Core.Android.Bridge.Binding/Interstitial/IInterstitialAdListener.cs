using Android.Runtime;

namespace Com.Zallatia.Dalnerio.Maui.Interstitial
{
    // Interface
    //   package: com.zallatia.dalnerio.maui.interstitial
    //   name: InterstitialAdListener
    [Register("com/zallatia/dalnerio/maui/interstitial/InterstitialAdListener", "", "Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker")]
    public interface IInterstitialAdListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.interstitial']/interface[@name='InterstitialAdListener']/method[@name='onInterstitialClicked' and count(parameter)=0]"
        [Register("onInterstitialClicked", "()V", "GetOnInterstitialClickedHandler:Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnInterstitialClicked();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.interstitial']/interface[@name='InterstitialAdListener']/method[@name='onInterstitialDidFail' and count(parameter)=1 and parameter[1][@type='com.zallatia.dalnerio.maui.DalneRioError']]"
        [Register("onInterstitialDidFail", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V", "GetOnInterstitialDidFail_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler:Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnInterstitialDidFail(global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.interstitial']/interface[@name='InterstitialAdListener']/method[@name='onInterstitialDidLoaded' and count(parameter)=0]"
        [Register("onInterstitialDidLoaded", "()V", "GetOnInterstitialDidLoadedHandler:Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnInterstitialDidLoaded();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.interstitial']/interface[@name='InterstitialAdListener']/method[@name='onInterstitialDidShown' and count(parameter)=0]"
        [Register("onInterstitialDidShown", "()V", "GetOnInterstitialDidShownHandler:Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnInterstitialDidShown();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.interstitial']/interface[@name='InterstitialAdListener']/method[@name='onInterstitialDisappear' and count(parameter)=0]"
        [Register("onInterstitialDisappear", "()V", "GetOnInterstitialDisappearHandler:Com.Zallatia.Dalnerio.Maui.Interstitial.IInterstitialAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnInterstitialDisappear();

    }
}
