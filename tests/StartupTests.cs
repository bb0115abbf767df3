using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start of the programs that open their main window through App.xaml's StartupUri.
    /// </summary>
    public class StartupTests
    {
        [Theory]
        [InlineData("003_RSSReader", "RSSReader")]
        [InlineData("002_Player", "Player")]
        public void StartupUriNamesACompiledPage(string folder, string assemblyName)
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Solution.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            string startupUri = (string)XDocument.Load(Path.Combine(root, folder, "src", "App.xaml")).Root.Attribute("StartupUri");
            string[] pages;
            using (var reader = new ResourceReader(Assembly.Load(assemblyName).GetManifestResourceStream(assemblyName + ".g.resources")))
                pages = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToArray();

            // WPF resolves a relative StartupUri against app.xaml's folder when the markup compiler made
            // an app.baml, else against the application's root.
            string baseUri = pages.Contains("src/app.baml") ? "http://application/src/" : "http://application/";
            string page = new Uri(new Uri(baseUri), startupUri).AbsolutePath.TrimStart('/').ToLowerInvariant();

            Assert.Contains(Path.ChangeExtension(page, ".baml"), pages);
        }
    }
}
