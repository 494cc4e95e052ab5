/*
 * Tests the main window on OldDocument, a document in an older format that OpenWindow writes to a
 * temp file and opens. The helpers Node, Select and Saved are shared with the other test classes
 * through using static. Node walks the tree by slash-separated node texts, Select makes that node
 * current, and Saved writes the form's document and reads it back as a LocalizatorHelper. Tests
 * change controls found by name and then check the saved document.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using telriLio.Properties;
using Xunit;

namespace telriLio.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// The root uses the old format, with assembly fields as child elements. button2.Text holds
        /// a {0} parameter and no translation, and button2.Size is a non-text value.
        /// buttonClose.Text in Form2 has only an old translation, and its English matches
        /// button1.Text's value, whose translation is &amp;Schliessen.
        /// </summary>
        internal const string OldDocument = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EvdavoClient>
  <assembly-name>App.exe</assembly-name>
  <file-version>1.2.0.0</file-version>
  <language>de</language>
  <resource-file filename=""App.Form1.resources"">
    <resource-string><key>button1.Text</key><value>&amp;Close</value><translation>&amp;Schliessen</translation></resource-string>
    <resource-string><key>button2.Text</key><value>Save {0} files</value></resource-string>
    <resource-string><key>button2.Size</key><value>75, 23</value></resource-string>
  </resource-file>
  <resource-file filename=""App.Form2.resources"">
    <resource-string><key>buttonClose.Text</key><value>&amp;Close</value><english>&amp;Close</english><oldtranslation>Schliessen</oldtranslation></resource-string>
  </resource-file>
</EvdavoClient>";

        /// <summary>
        /// Opening also records the path as the last used file, as the first test checks.
        /// </summary>
        internal static FormMain OpenWindow(out string path, string xml = OldDocument)
        {
            path = Path.Combine(Samples.NewFolder(), "app.xml");
            File.WriteAllText(path, xml);
            var form = new FormMain();
            form.Show();
            form.OpenXml(path);
            return form;
        }

        internal static TreeNode Node(FormMain form, string path)
        {
            TreeNodeCollection nodes = Samples.Find<TreeView>(form, "treeView").Nodes;
            TreeNode node = null;
            // Each segment must match exactly one child text, because Single throws on none or
            // several. For example, "App.exe/App.Form1.resources/NONE/button1.Text" goes through
            // assembly, file, group NONE and string.
            foreach (string name in path.Split('/'))
            {
                node = nodes.Cast<TreeNode>().Single(n => n.Text == name);
                nodes = node.Nodes;
            }
            return node;
        }

        internal static void Select(FormMain form, string path)
        {
            Samples.Find<TreeView>(form, "treeView").SelectedNode = Node(form, path);
        }

        /// <summary>
        /// Passing the path from OpenWindow overwrites the opened file.
        /// </summary>
        internal static LocalizatorHelper Saved(FormMain form, string path)
        {
            form.SaveXml(path);
            return new LocalizatorHelper(path);
        }

        [Fact]
        public void OpenConvertsAnOldDocumentAndShowsItsTree()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                Assert.Equal(path, Settings.Default.last_used_xml_file);
                // Only text keys show by default, so button2.Size stays hidden until
                // checkShowNonText is set.
                Assert.Equal(new[] { "button1.Text", "button2.Text" }, Node(form, "App.exe/App.Form1.resources/NONE").Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.NotEqual(System.Drawing.Color.Red, Node(form, "App.exe/App.Form1.resources/NONE/button1.Text").ForeColor);
                // button2.Text, which has no translation, is red, while button1.Text, which has
                // one, is not.
                Assert.Equal(System.Drawing.Color.Red, Node(form, "App.exe/App.Form1.resources/NONE/button2.Text").ForeColor);

                Samples.Find<CheckBox>(form, "checkShowNonText").Checked = true;
                Assert.Equal(3, Node(form, "App.exe/App.Form1.resources/NONE").Nodes.Count);

                string copy = Path.Combine(Path.GetDirectoryName(path), "copy.xml");
                form.SaveXml(copy);
                var doc = new XmlDocument();
                doc.Load(copy);
                // Saving writes the new format: a zaltaVik root with assemblies, the assembly name
                // as an attribute and file-version as a child element.
                Assert.Equal("1.2.0.0", doc.SelectSingleNode("/zaltaVik/assemblies/assembly[@assembly-name='App.exe']/file-version").InnerText);
                Assert.Equal(2, doc.SelectNodes("/zaltaVik/assemblies/assembly/resource-file").Count);
            }
        }

        [Fact]
        public void TranslatingAStringTakesSuggestionsAndWarnsOnLostParameters()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                Select(form, "App.exe/App.Form2.resources/NONE/buttonClose.Text");
                Assert.Equal("&Close", Samples.Find<TextBox>(form, "textEnglish").Text);
                Assert.Equal("Schliessen", Samples.Find<TextBox>(form, "textOldTranslation").Text);
                var suggestions = Samples.Find<ListBox>(form, "listSuggestions");
                // The only suggestion is the translation of button1.Text, whose value &Close
                // equals this string's English.
                Assert.Equal(new object[] { "&Schliessen" }, suggestions.Items.Cast<object>());
                suggestions.SelectedIndex = 0;
                Samples.Find<Button>(form, "buttonUseSuggestion").PerformClick();
                // Using the suggestion and applying it raises no dialog at all.
                Assert.Empty(Samples.AnswerDialogs(() => Samples.Find<Button>(form, "buttonApply").PerformClick()));

                Select(form, "App.exe/App.Form1.resources/NONE/button2.Text");
                Assert.False(Samples.Find<TextBox>(form, "textEnglish").Visible);
                Samples.Find<TextBox>(form, "textTranslation").Text = "Dateien speichern";
                // Moving to button1.Text after typing a translation for button2.Text raises
                // exactly one dialog, and its caption is checked.
                var captions = Samples.AnswerDialogs(() => Select(form, "App.exe/App.Form1.resources/NONE/button1.Text"));
                Assert.Equal(new[] { "Shortcut Assistant Conflict Warning" }, captions);

                Samples.Find<TextBox>(form, "textTranslation").Text = "Schliessen ";
                captions = Samples.AnswerDialogs(() => Samples.Find<Button>(form, "buttonApply").PerformClick());
                // A translation with a trailing space raises both warnings, and after they are
                // closed the text is still kept, as the saved value shows.
                Assert.Equal(new[] { "Shortcut Assistant Conflict Warning", "Trailing Spaces Warning" }, captions);

                // FullNameInTree joins assembly, file and key with dots; the NONE group does not
                // appear in it.
                var saved = Saved(form, path).GetResourceStrings().ToDictionary(rs => rs.FullNameInTree, rs => rs.Translation);
                Assert.Equal("&Schliessen", saved["App.exe.App.Form2.resources.buttonClose.Text"]);
                Assert.Equal("Dateien speichern", saved["App.exe.App.Form1.resources.button2.Text"]);
                Assert.Equal("Schliessen ", saved["App.exe.App.Form1.resources.button1.Text"]);
            }
        }

        [Fact]
        public void NoTranslationNeededDropsTheTranslation()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                Select(form, "App.exe/App.Form1.resources/NONE/button1.Text");
                Samples.Find<CheckBox>(form, "checkNoTranslationNeeded").Checked = true;
                // Checking the box clears the translation box at once, and the saved string then
                // has neither a translation nor a need for one.
                Assert.Equal("", Samples.Find<TextBox>(form, "textTranslation").Text);
                ResourceString rs = Saved(form, path).GetResourceStrings().Single(s => s.Key == "button1.Text");
                Assert.False(rs.IsTranslationNeeded);
                Assert.False(rs.HasTranslation);
            }
        }

        [Fact]
        public void DocumentPropertiesAreEditable()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                Assert.Equal("de", Samples.Find<TextBox>(form, "textLanguage").Text);
                Samples.Find<TextBox>(form, "textLanguage").Text = "fr";
                Samples.Find<TextBox>(form, "textCopyright").Text = "ACME";
                // Index 1 of the document-type combo is expected to make the document a web
                // document.
                Samples.Find<ComboBox>(form, "comboDocumentType").SelectedIndex = 1;

                LocalizatorHelper saved = Saved(form, path);
                Assert.Equal("fr", saved.Language);
                Assert.Equal("ACME", saved.Copyright);
                Assert.True(saved.IsWebDocument);
            }
        }

        [Fact]
        public void RemoveTakesTheSelectedStringFileOrAssemblyOutOfTheDocument()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                var remove = Samples.Find<Button>(form, "buttonRemove");
                Select(form, "App.exe/App.Form1.resources/NONE/button2.Text");
                remove.PerformClick();
                // Removing a string leaves the other keys of its file in place, including the
                // hidden non-text one.
                Assert.Equal(new[] { "button1.Text", "button2.Size" }, Saved(form, path).GetResourceStrings().Where(s => s.FileName == "App.Form1.resources").Select(s => s.Key));

                Select(form, "App.exe/App.Form2.resources");
                remove.PerformClick();
                Assert.Single(Saved(form, path).GetResourceFiles());

                Select(form, "App.exe");
                remove.PerformClick();
                Assert.Empty(Saved(form, path).GetAssemblies());
                // Removing the last assembly also empties the tree.
                Assert.Empty(Samples.Find<TreeView>(form, "treeView").Nodes);
            }
        }
    }
}
