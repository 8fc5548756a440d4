using Android.Runtime;

namespace Com.Zallatia.Dalnerio.Maui.Rewarded
{
    // Interface
    //   package: com.zallatia.dalnerio.maui.rewarded
    //   name: RewardedAdListener
    [Register("com/zallatia/dalnerio/maui/rewarded/RewardedAdListener", "", "Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker")]
    public interface IRewardedAdListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onRewardedVideoAppeared' and count(parameter)=0]"
        [Register("onRewardedVideoAppeared", "()V", "GetOnRewardedVideoAppearedHandler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnRewardedVideoAppeared();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onRewardedVideoClicked' and count(parameter)=0]"
        [Register("onRewardedVideoClicked", "()V", "GetOnRewardedVideoClickedHandler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnRewardedVideoClicked();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onRewardedVideoClosed' and count(parameter)=0]"
        [Register("onRewardedVideoClosed", "()V", "GetOnRewardedVideoClosedHandler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnRewardedVideoClosed();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onRewardedVideoError' and count(parameter)=1 and parameter[1][@type='com.zallatia.dalnerio.maui.DalneRioError']]"
        [Register("onRewardedVideoError", "(Lcom/zallatia/dalnerio/maui/DalneRioError;)V", "GetOnRewardedVideoError_Lcom_zallatia_dalnerio_maui_DalneRioError_Handler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnRewardedVideoError(global::Com.Zallatia.Dalnerio.Maui.DalneRioError p0);

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onRewardedVideoLoaded' and count(parameter)=0]"
        [Register("onRewardedVideoLoaded", "()V", "GetOnRewardedVideoLoadedHandler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnRewardedVideoLoaded();

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zallatia.dalnerio.maui.rewarded']/interface[@name='RewardedAdListener']/method[@name='onUserRewardEarned' and count(parameter)=1 and parameter[1][@type='com.zallatia.dalnerio.maui.rewarded.VideoReward']]"
        [Register("onUserRewardEarned", "(Lcom/zallatia/dalnerio/maui/rewarded/VideoReward;)V", "GetOnUserRewardEarned_Lcom_zallatia_dalnerio_maui_rewarded_VideoReward_Handler:Com.Zallatia.Dalnerio.Maui.Rewarded.IRewardedAdListenerInvoker, DalneRio.SDK.Core.Android.Bridge.Binding")]
        void OnUserRewardEarned(global::Com.Zallatia.Dalnerio.Maui.Rewarded.VideoReward p0);

    }
}
