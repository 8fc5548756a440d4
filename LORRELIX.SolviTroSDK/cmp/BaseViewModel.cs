using CommunityToolkit.Mvvm.ComponentModel;

namespace cmp
{
    /// <summary>Property-change notification for the app-facing view model.</summary>
    public class BaseViewModel : ObservableObject
    {
    }
}
