// Stand-in for the Mopups package: a popup stack over the app's pages. A pushed page is placed over
// the page of the app's window (its parent until it is popped), and push and pop raise the pages'
// appearing and disappearing as the real popups do; the animations are only kept.
using Microsoft.Maui.Hosting;
using Mopups.Animations.Base;
using Mopups.Enums;
using Mopups.Pages;

namespace Mopups.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Mopups.Animations.Base
{
    public abstract class BaseAnimation { }
}

namespace Mopups.Animations
{
    public class MoveAnimation(MoveAnimationOptions positionIn, MoveAnimationOptions positionOut) : BaseAnimation
    {
        public MoveAnimationOptions PositionIn { get; } = positionIn;
        public MoveAnimationOptions PositionOut { get; } = positionOut;
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public BaseAnimation? Animation { get; set; }
    }
}

namespace Mopups.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }

    public static class MopupService
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        sealed class PopupNavigation : IPopupNavigation
        {
            readonly List<PopupPage> _stack = new();

            public IReadOnlyList<PopupPage> PopupStack { get { lock (_stack) return _stack.ToList(); } }

            /// <summary>
            /// In this stub the animate flag and the page's Animation do nothing; in Mopups, a push
            /// with animate true plays the page's animation.
            /// </summary>
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (_stack) _stack.Add(page);
                page.Parent ??= Application.Current?.Windows.FirstOrDefault()?.Page;
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage? page;
                lock (_stack)
                {
                    if (_stack.Count == 0) throw new InvalidOperationException("No popup to pop");
                    page = _stack[^1];
                    _stack.RemoveAt(_stack.Count - 1);
                }
                page.SendDisappearing();
                page.Parent = null;
                return Task.CompletedTask;
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (PopupStack.Count > 0) await PopAsync(animate);
            }
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// In this stub UseMopups registers nothing and returns the builder unchanged, unlike
        /// Mopups, which sets up its platform handlers there.
        /// </summary>
        public static MauiAppBuilder UseMopups(this MauiAppBuilder builder) => builder;
    }
}
