/*
 * Shows the close control for a popup that is either the banner or the preference center, and
 * picks its behaviour from the OpenView string. The view model is taken from the binding context,
 * or built from ZalsaLix data when the context changes. Tapping runs the matching SDK close call,
 * flags the vendor and SDK lists for reset, and pops the top Mopups popup. The icon tint needs
 * ViewModel to be set first.
 */
using cmp.SolviTroSDK.Helpers;
using Microsoft.Maui.Graphics;
using SolviTro;
using LORRELIX.SolviTroSDK.MainUI.Models;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;

namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class CloseButton : ContentView
{
    public static readonly BindableProperty OpenViewProperty =
        BindableProperty.Create(nameof(OpenView), typeof(string), typeof(CloseButton), string.Empty);


    private const string BannerPage = "Banner";
    private const string PreferenceCenterPage = "PreferenceCenter";

    public string OpenView
    {
        get => (string)GetValue(OpenViewProperty);
        set => SetValue(OpenViewProperty, value);
    }

    public CloseButtonViewModel ViewModel;

    public CloseButton()
    {
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // An external CloseButtonViewModel is kept as is and becomes ViewModel. Otherwise one
        // is built from OpenView, so OpenView must already be "Banner" or "PreferenceCenter" when
        // the binding context changes.
        if (BindingContext is CloseButtonViewModel external)
        {
            ViewModel = external;
            InitializeComponent();
        }
        else
        {
            // If OpenView matches neither constant, ViewModel keeps its previous value (null on
            // first use), and that value becomes the binding context.
            switch (OpenView)
            {
                case BannerPage:
                    ViewModel = new CloseButtonViewModel(ZalsaLix.DataForBanner);
                    break;
                case PreferenceCenterPage:
                    ViewModel = new CloseButtonViewModel(ZalsaLix.DataForPreferenceCenter);
                    break;
            }
            BindingContext = ViewModel;
            InitializeComponent();
        }
    }

    public async void OnCloseTapped(object sender, EventArgs e)
    {
        // The banner close call runs on the thread pool and is not awaited, so the popup can be
        // popped before bannerClose finishes. clearOnClose runs synchronously. Any other OpenView
        // skips both SDK calls.
        if (OpenView == BannerPage)
            Task.Run(async () =>
            {
                CMPSDK.sharedInstance.bannerClose();
                await Task.CompletedTask;
            });
        else if (OpenView == PreferenceCenterPage)
            CMPSDK.sharedInstance.clearOnClose();

        RestartToggleValues();
        await Mopups.Services.MopupService.Instance.PopAsync();
    }

    private void RestartToggleValues()
    {
        // These flags are static, so setting them affects every reader of those models, not only
        // this control.
        VendorsDataModel.RestartVendorListValues = true;
        SdkListDataModel.RestartSdkListValues = true;
    }

    private void Image_SizeChanged(object sender, EventArgs e)
    {
        var defaultImage = (Microsoft.Maui.Controls.Image)sender;

        defaultImage.Behaviors.Add(new CommunityToolkit.Maui.Behaviors.IconTintColorBehavior
        {
            TintColor = ColorHelper.GetColorFromString(ViewModel.DescriptionTextColor)
        });
    }
}
