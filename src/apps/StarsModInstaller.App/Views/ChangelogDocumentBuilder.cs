/*
 * Turns a small markdown subset into a WPF FlowDocument for showing changelogs. Lines are read one
 * by one: "- " lines join a bulleted list, "# " lines become headings, others become plain
 * paragraphs, and blank lines only end the current list. CreateParagraph splits each line's text
 * into plain runs, bold runs for **text** and Consolas runs for `code`.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace StarsModInstaller.App.Views;

internal static class ChangelogDocumentBuilder
{
    /// <summary>
    /// The lazy bold group makes "**a** and **b**" two bold spans; a code span needs at least one
    /// non-backtick character.
    /// </summary>
    private static readonly Regex InlineFormatting = new(
        @"\*\*(?<bold>.+?)\*\*|`(?<code>[^`]+)`");

    public static FlowDocument Create(string markdown)
    {
        FlowDocument document = new()
        {
            FontFamily = new FontFamily("Segoe UI"),
            FontSize = 13,
            PagePadding = new Thickness(0),
        };
        // Holds the list that consecutive bullet lines append to; any blank or non-bullet line
        // resets it, so the next bullet starts a new list.
        List? currentList = null;
        using StringReader reader = new(markdown);
        while (reader.ReadLine() is { } line)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                currentList = null;
                continue;
            }
            if (line.StartsWith("- ", StringComparison.Ordinal))
            {
                if (currentList is null)
                {
                    currentList = new List { MarkerStyle = TextMarkerStyle.Disc, Margin = new Thickness(0, 0, 0, 12), Padding = new Thickness(18, 0, 0, 0) };
                    document.Blocks.Add(currentList);
                }
                currentList.ListItems.Add(new ListItem(CreateParagraph(line[2..])));
                continue;
            }
            currentList = null;
            bool heading = line.StartsWith("# ", StringComparison.Ordinal);
            Paragraph paragraph = CreateParagraph(heading ? line[2..] : line);
            if (heading)
            {
                paragraph.FontSize = 16;
                paragraph.FontWeight = FontWeights.SemiBold;
                // The first block gets no top margin so the document does not open with a gap;
                // later headings get 8.
                paragraph.Margin = new Thickness(0, document.Blocks.Count == 0 ? 0 : 8, 0, 6);
            }
            document.Blocks.Add(paragraph);
        }
        return document;
    }

    private static Paragraph CreateParagraph(string text)
    {
        Paragraph paragraph = new() { Margin = new Thickness(0, 0, 0, 4) };
        int index = 0;
        // index marks the end of the previous match, and the text between matches becomes a plain
        // run: "a **b** c" gives "a ", bold "b", then " c".
        foreach (Match match in InlineFormatting.Matches(text))
        {
            if (match.Index > index)
            {
                paragraph.Inlines.Add(new Run(text[index..match.Index]));
            }
            if (match.Groups["bold"].Success)
            {
                paragraph.Inlines.Add(new Bold(new Run(match.Groups["bold"].Value)));
            }
            else
            {
                paragraph.Inlines.Add(new Run(match.Groups["code"].Value)
                {
                    FontFamily = new FontFamily("Consolas"),
                });
            }
            index = match.Index + match.Length;
        }
        // Any text after the last match, or the whole line when nothing matched, is added as plain
        // text.
        if (index < text.Length)
        {
            paragraph.Inlines.Add(new Run(text[index..]));
        }
        return paragraph;
    }
}
