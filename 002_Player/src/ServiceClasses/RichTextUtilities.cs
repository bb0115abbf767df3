/*
 * Helpers for a WPF player that convert rich text between data formats, read and fill RichTextBox
 * controls, turn inline image markers into pictures, label answers with characters, shuffle lists
 * and fade elements in and out. ConvertFormat reuses one static FlowDocument as scratch space.
 * SetRichText, GetRichText and ToFlowDocument work on a given or throwaway RichTextBox.
 * InsertImages relies on FindTextRange to locate its markers. Conversion and load failures are
 * swallowed, so callers get empty or partial output rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Player.ServiceClasses.XAML2HTML;
using System.Text.RegularExpressions;
using RenneVan;

namespace Player.ServiceClasses
{
    /// <summary>
    /// Its Shuffle reorders the list in place, unlike ShuffleItems below, which builds a new
    /// collection.
    /// </summary>
    public static class ListExtensions
    {
        // shuffle list elements.
        public static void Shuffle<T>(this IList<T> list)
        {
            Random rng = new Random();
            int n = list.Count;
            // Fisher–Yates: walking n down from the end, each slot swaps with a random slot at or
            // below it. For three items, slot 2 swaps with one of 0..2, then slot 1 with one of
            // 0..1. Lists with zero or one item are left as they are.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }

    public class RichTextUtilities
    {

        /// <summary>
        /// Casts the running Application to App; the cast throws if the host application is of
        /// another type.
        /// </summary>
        public static App CurrentApp { get { return (App)Application.Current; } }
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        static string _L(string _l) { return _l; }

        // position where degree at radius
        public static Point PolarToPoint(double d, double radius)
        {
            double x, y;
            // Degrees are shifted by -90 so that 0 points straight up on WPF's downward y axis and
            // angles grow clockwise. Example: d = 0 with radius 10 gives (0, -10), and d = 90
            // gives (10, 0). The point is relative to the centre.
            double angle = Math.PI / 180 * (d - 90);
            x = radius * Math.Cos(angle);
            y = radius * Math.Sin(angle);
            return new Point(x, y);
        }
        
        // convert RichTextBox [from] format to [to] format
        // RichTextBox.rtb.RichText ----> XAML ------------------> [to]
        public static string ConvertFormat(string from, string to, string xaml)
        {
            // Only "" returns here; a null string makes GetBytes throw inside the try, and the
            // result is "" as well.
            if ("" == xaml) return "";
            MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                // oRich_Target is shared by every call, so it must be cleared first or the
                // previous conversion's blocks would be saved too.
                oRich_Target.Blocks.Clear();
                TextRange tr = new TextRange(oRich_Target.ContentStart, oRich_Target.ContentEnd);
                MemoryStream ms1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xaml));
                // The string is read back as UTF-8 bytes in the source format, then the whole
                // document is written out in the target format.
                tr.Load(ms1, from);
                tr.Save(ms, to);
            }
            catch (Exception) { }

            // Load and save errors are swallowed, so ms holds whatever was written before the
            // error, often nothing, and the result may be "".
            return System.Text.Encoding.UTF8.GetString(ms.ToArray()).Trim();
        }

        // To display [to] format content at RichTextBox
        public static void SetRichText(RichTextBox oRich, string content, string dataFormat = null)
        {
            // The clear comes before the empty check, so "" empties the box; a failed load also
            // leaves it empty because errors are swallowed.
            oRich.Document.Blocks.Clear();
            if ("" == content) return;
            try
            {
                // The data format defaults to RTF.
                dataFormat = dataFormat == null ? DataFormats.Rtf : dataFormat;
                MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(content));
                // Loading through the Selection inserts at the selection, which after the clear
                // spans the whole empty document.
                oRich.Selection.Load(ms, dataFormat);
            }
            catch (Exception) { }
        }

        // current aplication Path
        public static string ApplicationDirectory
        {
            get
            {
                System.Reflection.Assembly oAssemb = System.Reflection.Assembly.GetEntryAssembly();
                // CodeBase is a file URI; UriBuilder.Path yields its escaped path, and
                // UnescapeDataString turns sequences such as %20 back into spaces before the
                // folder is taken.
                string sPath = oAssemb.CodeBase;
                System.UriBuilder oURI = new System.UriBuilder(sPath);
                string sAssemblyPath = System.Uri.UnescapeDataString(oURI.Path);

                return System.IO.Path.GetDirectoryName(sAssemblyPath);
            }
        }

        // get displayed contents at richtextbox
        // RichTextBox rtb -------> [to]
        public static string GetRichText(RichTextBox oRich, string dataFormat = null)
        {
            dataFormat = dataFormat == null ? DataFormats.Rtf : dataFormat;
            TextRange tr = new TextRange(oRich.Document.ContentStart, oRich.Document.ContentEnd);

            // Plain text is read straight from the range; every other format is serialized into a
            // stream and decoded as UTF-8.
            if (DataFormats.Text == dataFormat)
            {
                return tr.Text;
            }
            else
            {
                MemoryStream ms = new System.IO.MemoryStream();
                tr.Save(ms, dataFormat);
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        // richtextbox's content to flow document
        public static DataClasses.DataFlowDocument ToFlowDocument(string xaml, string dataFormat = null)
        {
            // Unlike SetRichText, the default format here is Xaml.
            dataFormat = dataFormat == null ? DataFormats.Xaml : dataFormat;
            // A throwaway RichTextBox is used only to parse the string; its Document is passed to
            // DataFlowDocument.set and the box itself is dropped.
            RichTextBox oRich = new RichTextBox();
            SetRichText(oRich, xaml, dataFormat);
            DataClasses.DataFlowDocument ret = new DataClasses.DataFlowDocument();
            ret.set(oRich.Document);
            return ret;
        }
        
        // Convert XAML document to html format.
        public static string ExtractXamlFromHtml(string xaml)
        {
            // Only null returns early. The string is passed to
            // HtmlToXamlConverter.ConvertXamlToHtml with its second flag set, and the rest of the
            // method trims that result.
            if (null == xaml) return "";
            string ret = HtmlToXamlConverter.ConvertXamlToHtml(xaml, true);
            // If the opening marker is absent, the method returns "" and the converted text is
            // discarded.
            if (0 <= ret.IndexOf(StringDecoder.__ds("XmprOZzIwm4x8trNUHLJoA==")))
            {
                // Keeps text from the first opening marker up to and including the first closing
                // marker after it, dropping whatever surrounds that element.
                ret = ret.Substring(ret.IndexOf(StringDecoder.__ds("XmprOZzIwm4x8trNUHLJoA==")));
                ret = ret.Substring(0, ret.IndexOf(StringDecoder.__ds("USzLFIoiF/OG/TzG/0nF5w==")) + StringDecoder.__ds("USzLFIoiF/OG/TzG/0nF5w==").Length);
                // Zero Margin and Padding attributes are removed as literal text, so spacing and
                // quoting must match exactly for them to be stripped.
                ret = ret.Replace("Margin=\"0\"", "");
                ret = ret.Replace("Padding=\"0\"", "");
                // The opening marker is then replaced by a longer tag string assembled from
                // decoded pieces and quote characters.
                return ret.Replace(
                    StringDecoder.__ds("XmprOZzIwm4x8trNUHLJoA=="),
                    StringDecoder.__ds("XmprOZzIwm621p+sJritiA==") + "\"" + StringDecoder.__ds("pJ+yqagFHPTJjoad7VM3B4RdKdbskh3Sz70+mhOD05z5rnCWZX2USaBMN/U1PuYQa1vMJTApltRHDdHk8ihN8A==") + "\"" + StringDecoder.__ds("10sq+dB9DQz3eLeeayRUJQ==") + "\"" + StringDecoder.__ds("W1iuMycAL4Ex8trNUHLJoA==") + "\" ");
            }
            else return "";
        }
        
        // strip html(xml) tags.
        public static string StripHtmlTags(string html)
        {
            if (!string.IsNullOrEmpty(html))
            {
                // Tags and &nbsp; are removed outright, not replaced by spaces, so "a&nbsp;b"
                // becomes "ab".
                string tagRemoved = Regex.Replace(html, "<[^>]+>|&nbsp;", "").Trim();
                // Runs of two or more whitespace characters, newlines included, collapse to one
                // space; single spaces stay. Example: "<p>a\n\n b</p>" becomes "a\n\n b" and then
                // "a b". Null or empty input returns "".
                string tagRemovedAllBlack = Regex.Replace(tagRemoved, "\\s{2,}", " ");
                return tagRemovedAllBlack;
            }
            return "";
        }
        
        // shuffle collection's elements.
        public static void ShuffleItems()
        {
            // Inside-out shuffle: item i is inserted at a random index 0..i of the new list,
            // pushing later entries right. With A, B, C, A lands at 0, B at 0 or 1, and C at 0, 1
            // or 2.
            ObservableCollection<DataClasses.DataQuestion> ret = new ObservableCollection<DataClasses.DataQuestion>();
            Random r = new Random();
            for (int i = 0; i < CurrentApp.ViewModel.dataQuestionList.Count; i++)
            {
                ret.Insert(r.Next(0, i + 1), CurrentApp.ViewModel.dataQuestionList[i]);
            }
            // The view model receives a new collection instance rather than a reordered old one,
            // so anything holding the previous reference keeps the old order.
            CurrentApp.ViewModel.dataQuestionList = ret;
        }

        // alpha char for anser
        public static string GetWrappedItem(int id)
        {
            // Negative ids map to the last character of alphaName. Ids at or above Length - 1 wrap
            // by modulo: with a table of length L, id L + 2 gives the character at 2, and id L - 1
            // is unchanged by the modulo.
            if (0 > id)
            {
                id = alphaName.Length - 1;
            }
            else
            {
                if (id >= alphaName.Length - 1)
                {
                    id = id % alphaName.Length;
                }
            }
            return alphaName[id].ToString();
        }

        // alpha char in any string.
        public static int IndexOfItem(string s)
        {
            // Substring search that returns where s starts in alphaName, or -1 if it does not
            // occur; an empty s returns 0.
            return alphaName.IndexOf(s);
        }

        // Human Readable Form
        public static string JoinWithAnd(string s)
        {
            string ret = s;
            // Treats each character of s as one item. "AB" gives "A and B" and "ABC" gives "A, B
            // and C". Strings of zero or one character return unchanged, and null throws on
            // Length.
            switch (s.Length)
            {
                case 2:
                    ret = s[0].ToString() + " and " + s[1].ToString();
                    break;
                default:
                    // 3 and more
                    if (2 < s.Length)
                    {
                        ret = "";
                        for (int i = 0; i < (s.Length - 1); i++) ret += s[i].ToString() + ", ";
                        // The loop leaves a trailing ", " after the second-to-last item; cutting
                        // two characters removes it before " and " and the last character are
                        // appended.
                        ret = ret.Substring(0, ret.Length - 2) + " and " + s[s.Length - 1].ToString();
                    }
                    break;
            }
            return ret;
        }

        // find TextPointer where alias in.
        public static TextRange FindTextRange(TextPointer position, string alias)
        {
            // Walks context positions forward to the end of the document, not just to the end of
            // the start element, so a match can lie in a later run or block.
            for (; position != null; position = position.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    string textRun = position.GetTextInRun(LogicalDirection.Forward);
                    // Matching is done per text run, so a marker split across two runs, for
                    // example by a formatting change inside it, is never found.
                    int indexInRun = textRun.IndexOf(alias);
                    if (indexInRun >= 0)
                    {
                        TextPointer start = position.GetPositionAtOffset(indexInRun);
                        TextPointer end = start.GetPositionAtOffset(alias.Length);                        
                        return new TextRange(start, end);
                    }
                }
            }

            // Null means no match anywhere after the start position.
            return null;
        }

        /// <summary>
        /// Loadup image from images list of assets.
        /// </summary>
        /// <param name="maxWidth"> -1 : full scale size</param>
        public static void InsertImages(RichTextBox oRich, DataClasses.DataTest dataTest, double maxWidth = -1)
        {
            // Blocks and inlines are visited last to first so that replacing a marker with an
            // InlineUIContainer does not shift the indexes still to be visited. Only top-level
            // Paragraph blocks are searched; paragraphs nested in lists, tables or sections are
            // skipped.
            for (int i = oRich.Document.Blocks.Count - 1; i >= 0; i--)
            {
                Block block = oRich.Document.Blocks.ElementAt(i);
                Paragraph para = block as Paragraph;
                if (para != null)
                {
                    TextRange range = new TextRange(para.ContentStart, para.ContentEnd);
                    // Markers have the form "[@_img_name_@]". A paragraph is scanned inline by
                    // inline only when its whole text contains one.
                    if (range.Text.Contains("[@_img_"))
                    {
                        for (int j = para.Inlines.Count - 1; j >= 0; j--)
                        {
                            Inline inline = para.Inlines.ElementAt(j);
                            range = new TextRange(inline.ContentStart, inline.ContentEnd);
                            // After each replacement the range covers the whole paragraph, so the
                            // loop repeats while any marker remains there and the inline at j is
                            // not an image container.
                            while (range.Text.Contains("[@_img_") && (inline as InlineUIContainer) == null)
                            {
                                Run run = inline as Run;
                                if (run != null)
                                {
                                    TextRange frontRange = FindTextRange(run.ElementStart, "[@_img_");
                                    // Both searches start at the run's start and run
                                    // independently, each taking the first occurrence from there
                                    // onward.
                                    TextRange endRange = FindTextRange(run.ElementStart, "_@]");
                                    if (null == frontRange || null == endRange)
                                    {
                                        break;
                                    }
                                    range = new TextRange(frontRange.Start, endRange.End);
                                    // The name keeps its "img_" prefix: "[@_img_cat_@]" yields
                                    // "img_cat", which is looked up among the test's content
                                    // images.
                                    string imgName = range.Text.Replace("[@_", "").Replace("_@]", "");
                                    DataClasses.ContentImage dataImg
                                        = dataTest.dataImageInContentByImageName(imgName);
                                    if (dataImg != null)
                                    {
                                        // The marker text is cleared before insertion, which
                                        // leaves frontRange.Start where the marker was.
                                        range.Text = "";
                                        Image img = new Image();
                                        img.Source = dataImg.GetImage();
                                        img.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        img.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                        // A maxWidth of -1, or any maxWidth larger than the
                                        // bitmap's width, keeps the natural size. Otherwise the
                                        // width is capped and the height scaled by the same ratio:
                                        // an 800 by 600 bitmap with maxWidth 400 gives ratio 0.75,
                                        // so 400 by 300.
                                        if (-1 == maxWidth || maxWidth > (img.Source as System.Windows.Media.Imaging.BitmapImage).Width)
                                        {
                                            img.Width = (img.Source as System.Windows.Media.Imaging.BitmapImage).Width;
                                            img.Height = (img.Source as System.Windows.Media.Imaging.BitmapImage).Height;
                                        }
                                        else
                                        {
                                            double ratio = (img.Source as System.Windows.Media.Imaging.BitmapImage).Height / (img.Source as System.Windows.Media.Imaging.BitmapImage).Width;                            
                                            img.Width = maxWidth;
                                            img.Height = maxWidth * ratio;
                                        }
                                        // The constructor with a TextPointer inserts the container
                                        // into the document itself.
                                        new InlineUIContainer(img, frontRange.Start);
                                    }
                                    else
                                    {
                                        // An unknown name stays as text; the next search would
                                        // find the same marker again.
                                        break;
                                    }

                                    try
                                    {
                                        // The insertion changed the inline list, so the inline at
                                        // j and the paragraph range are read again; an index error
                                        // here is ignored and the old values stay.
                                        inline = para.Inlines.ElementAt(j);
                                        range = new TextRange(para.ContentStart, para.ContentEnd);
                                    }
                                    catch (Exception) { }
                                }

                                else if (inline as Span != null)
                                {
                                    Span span = inline as Span;
                                    int cnt = span.Inlines.Count;
                                    bool placed = false;
                                    // Each child of the span is searched separately, last first.
                                    // Children without both an opening and a closing marker after
                                    // their start are skipped.
                                    for (int k = cnt - 1; k >= 0; k--)
                                    {
                                        Inline inSpan = span.Inlines.ElementAt(k);
                                        TextRange frontRange = FindTextRange(inSpan.ElementStart, "[@_img_");
                                        TextRange endRange = FindTextRange(inSpan.ElementStart, "_@]");

                                        if (null == frontRange || null == endRange)
                                        {
                                            continue;
                                        }
                                        range = new TextRange(frontRange.Start, endRange.End);
                                        string imgName = range.Text.Replace("[@_", "").Replace("_@]", "");
                                        DataClasses.ContentImage dataImg
                                            = dataTest.dataImageInContentByImageName(imgName);
                                        if (dataImg != null)
                                        {
                                            placed = true;
                                            range.Text = "";
                                            Image img = new Image();
                                            img.Source = dataImg.GetImage();
                                            img.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            img.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                                            if (-1 == maxWidth || maxWidth > (img.Source as System.Windows.Media.Imaging.BitmapImage).Width)
                                            {
                                                img.Width = (img.Source as System.Windows.Media.Imaging.BitmapImage).Width;
                                                img.Height = (img.Source as System.Windows.Media.Imaging.BitmapImage).Height;
                                            }
                                            else
                                            {
                                                double ratio = (img.Source as System.Windows.Media.Imaging.BitmapImage).Height / (img.Source as System.Windows.Media.Imaging.BitmapImage).Width;
                                                img.Width = maxWidth;
                                                img.Height = maxWidth * ratio;
                                            }
                                            new InlineUIContainer(img, frontRange.Start);
                                        }

                                        try
                                        {
                                            inSpan = span.Inlines.ElementAt(k);
                                            range = new TextRange(para.ContentStart, para.ContentEnd);
                                        }
                                        catch (Exception) { }
                                    }
                                    // A pass that places no image would repeat unchanged, so the
                                    // markers left (unknown names, or in an earlier inline) stay.
                                    if (!placed) break;
                                }
                                else if (inline as InlineUIContainer != null)
                                {
                                    InlineUIContainer container = inline as InlineUIContainer;
                                    int cnt = 1;
                                    for (int k = cnt - 1; k >= 0; k--)
                                    {
                                        UIElement uiElement = container.Child;
                                        //image is already exist
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // fade away element
        public static void FadeOut(UIElement element)
        {
            // Duration is CurrentApp.fadeAnimationTime, in seconds. FillBehavior.Stop returns
            // opacity to its local value at the end.
            DoubleAnimation da = new DoubleAnimation()
            {
                To = 0,
                Duration = TimeSpan.FromSeconds(CurrentApp.fadeAnimationTime),
                FillBehavior = FillBehavior.Stop
            };

            // When the fade ends, the element is hidden and its opacity reset to 1, so a later
            // plain Visible shows it fully without another fade.
            da.Completed += (s, a) => {
                element.Visibility = Visibility.Hidden;
                element.Opacity = 1;
            };
            element.BeginAnimation(UIElement.OpacityProperty, da);
        }

        // appear element
        public static void FadeIn(UIElement element)
        {
            // Setting opacity to 0 and making the element visible first makes the fade start from
            // fully transparent, even if the element was hidden or partly faded.
            element.Opacity = 0;
            element.Visibility = Visibility.Visible;
            DoubleAnimation da = new DoubleAnimation()
            {
                To = 1,
                Duration = TimeSpan.FromSeconds(CurrentApp.fadeAnimationTime),
                FillBehavior = FillBehavior.Stop
            };

            // FillBehavior.Stop drops the animated value, so Visible and opacity 1 are set again
            // as local values when the animation completes.
            da.Completed += (s, a) => {
                element.Visibility = Visibility.Visible;
                element.Opacity = 1;
            };
            element.BeginAnimation(UIElement.OpacityProperty, da);
        }

        /// <summary>
        /// Decoded once when the type initializes; GetWrappedItem reads characters from it by index
        /// and IndexOfItem searches it.
        /// </summary>
        static string alphaName = StringDecoder.__ds("634NONJehHPyHh3ZNeY/Z/nA3a/3y3639K5k/RIVYmc=");
        /// <summary>
        /// Scratch document reused by every ConvertFormat call and cleared at the start of each.
        /// </summary>
        static FlowDocument oRich_Target = new FlowDocument();
    }
}
