// Stand-in for the Android host types the project calls (Mono.Android): views, logcat
// (written to standard output), locations and the resource designer base.
using Android.Runtime;

namespace Android.Util
{
    public static class Log
    {
        static int Write(char level, string tag, string msg)
        {
            Console.WriteLine($"{level}/{tag}: {msg}");
            // Always 0 here, where Android gives the number of bytes written to the log.
            return 0;
        }
        public static int Debug(string tag, string msg) => Write('D', tag, msg);
        public static int Info(string tag, string msg) => Write('I', tag, msg);
        public static int Warn(string tag, string msg) => Write('W', tag, msg);
        public static int Error(string tag, string msg) => Write('E', tag, msg);
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { Context = context; }
        public Android.Content.Context? Context { get; }
        public ViewGroup.LayoutParams? LayoutParameters { get; set; }
        public ViewGroup? Parent { get; internal set; }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new();
        public ViewGroup(Android.Content.Context context) : base(context) { }

        public IReadOnlyList<View> Children => _children;

        public void AddView(View child) => AddView(child, child.LayoutParameters ?? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent));
        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            child.Parent = this;
            _children.Add(child);
        }
        public void RemoveView(View? child)
        {
            if (child != null && _children.Remove(child)) child.Parent = null;
        }
        public void RemoveAllViews()
        {
            foreach (var child in _children) child.Parent = null;
            _children.Clear();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Widget
{
    public class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(Android.Content.Context context) : base(context) { }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string? provider) { Provider = provider; }
        public string? Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        /// <summary>
        /// A bare object with no language or country, unlike Java, where Default is the device's
        /// locale.
        /// </summary>
        public static Locale Default { get; } = new();
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class Resource { }
}
