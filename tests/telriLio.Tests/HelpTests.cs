/*
 * Tests the help-documentation commands of FormMain on small help projects written to temporary
 * folders. They cover generating a translation XML from a folder, filling it from an older
 * translated project, exporting translated pages, and rebranding. HelpProject writes a TOC file
 * and up to two pages from format templates, and NewHelp is the common fixture. OpenHelp shows the
 * window and loads a project. Saved, from MainWindowTests, saves the form's document and reads it
 * back, so the tests inspect it through LocalizatorHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using telriLio.Brands;
using Xunit;
using static telriLio.Tests.MainWindowTests;

namespace telriLio.Tests
{
    /// <summary>
    /// The Help documentation menu of the main window, on help projects made here.
    /// </summary>
    public class HelpTests
    {
        /// <summary>
        /// This format template has six slots: {0} is the heading, {1} to {3} form a paragraph with
        /// bold text in the middle, and {4} and {5} are nested list items. The paragraph with its
        /// bold run is expected back as one string, e.g. "Open the &lt;b&gt; File &lt;/b&gt; menu
        /// now.".
        /// </summary>
        private const string Page = @"<?xml version=""1.0"" encoding=""utf-8""?>
<html>
  <body>
    <h1>{0}</h1>
    <p>{1} <b>{2}</b> {3}</p>
    <ul>
      <li>{4}<ul><li>{5}</li></ul></li>
    </ul>
  </body>
</html>";

        /// <summary>
        /// This template has two slots, the titles of the Welcome and Settings TOC entries, which
        /// the tests expect among the generated strings.
        /// </summary>
        private const string Toc = @"<?xml version=""1.0"" encoding=""utf-8""?>
<CatapultToc Version=""1"">
  <TocEntry Title=""{0}"" Link=""/Content/Welcome.htm"">
    <TocEntry Title=""{1}"" Link=""/Content/Settings.htm"" />
  </TocEntry>
</CatapultToc>";

        /// <summary>
        /// A help project: its TOC lists Welcome.htm and Settings.htm; settings null leaves
        /// Settings.htm out on disk.
        /// </summary>
        private static string HelpProject(string[] titles, string[] welcome, string[] settings = null)
        {
            string dir = Samples.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "Project", "TOCs"));
            Directory.CreateDirectory(Path.Combine(dir, "Content"));
            // string.Format receives the string array as its params object[] argument, so titles
            // fills {0} and {1}, and each page array must hold six elements.
            File.WriteAllText(Path.Combine(dir, "Project", "TOCs", "Primary TOC.fltoc"), string.Format(Toc, titles));
            File.WriteAllText(Path.Combine(dir, "Content", "Welcome.htm"), string.Format(Page, welcome));
            if (settings != null)
            {
                File.WriteAllText(Path.Combine(dir, "Content", "Settings.htm"), string.Format(Page, settings));
            }
            return dir;
        }

        private static string NewHelp()
        {
            return HelpProject(new[] { "Welcome", "Settings" },
                new[] { "Welcome to zaltaVik", "Open the", "File", "menu now.", "General", "Language" },
                new[] { "Settings", "Change the", "language", "here.", "Display", "Fonts" });
        }

        private static IEnumerable<string> FileNames(FormMain form, string path)
        {
            // An ordinal sort keeps the comparison independent of culture, so "Content/..." sorts
            // before "Project/...".
            return Saved(form, path).GetResourceFiles().Select(f => f.FileName).OrderBy(f => f, StringComparer.Ordinal);
        }

        private static FormMain OpenHelp(string help, out string path)
        {
            var form = new FormMain();
            form.Show();
            // The path only names a file in a new folder; nothing is written there until Saved is
            // called.
            form.GenerateHelpXml(help);
            path = Path.Combine(Samples.NewFolder(), "help.xml");
            return form;
        }

        [Fact]
        public void HelpXmlFromAFolderHoldsEveryTextOfThePagesAndTheTocTitles()
        {
            string help = NewHelp();
            using (FormMain form = OpenHelp(help, out string path))
            {
                var saved = Saved(form, path);
                Assert.Equal(Path.GetFileName(help), saved.GetAssemblies().Single().AssemblyName);
                // Ten values are expected: four per page (heading, joined paragraph and two list
                // items) plus the two TOC titles. "Settings" appears twice, once as a page heading
                // and once as a TOC title.
                Assert.Equal(new[] { "Change the <b> language </b> here.", "Display", "Fonts", "General", "Language", "Open the <b> File </b> menu now.", "Settings", "Settings", "Welcome", "Welcome to zaltaVik" },
                    saved.GetResourceStrings().Select(rs => rs.Value).OrderBy(v => v, StringComparer.Ordinal));

                // A folder given with a trailing separator names its files the same.
                form.GenerateHelpXml(help + Path.DirectorySeparatorChar);
                // Names are relative to the project folder and use forward slashes. The expected
                // names carry no leading slash even though the folder ended with a separator.
                Assert.Equal(new[] { "Content/Settings.htm", "Content/Welcome.htm", "Project/TOCs/Primary TOC.fltoc" }, FileNames(form, path));
            }
        }

        [Fact]
        public void HelpXmlWithOldTranslationsFillsThemAndListsMissingFiles()
        {
            // Template and content describe the same project in English and translated form.
            // Neither has a Settings.htm, because settings is left null.
            string referenceTemplate = HelpProject(new[] { "Welcome", "Settings" }, new[] { "Welcome to zaltaVik", "Open the", "File", "menu.", "General", "Language" });
            string referenceContent = HelpProject(new[] { "Vitejte", "Nastaveni" }, new[] { "Vitejte v zaltaVik", "Otevrete nabidku", "Soubor", ".", "Obecne", "Jazyk" });
            using (FormMain form = new FormMain())
            {
                form.Show();
                var captions = Samples.AnswerDialogs(() => form.GenerateHelpXmlWithOldTranslations(referenceTemplate, referenceContent, NewHelp()));
                // Exactly one dialog is expected, naming the missing Settings.htm of the template
                // and of the content joined by a newline. AnswerDialogs closes it so the call can
                // return.
                Assert.Equal(new[] { Path.Combine(referenceTemplate, "Content", "Settings.htm") + Environment.NewLine + Path.Combine(referenceContent, "Content", "Settings.htm") }, captions);

                // Strings of Settings.htm are left out because they have no reference page. Keying
                // by Value works because the remaining values are all distinct.
                var old = Saved(form, Path.Combine(Samples.NewFolder(), "help.xml")).GetResourceStrings()
                    .Where(rs => rs.FileName != "Content/Settings.htm").ToDictionary(rs => rs.Value, rs => rs.OldTranslation);
                Assert.Equal("Vitejte v zaltaVik", old["Welcome to zaltaVik"]);
                // The new paragraph ends with "menu now." where the template says "menu.", yet it
                // still gets the content's paragraph, with the bold run kept.
                Assert.Equal("Otevrete nabidku <b> Soubor </b> .", old["Open the <b> File </b> menu now."]);
                Assert.Equal("Obecne", old["General"]);
                Assert.Equal("Vitejte", old["Welcome"]);

                // A target folder given with a trailing separator names its files the same.
                Samples.AnswerDialogs(() => form.GenerateHelpXmlWithOldTranslations(referenceTemplate, referenceContent, NewHelp() + Path.DirectorySeparatorChar));
                Assert.Equal(new[] { "Content/Settings.htm", "Content/Welcome.htm", "Project/TOCs/Primary TOC.fltoc" }, FileNames(form, Path.Combine(Samples.NewFolder(), "help.xml")));
            }
        }

        [Fact]
        public void ExportTranslatedHelpRebuildsThePagesWithTheTranslations()
        {
            // A TOC title and an attribute that hold an ampersand are written back escaped.
            string help = NewHelp();
            string toc = Path.Combine(help, "Project", "TOCs", "Primary TOC.fltoc");
            // The TOC title becomes "Settings & Fonts" written escaped, and the export must write
            // it back escaped.
            File.WriteAllText(toc, File.ReadAllText(toc).Replace("Title=\"Settings\"", "Title=\"Settings &amp; Fonts\""));
            string welcomePage = Path.Combine(help, "Content", "Welcome.htm");
            // Replace changes both <ul> tags of the page, so every list gains an attribute holding
            // an escaped ampersand.
            File.WriteAllText(welcomePage, File.ReadAllText(welcomePage).Replace("<ul>", "<ul title=\"Q&amp;A\">"));
            using (FormMain form = OpenHelp(help, out string path))
            {
                // The tree path runs from the project folder name to the page's file node, then
                // through group nodes whose children are the strings; SelectMany flattens the
                // groups.
                TreeNode welcome = Node(form, Path.GetFileName(help)).Nodes.Cast<TreeNode>().Single(n => n.Text == "Content/Welcome.htm");
                TreeNode heading = welcome.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).Single(n => ((ResourceString)n.Tag).Value == "Welcome to zaltaVik");
                Samples.Find<TreeView>(form, "treeView").SelectedNode = heading;
                // There is no Apply click here; the export is expected to pick up the text typed
                // for the selected node.
                Samples.Find<TextBox>(form, "textTranslation").Text = "Willkommen bei zaltaVik";

                string output = Samples.NewFolder();
                form.ExportHelp(output);

                string page = File.ReadAllText(Path.Combine(output, "Content", "Welcome.htm"));
                // Untranslated strings keep their English text, and the markup around them,
                // including the escaped attribute, survives the rebuild.
                foreach (string text in new[] { "<h1>", "Willkommen bei zaltaVik", "Open the <b> File </b> menu now.", "<ul title=\"Q&amp;A\">", "General", "Language", "</html>" })
                {
                    Assert.Contains(text, page);
                }
                Assert.DoesNotContain("Welcome to zaltaVik", page);
                Assert.Contains("Title=\"Settings &amp; Fonts\"", File.ReadAllText(Path.Combine(output, "Project", "TOCs", "Primary TOC.fltoc")));
            }
        }

        [Fact]
        public void RebrandHelpAppliesTheChosenBrandAndCopiesTheBrandFolder()
        {
            string translated = NewHelp();
            string brandFolder = Samples.NewFolder();
            Directory.CreateDirectory(Path.Combine(brandFolder, "Content", "Images"));
            // The copy is compared byte for byte, so the content matters only as raw bytes.
            File.WriteAllBytes(Path.Combine(brandFolder, "Content", "Images", "logo.png"), new byte[] { 137, 80, 78, 71 });
            // This page also exists in the translated project. The assertions below expect the
            // brand folder's copy in the output.
            File.WriteAllText(Path.Combine(brandFolder, "Content", "Settings.htm"), "<html>zaltaVik</html>");
            string output = Samples.NewFolder();
            using (FormMain form = new FormMain())
            {
                // These are the brand entries of the Rebrand submenu, in menu order.
                Assert.Equal(new[] { "ZaltaVex Desktop Client", "Solvetix Mail", "TalneVel", "zaltaVik for BraleRo" },
                    Samples.MenuItem(form, "helpDocumentationToolStripMenuItem", "rebrandToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // Rebrand is called directly with a brand object, without going through the menu,
                // and the form is never shown.
                form.Rebrand(new SolvetixBrand(), translated, brandFolder, output);
            }
            // The product name in the heading is replaced by the brand's name, while Settings.htm
            // from the brand folder keeps its text unchanged.
            Assert.Contains("<h1>Welcome to Solvetix Mail</h1>", File.ReadAllText(Path.Combine(output, "Content", "Welcome.htm")));
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(output, "Content", "Images", "logo.png")));
            Assert.Equal("<html>zaltaVik</html>", File.ReadAllText(Path.Combine(output, "Content", "Settings.htm")));
            Assert.True(File.Exists(Path.Combine(output, "Project", "TOCs", "Primary TOC.fltoc")));
        }
    }
}
