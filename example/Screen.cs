/*
 * Renders what is on screen as text and drives taps, toggles and typing by matching the text that
 * elements render. Render walks the root page and then each popup on the stack from bottom to top,
 * and Lines recurses through visual children. Show decides which controls count as leaves with
 * their own text. Find compares against that same Show output, so the text printed for a control
 * is also the text a command must give. Find looks only at the top page, in depth-first order, and
 * takes the first match; Touch then turns that element into a click or a gesture tap.
 */
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Mopups.Services;

namespace Example;

/// <summary>The screen as a user sees it, as text, and taps on it by the text shown.</summary>
public static class Screen
{
    /// <summary>The page under the popups (the app's window page).</summary>
    public static Page? Root { get; set; }

    /// <summary>What receives a touch: the top popup, else the window's page.</summary>
    public static Page? Top => MopupService.Instance.PopupStack.LastOrDefault() ?? Root;

    public static string Render()
    {
        var text = new StringBuilder();
        // Root is null until the host sets it; OfType<Page> drops a null, so the popups still
        // render.
        foreach (var page in new[] { Root }.Concat(MopupService.Instance.PopupStack).OfType<Page>())
        {
            text.AppendLine($"== {page.GetType().Name}");
            foreach (var line in Lines(page)) text.AppendLine("  " + line);
        }
        return text.ToString();
    }

    static IEnumerable<string> Lines(Element element)
    {
        // Checked before the visibility test, so a hidden banner still gets a line marked
        // "(hidden)" instead of disappearing.
        if (element is DalneRio.Controls.BannerAdView.BannerAdView banner)
        {
            yield return $"<banner {banner.PlacementId}{(banner.IsVisible ? "" : " (hidden)")}>";
            yield break;
        }
        if (element is VisualElement { IsVisible: false }) yield break;
        var own = Show(element);
        // A control with its own text ends the descent, and its children are not listed.
        if (own != null) { yield return own; yield break; }
        var children = ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(Lines).ToList();
        // A horizontal row joins its children's lines with spaces, so a label "Email" next to an
        // off switch becomes "Email (off)". An empty row gives no line.
        if (element is HorizontalStackLayout or StackLayout { Orientation: StackOrientation.Horizontal })
        {
            if (children.Count > 0) yield return string.Join(" ", children);
        }
        else foreach (var line in children) yield return line;
    }

    static string? Show(Element element) => element switch
    {
        Button button => $"[{button.Text}]{(button.IsEnabled ? "" : " (disabled)")}",
        Label label => Text(label),
        Switch toggle => toggle.IsToggled ? "(on)" : "(off)",
        CheckBox box => box.IsChecked ? "[x]" : "[ ]",
        SearchBar search => $"<search {search.Placeholder}: {search.Text}>",
        Image image => SemanticProperties.GetDescription(image) ?? (image.Source as FileImageSource)?.File ?? "(image)",
        BlazorWebView web => $"<web view {web.HostPage}: {string.Join(", ", web.RootComponents.Select(c => $"{c.ComponentType?.Name} at {c.Selector}"))}>",
        ActivityIndicator spinner => spinner.IsRunning ? "(busy)" : "",
        _ => null,
    };

    static string Text(Label label) => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";

    static IEnumerable<Element> Visible(Element element)
    {
        if (element is VisualElement { IsVisible: false }) yield break;
        yield return element;
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(Visible))
            yield return child;
    }

    static Element Find(string text)
        => Visible(Top ?? throw new InvalidOperationException("Nothing on the screen"))
               .FirstOrDefault(e => Show(e) is { } shown && (e is Button b ? b.Text == text : shown == text))
           ?? throw new InvalidOperationException($"Nothing reads \"{text}\" on {Top.GetType().Name}");

    /// <summary>A tap on the button, link or row that reads the text.</summary>
    public static void Tap(string text) => Touch(Find(text));

    /// <summary>A tap on the switch in the row that reads the text.</summary>
    public static void Toggle(string text)
    {
        // The search starts at the parent and climbs until it reaches an ancestor whose visible
        // subtree holds a Switch. The first switch in that subtree is the one toggled, which may
        // not be the one nearest the text.
        var row = Find(text).Parent;
        while (row != null && !Visible(row).Any(e => e is Switch)) row = row.Parent;
        Touch(Visible(row ?? throw new InvalidOperationException($"No switch beside \"{text}\"")).First(e => e is Switch));
    }

    /// <summary>Typing into the visible search box.</summary>
    public static void Type(string text) => Visible(Top!).OfType<SearchBar>().First().Text = text;

    static void Touch(Element element)
    {
        if (element is Button button)
        {
            // A tap on a disabled button is silently ignored rather than reported as an error.
            if (!button.IsEnabled) return;
            ((IButton)button).Clicked();
            return;
        }
        for (var target = element; target != null; target = target.Parent)
        {
            // The element and then its ancestors are tried in turn, and the first one with a
            // TapGestureRecognizer receives the tap. Only that view's first recognizer fires.
            if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                SendTapped.Invoke(tap, [view, null]);
                return;
            }
        }
        throw new InvalidOperationException($"{element.GetType().Name} does not respond to a tap");
    }

    /// <summary>
    /// This is a non-public member of TapGestureRecognizer, called by reflection with the view as
    /// sender and null as the second argument.
    /// </summary>
    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;
}
