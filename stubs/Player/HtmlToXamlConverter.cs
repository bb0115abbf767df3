// Stand-in for the HTML / XAML converter sample (namespace Player.ServiceClasses.XAML2HTML) that no
// registry serves. Only the HTML content path calls it, and the Player's tests are RTF
// (DataTest.testType On), so it hands back no conversion: RichTextUtilities.ExtractXamlFromHtml
// then yields "" and the box stays empty.
namespace Player.ServiceClasses.XAML2HTML
{
    public static class HtmlToXamlConverter
    {
        public static string ConvertXamlToHtml(string xaml, bool asFlowDocument)
        {
            return "";
        }
    }
}
