/*
 * Turns a description string with simple <b> and <a href> markup into a MAUI FormattedString of
 * label spans. A moving start index walks the text. Each pass finds the next complete bold or link
 * pair, adds the plain text before it as a span, then adds a styled span, and trailing text is
 * added at the end. All link spans share one static tap command that opens the address in the
 * browser. Tags are located by plain index searches rather than parsed, so markup nested inside a
 * pair is not styled separately.
 */
namespace LORRELIX.SolviTroSDK.Helpers
{
    using Microsoft.Maui.ApplicationModel;
    using System;
    using System.Text.RegularExpressions;

    public class FormatHtmlString
    {
        private static readonly System.Windows.Input.ICommand LinkTapGesture =new Microsoft.Maui.Controls.Command<string>(async (url) =>
        {

            if (!string.IsNullOrEmpty(url) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                url = $"https://{url}";
            }
            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);


        });
        public static Microsoft.Maui.Controls.FormattedString CreateFormattedStringFromHtmlString(string descriptionText, string fontSize, string textColor, string linkTextColor)
        {
            // A null description yields an empty FormattedString instead of throwing.
            if (descriptionText == null)
            {
                return new Microsoft.Maui.Controls.FormattedString();
            }

            var label = new Microsoft.Maui.Controls.FormattedString();

            int startIndex = 0;
            int boldStartIndex = descriptionText.IndexOf("<b>", StringComparison.OrdinalIgnoreCase);
            // When there is no "<b>", Math.Max keeps the search start at zero, because passing -1
            // to IndexOf would throw. The closing tag is searched only from the opening tag
            // onward.
            int boldEndIndex = descriptionText.IndexOf("</b>", Math.Max(boldStartIndex, startIndex), StringComparison.OrdinalIgnoreCase);
            int linkStartIndex = descriptionText.IndexOf("<a", StringComparison.OrdinalIgnoreCase);
            int linkEndIndex = descriptionText.IndexOf("</a>", Math.Max(linkStartIndex, startIndex), StringComparison.OrdinalIgnoreCase);


            // Without a complete bold pair or a complete link pair, the whole text becomes one
            // unstyled span.
            if ((linkStartIndex == -1 || linkEndIndex == -1) && (boldStartIndex == -1 || boldEndIndex == -1))
            {
                label.Spans.Add(new Microsoft.Maui.Controls.Span { Text = descriptionText });
                return label;
            }
            else
            {


                while (((boldStartIndex != -1 && boldEndIndex != -1)) || (linkStartIndex != -1 && linkEndIndex != -1))
                {

                    int currentStartIndex;
                    int currentEndIndex;
                    bool isBold;

                    // Each pass handles the complete pair that starts first. A bold pair is taken
                    // when it starts before the link or the link has no closing tag.
                    if (boldStartIndex != -1 && boldEndIndex != -1 && (linkStartIndex == -1 || linkEndIndex == -1 || boldStartIndex < linkStartIndex))
                    {
                        currentStartIndex = boldStartIndex;
                        currentEndIndex = boldEndIndex;
                        isBold = true;
                    }
                    else
                    {
                        currentStartIndex = linkStartIndex;
                        currentEndIndex = linkEndIndex;
                        isBold = false;
                    }

                    // Plain text between the end of the last handled pair and this opening tag
                    // becomes an unstyled span, for example "Hi " in "Hi <b>you</b>". Nothing is
                    // added when the tag sits exactly at startIndex.
                    if (currentStartIndex > startIndex)
                    {
                        label.Spans.Add(new Microsoft.Maui.Controls.Span { Text = descriptionText.Substring(startIndex, currentStartIndex - startIndex) });
                    }

                    if (isBold)
                    {


                        // Skips the three characters of "<b>". For "Hi <b>you</b>" the pair runs
                        // from 3 to 9, so this is Substring(6, 3), which gives "you".
                        string boldText = descriptionText.Substring(currentStartIndex + 3, currentEndIndex - (currentStartIndex + 3));

                        // fontSize must be an invariant-culture number such as "14.5", and
                        // textColor a hex string that Color.FromArgb accepts. The bold span uses
                        // textColor, not linkTextColor.
                        label.Spans.Add(new Microsoft.Maui.Controls.Span { FontAttributes = Microsoft.Maui.Controls.FontAttributes.Bold, Text = boldText, FontSize = Convert.ToDouble(fontSize, System.Globalization.CultureInfo.InvariantCulture), TextColor = Microsoft.Maui.Graphics.Color.FromArgb(textColor) });

                    }
                    else
                    {

                        // Link text runs from the first '>' after "<a" to the next '<'. For <a
                        // href="x.com">site</a> it is "site".
                        int linkStartTagEnd = descriptionText.IndexOf(">", currentStartIndex);
                        int linkEndTagStart = descriptionText.IndexOf("<", linkStartTagEnd);

                        if (linkStartTagEnd != -1 && linkEndTagStart != -1)
                        {

                            string linkText = descriptionText.Substring(linkStartTagEnd + 1, linkEndTagStart - (linkStartTagEnd + 1));
                            string linkTag = descriptionText.Substring(currentStartIndex, linkEndTagStart - currentStartIndex + 1);
                            // Only a double-quoted href is recognised. If there is none, neither
                            // the link nor its text is added, but the pair is still consumed.
                            var match = Regex.Match(linkTag, @"href\s*=\s*""([^""]*)""");
                            if (match.Success)
                            {
                                string link = match.Groups[1].Value;

                                // Link text gets one space of padding on each side and is
                                // underlined in linkTextColor.
                                Microsoft.Maui.Controls.Span urlspan = new Microsoft.Maui.Controls.Span { Text = " " + linkText + " ", TextColor = Microsoft.Maui.Graphics.Color.FromArgb(linkTextColor), FontSize = Convert.ToDouble(fontSize, System.Globalization.CultureInfo.InvariantCulture), TextDecorations = Microsoft.Maui.TextDecorations.Underline };

                                    urlspan.GestureRecognizers.Add(new Microsoft.Maui.Controls.TapGestureRecognizer { Command = LinkTapGesture, CommandParameter = link });
                               
                                label.Spans.Add(urlspan);
                            }
                        }
                    }

                    // "</b>" and "</a>" are both four characters long, so this moves just past the
                    // closing tag of the pair just handled.
                    startIndex = currentEndIndex + 4;

                    // All four positions are searched again from the new start, so nothing before
                    // startIndex is ever revisited.
                    boldStartIndex = descriptionText.IndexOf("<b>", startIndex, StringComparison.OrdinalIgnoreCase);
                    boldEndIndex = descriptionText.IndexOf("</b>", Math.Max(boldStartIndex, startIndex), StringComparison.OrdinalIgnoreCase);
                    linkStartIndex = descriptionText.IndexOf("<a", startIndex, StringComparison.OrdinalIgnoreCase);
                    linkEndIndex = descriptionText.IndexOf("</a>", Math.Max(linkStartIndex, startIndex), StringComparison.OrdinalIgnoreCase);
                }

                // Text after the last pair, such as the "." in "...</a>.", becomes a final
                // unstyled span.
                if (startIndex < descriptionText.Length)
                {
                    label.Spans.Add(new Microsoft.Maui.Controls.Span { Text = descriptionText.Substring(startIndex) });
                }
            }

            return label;


        }



    }
}
