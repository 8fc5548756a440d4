/*
 * Shows the legal-text details popup, bound to the PCDetailsLegalViewModel given at construction;
 * its back control pops only the topmost popup with animation and leaves the pages beneath open.
 */
using Mopups.Pages;
using Mopups.Services;
using LORRELIX.SolviTroSDK.MainUI.ViewModels;
using System;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Xaml;

namespace LORRELIX.SolviTroSDK.MainUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class PCDetailsLegalPage : PopupPage
    {
        public readonly PCDetailsLegalViewModel ViewModel;
        public PCDetailsLegalPage(PCDetailsLegalViewModel vm)
        {
            ViewModel = vm;
            BindingContext = ViewModel;
            InitializeComponent();
        }

        //Close PCDetailsLegalPage
        private async void ClosePCDetailsLegalTextPage()
        {
            // PopAsync removes only the topmost Mopups page, so this page must be on top when back
            // is tapped.
            await MopupService.Instance.PopAsync(true);
        }

        //On back button tapped
        private void BackTapped(object sender, EventArgs e)
        {
            ClosePCDetailsLegalTextPage();
        }
    }
}
