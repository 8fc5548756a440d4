using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRELIX.SolviTroSDK.MainUI.ViewModels
{
    /// <summary>Property-change notification for the models and view models.</summary>
    public class ViewModelBase : ObservableObject
    {
    }
}
