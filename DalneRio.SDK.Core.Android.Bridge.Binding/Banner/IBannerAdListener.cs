using Android.Runtime;

namespace Com.Zallatia.Dalnerio.Maui.Banner
{
    // Interface
    //   package: com.zallatia.dalnerio.maui.banner
    //   name: BannerAdListener
    [Register("com/zallatia/dalnerio/maui/banner/BannerAdListener", "", "Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker")]
    public interface IBannerAdListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.banner']/interface[@name='BannerAdListener']/method[@name='onBannerDidFailed' and count(parameter)=1 and parameter[1][@type='com.zallatia.dalnerio.maui.DalneRioError']]"
        [Register("onBannerDidFailed", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V", "GetOnBannerDidFailed_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler:Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnBannerDidFailed(global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.banner']/interface[@name='BannerAdListener']/method[@name='onBannerDidFailToRefresh' and count(parameter)=1 and parameter[1][@type='com.zallatia.dalnerio.maui.DalneRioError']]"
        [Register("onBannerDidFailToRefresh", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V", "GetOnBannerDidFailToRefresh_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler:Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnBannerDidFailToRefresh(global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.banner']/interface[@name='BannerAdListener']/method[@name='onBannerDidLoad' and count(parameter)=0]"
        [Register("onBannerDidLoad", "()V", "GetOnBannerDidLoadHandler:Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnBannerDidLoad();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.banner']/interface[@name='BannerAdListener']/method[@name='onBannerDidRefresh' and count(parameter)=0]"
        [Register("onBannerDidRefresh", "()V", "GetOnBannerDidRefreshHandler:Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnBannerDidRefresh();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.banner']/interface[@name='BannerAdListener']/method[@name='onAdClicked' and count(parameter)=0]"
        [Register("onAdClicked", "()V", "GetOnAdClickedHandler:Com.Zallatia.Dalnerio.Maui.Banner.IBannerAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnAdClicked();

    }
}
