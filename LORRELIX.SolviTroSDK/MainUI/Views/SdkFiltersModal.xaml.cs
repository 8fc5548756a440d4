using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using Mopups.Pages;
using Mopups.Services;
using LORRELIX.SolviTroSDK.MainUI.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Mopups.Enums;
using Mopups.Animations;
using Mopups.Animations.Base;

namespace LORRELIX.SolviTroSDK.MainUI.Views;

public partial class SdkFiltersModal : PopupPage
{
    private readonly SdkFiltersViewModel ViewModel;

    /// <summary>
    /// Bottom sheet that lets the user choose categories to filter an SDK or vendor list.
    /// </summary>
    public SdkFiltersModal(SdkFiltersViewModel vm)
    {
        ViewModel = vm;
        BindingContext = ViewModel;
        InitializeComponent();
        vm.InitialSetup();
    }
    
    /// <summary>
    /// Receives a snapshot of the filter options when the user applies; cancelling closes the sheet
    /// without raising it.
    /// </summary>
    public event EventHandler<List<FilterOptionModel>> OnApplyChanges;
    
    private async void CloseSdkFiltersModal()
    {
        await MopupService.Instance.PopAsync();
    }
    
    private void CancelTapped(object sender, System.EventArgs e)
    {
        CloseSdkFiltersModal();
    }

    private async void SdkOptionTapped(object sender, System.EventArgs e)
    {
        var stackLayout = (StackLayout)sender;
        
        // Workaround for MAUI issue with changing background color of tapped StackLayout
        // https://github.com/dotnet/maui/issues/3608
        // Changing the color here is still delayed but better visually than when the color does not log the tap
        stackLayout.BackgroundColor = Colors.LightGray;
        // The 300 ms highlight gives visible tap feedback before the normal background colour
        // comes back.
        await Task.Delay(300);
        stackLayout.BackgroundColor = Color.FromArgb(ViewModel.BackgroundColor);
    }

    private void ApplyFiltersTapped(object sender, System.EventArgs e)
    {
        // ToList copies the options so later edits in the sheet do not change the list that was
        // handed over.
        OnApplyChanges?.Invoke(this, ViewModel.FilterOptions.ToList());
        CloseSdkFiltersModal();
    }
}
