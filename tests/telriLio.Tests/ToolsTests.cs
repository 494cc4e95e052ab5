/*
 * Tests the Generate and Tools commands of FormMain against OldDocument or the smaller Document,
 * each opened through OpenWindow. Commands are called as form methods or through menu items found
 * by name. AnswerDialogs closes the modal windows they open and returns their captions. Results
 * are read by saving the document with Saved, or from files a command writes into a new temporary
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static telriLio.Tests.MainWindowTests;

namespace telriLio.Tests
{
    /// <summary>
    /// The Generate and Tools menus of the main window.
    /// </summary>
    public class ToolsTests
    {
        /// <summary>
        /// Three strings sit in one file. button1.Text and button2.Text share the value &amp;Close,
        /// so the fill tests can tell matching by key from matching by value.
        /// </summary>
        private const string Document = @"<zaltaVik><language>de</language><assemblies><assembly assembly-name=""App.exe"">
  <resource-file filename=""App.Form1.resources"">
    <resource-string><key>$this.Text</key><value>Main</value></resource-string>
    <resource-string><key>button1.Text</key><value>&amp;Close</value></resource-string>
    <resource-string><key>button2.Text</key><value>&amp;Close</value></resource-string>
  </resource-file></assembly></assemblies></zaltaVik>";

        private static string Write(string xml)
        {
            // Each call writes into its own new folder, so repeated calls never overwrite each
            // other.
            string path = Path.Combine(Samples.NewFolder(), "other.xml");
            File.WriteAllText(path, xml);
            return path;
        }

        private static Dictionary<string, string> Translations(FormMain form, string path)
        {
            // The helper falls back to the old translation so that fills which write there are
            // seen too. ToDictionary throws on a repeated key, so this helper suits single-file
            // documents such as Document.
            return Saved(form, path).GetResourceStrings().ToDictionary(rs => rs.Key, rs => rs.Translation ?? rs.OldTranslation);
        }

        [Fact]
        public void GenerateXmlFromADllOpensIt()
        {
            string dir = Samples.NewFolder();
            string name = Samples.MakeAssembly(dir, new Dictionary<string, Dictionary<string, string>> { { "Form1", new Dictionary<string, string> { { "button1.Text", "&Close" } } } });
            using (FormMain form = OpenWindow(out string path))
            {
                // The assembly node of the generated document takes the dll's file name, .dll
                // included.
                form.GenerateXmlFromDll(Path.Combine(dir, name + ".dll"));
                Assert.NotNull(Node(form, name + ".dll/" + name + ".Form1.resources/NONE/button1.Text"));
            }
        }

        [Fact]
        public void GenerateXmlFromAFolderRunsInTheBackgroundAndShowsProgress()
        {
            string dir = Samples.NewFolder();
            string name = Samples.MakeAssembly(dir, new Dictionary<string, Dictionary<string, string>> { { "Form1", new Dictionary<string, string> { { "button1.Text", "&Close" } } } });
            using (FormMain form = new FormMain())
            {
                form.Show();
                // GenerateXmlFromFolder returns its worker thread. The loop pumps window messages
                // with DoEvents until the thread ends, so the form can process the updates before
                // the checks run.
                var thread = form.GenerateXmlFromFolder(dir);
                while (thread.IsAlive)
                {
                    Application.DoEvents();
                }
                // The status label keeps the last progress message with the file name lowercased,
                // e.g. "Processing file 1/1: sample1a2b3c4d.dll".
                Assert.Equal("Processing file 1/1: " + name.ToLower() + ".dll", Samples.Find<StatusStrip>(form, "statusStrip").Items["statusLabel"].Text);
                Assert.NotNull(Node(form, name + ".dll/" + name + ".Form1.resources/NONE/button1.Text"));
            }
        }

        [Fact]
        public void AddXmlJoinsAssembliesAndPatchWithXmlMergesStrings()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                // The renamed assembly appears as its own node next to App.exe.
                form.AddXml(Write(Document.Replace("App.exe", "Other.exe")));
                Assert.NotNull(Node(form, "Other.exe/App.Form1.resources/NONE/$this.Text"));

                string patch = Write(Document.Replace("<value>&amp;Close</value>", "<value>&amp;Close</value><translation>&amp;Zu</translation>"));
                // Two strings are patched. button1.Text, whose value matches, takes &Zu as its
                // translation. button2.Text, whose value here is "Save {0} files" instead of
                // &Close, gets &Zu only as an old translation. $this.Text has no translation in
                // the patch.
                Assert.Equal(2, form.PatchWithXml(patch));
                // The strings are filtered to App.exe because Other.exe holds the same keys, and
                // ToDictionary would throw on them.
                var strings = Saved(form, path).GetResourceStrings().Where(rs => rs.ResourceFile.ResourceAssembly.AssemblyName == "App.exe").ToDictionary(rs => rs.Key);
                Assert.Equal("&Zu", strings["button1.Text"].Translation);
                Assert.Equal("&Zu", strings["button2.Text"].OldTranslation);
            }
        }

        [Fact]
        public void GenerateResxWritesTheTranslationsBesideTheFolderOfTheirNamespace()
        {
            // A list view item whose translation lacks the closing brace keeps the rest as its text.
            using (FormMain form = OpenWindow(out string path, OldDocument.Replace("<resource-string><key>button2.Size</key>",
                "<resource-string><key>listView1.Items</key><value>ListViewItem: {Open}</value><translation>ListViewItem: {Offnen</translation></resource-string><resource-string><key>button2.Size</key>")))
            {
                string folder = Samples.NewFolder();
                // The output is written to folder/App/Form1.de.resx. The namespace part of
                // App.Form1.resources becomes a subfolder, and the language is added before .resx.
                form.GenerateResx(folder);
                using (var reader = new ResXResourceReader(Path.Combine(folder, "App", "Form1.de.resx")))
                {
                    // ListViewItem values are turned into comparable strings through their Text.
                    var entries = reader.Cast<System.Collections.DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value is ListViewItem item ? "ListViewItem " + item.Text : e.Value);
                    // Only translated strings are written, since button2.Text and button2.Size
                    // have none. The broken "{Offnen" still yields Offnen as the item text.
                    Assert.Equal(new Dictionary<string, object> { { "button1.Text", "&Schliessen" }, { "listView1.Items", "ListViewItem Offnen" } }, entries);
                }
            }
        }

        [Fact]
        public void GenerateDllsListsParameterErrorsBeforeWritingTheSatellite()
        {
            // GenerateDlls runs in this process, so the registry path is set in the test process's
            // own environment, pointing at the stubs registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Samples.Repository, "stubs", "registry"));
            using (FormMain form = OpenWindow(out string path))
            {
                string folder = Samples.NewFolder();
                var captions = Samples.AnswerDialogs(() =>
                {
                    Select(form, "App.exe/App.Form1.resources/NONE/button2.Text");
                    Samples.Find<TextBox>(form, "textTranslation").Text = "Dateien speichern";
                    // All three steps run inside AnswerDialogs, so the dialogs raised on leaving
                    // the string and by GenerateDlls are closed as they appear.
                    form.GenerateDlls(folder);
                });
                // The error line holds the full tree name, a tab, then the error kind. The
                // translation lacks the {0} of its English value, yet the satellite below is still
                // written.
                Assert.Contains("App.exe.App.Form1.resources.button2.Text\t(curlyBracketError) ", captions);
                AssemblyName satellite = AssemblyName.GetAssemblyName(Path.Combine(folder, "App.resources.dll"));
                Assert.Equal("de", satellite.CultureName);
                Assert.Equal(new Version(1, 2, 0, 0), satellite.Version);
            }

            // A file version that no compiler takes is reported in the window, which stays open.
            using (FormMain form = OpenWindow(out string path, OldDocument.Replace("1.2.0.0", "1.2.0.0 (beta)")))
            {
                // A single dialog captioned Generate DLLs reports the failure.
                Assert.Equal(new[] { "Generate DLLs" }, Samples.AnswerDialogs(() => form.GenerateDlls(Samples.NewFolder())));
            }
        }

        [Fact]
        public void FillWithAnotherExactMatchGivesEachStringOnlyItsOwnTranslation()
        {
            using (FormMain form = OpenWindow(out string path, Document))
            {
                // Only button2.Text carries a translation in the other document. With ExactMatch,
                // button1.Text, which has the same value &Close, gets nothing.
                form.FillWithAnother(Write(Document.Replace("<key>button2.Text</key><value>&amp;Close</value>", "<key>button2.Text</key><value>&amp;Close</value><translation>&amp;Schliessen</translation>")),
                    LocalizatorHelper.FillWithAnotherEn.ExactMatch);
                Assert.Equal(new Dictionary<string, string> { { "$this.Text", null }, { "button1.Text", null }, { "button2.Text", "&Schliessen" } }, Translations(form, path));
            }
        }

        [Fact]
        public void FillWithAnotherSimilarTakesTheTranslationOfTheSameKeyAndValueElsewhere()
        {
            using (FormMain form = OpenWindow(out string path, Document))
            {
                // The other document holds Form9 instead of Form1, so only a match on key and
                // value across files can apply: $this.Text with value Main gets Haupt.
                form.FillWithAnother(Write(Document.Replace("App.Form1", "App.Form9").Replace("<value>Main</value>", "<value>Main</value><translation>Haupt</translation>")),
                    LocalizatorHelper.FillWithAnotherEn.Similar);
                // button1.Text and button2.Text stay null because the other document has no
                // translation for them.
                Assert.Equal(new Dictionary<string, string> { { "$this.Text", "Haupt" }, { "button1.Text", null }, { "button2.Text", null } }, Translations(form, path));
            }
        }

        [Fact]
        public void ApplyRefactoringFileCopiesAStringUnderItsNewName()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                string file = Path.Combine(Samples.NewFolder(), "refactoring.txt");
                // A line without the arrow is skipped, and the lines after it still apply.
                File.WriteAllText(file, ":: moved\nApp.exe/App.Form1.resources/button1.Text\nApp.exe/App.Form1.resources/button1.Text -> App.exe/App.Form3.resources/okButton.Text\n");
                // Each applied line maps an assembly/resource-file/key path to a new one. These
                // paths have no NONE group segment, unlike tree paths.
                form.ApplyRefactoringFile(file);
                // Form3 is not in the opened document; after the refactoring, its okButton.Text
                // node exists and carries button1.Text's translation.
                Select(form, "App.exe/App.Form3.resources/NONE/okButton.Text");
                Assert.Equal("&Schliessen", Samples.Find<TextBox>(form, "textTranslation").Text);
            }
        }

        [Fact]
        public void FillBlankTranslationsAndSwapEnglishAndTranslation()
        {
            using (FormMain form = OpenWindow(out string path))
            {
                // Fill blank gives untranslated text strings a single space as their translation,
                // while button2.Size, a non-text value, stays without one.
                Samples.MenuItem(form, "toolsToolStripMenuItem", "fillBlankToolStripMenuItem").PerformClick();
                Select(form, "App.exe/App.Form1.resources/NONE/button2.Text");
                Assert.Equal(" ", Samples.Find<TextBox>(form, "textTranslation").Text);
                Assert.False(Saved(form, path).GetResourceStrings().Single(rs => rs.Key == "button2.Size").HasTranslation);

                // Swap exchanges English and translation. buttonClose.Text, whose translation was
                // filled with a space, now shows &Close as the translation and a space as the
                // English.
                Samples.MenuItem(form, "toolsToolStripMenuItem", "swapToolStripMenuItem").PerformClick();
                Select(form, "App.exe/App.Form2.resources/NONE/buttonClose.Text");
                Assert.Equal("&Close", Samples.Find<TextBox>(form, "textTranslation").Text);
                Assert.Equal(" ", Samples.Find<TextBox>(form, "textEnglish").Text);
            }
        }

        [Fact]
        public void ShortcutAssistantReportListsTheGroupsAsOffered()
        {
            // The report goes to a fixed file in the temp folder, which the menu command writes
            // each time.
            string report = Path.Combine(Path.GetTempPath(), "ShortcutAssistant.txt");
            // Both menu items are in the group menuItem_File, and their translations &Speichern
            // and &Schliessen both use S as the accelerator.
            using (FormMain form = OpenWindow(out string path, Document.Replace("<key>button2.Text</key><value>&amp;Close</value>", "<key>menuItem_File_save.Text</key><value>&amp;Save</value><translation>&amp;Speichern</translation>")
                .Replace("<key>button1.Text</key><value>&amp;Close</value>", "<key>menuItem_File_close.Text</key><value>&amp;Close</value><translation>&amp;Schliessen</translation>")))
            {
                // Opening the written report through the shell fails under Mono; the report is
                // written before that.
                Record.Exception(() => Samples.MenuItem(form, "toolsToolStripMenuItem", "shortcutAssistantToolStripMenuItem", "writeReportToolStripMenuItem").PerformClick());
                Assert.Contains("Group: menuItem_File: Duplicit accelerator letters: (S)", File.ReadAllText(report));

                Samples.MenuItem(form, "toolsToolStripMenuItem", "shortcutAssistantToolStripMenuItem", "probeOriginalsToolStripMenuItem").PerformClick();
                Record.Exception(() => Samples.MenuItem(form, "toolsToolStripMenuItem", "shortcutAssistantToolStripMenuItem", "writeReportToolStripMenuItem").PerformClick());
                // After Probe originals the written report is empty.
                Assert.Equal("", File.ReadAllText(report));

                Samples.MenuItem(form, "toolsToolStripMenuItem", "shortcutAssistantToolStripMenuItem", "onlyErrorGroupsToolStripMenuItem").PerformClick();
                Record.Exception(() => Samples.MenuItem(form, "toolsToolStripMenuItem", "shortcutAssistantToolStripMenuItem", "writeReportToolStripMenuItem").PerformClick());
                // Clicking Only error groups lets the group without conflicts appear in the
                // report, listed with the English &Save.
                Assert.Contains("Group: menuItem_File: No duplicit accelerator letters", File.ReadAllText(report));
                Assert.Contains("&Save, Key:menuItem_File_save.Text", File.ReadAllText(report));
            }
        }

        [Fact]
        public void PatchSourceStringsWritesTheOpenDocumentsTranslationsIntoResxFiles()
        {
            string source = Samples.NewFolder();
            Directory.CreateDirectory(Path.Combine(source, "Forms"));
            // The namespace App and class Form1 in this file match App.Form1, the resource file
            // name in the document, and the .resx beside it is patched.
            File.WriteAllText(Path.Combine(source, "Forms", "Form1.Designer.cs"), "namespace App\r\n{\r\n    partial class Form1\r\n    {\r\n    }\r\n}\r\n");
            string resx = Path.Combine(source, "Forms", "Form1.resx");
            File.WriteAllText(resx, "<root><data name=\"button1.Text\" xml:space=\"preserve\"><value>&amp;Close</value></data><data name=\"button2.Text\"><value>Save {0} files</value></data></root>");
            // A source file saved with LF line endings only.
            File.WriteAllText(Path.Combine(source, "Form2.cs"), "namespace App\n{\n    public class Form2 : Form\n    {\n    }\n}\n");
            string resx2 = Path.Combine(source, "Form2.resx");
            File.WriteAllText(resx2, "<root><data name=\"buttonClose.Text\"><value>&amp;Close</value></data></root>");
            using (FormMain form = OpenWindow(out string path))
            {
                Select(form, "App.exe/App.Form2.resources/NONE/buttonClose.Text");
                Samples.Find<TextBox>(form, "textTranslation").Text = "S&chliessen";
                Exception failure = null;
                // The answer callback fills in the folder on FormPatchSourceStrings and clicks OK
                // through BeginInvoke, once the dialog's own message loop is running. Returning
                // true keeps this dialog's caption out of the list. Any exception is stored and
                // the dialog closed, so the test fails on it instead of waiting.
                var captions = Samples.AnswerDialogs(form.PatchSourceStrings, dialog =>
                {
                    if (!(dialog is FormPatchSourceStrings))
                    {
                        return false;
                    }
                    Samples.Find<TextBox>(dialog, "textPath").Text = source;
                    dialog.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            Samples.Find<Button>(dialog, "buttonOK").PerformClick();
                        }
                        catch (Exception e)
                        {
                            failure = e;
                            dialog.Close();
                        }
                    }));
                    return true;
                });
                Assert.Null(failure);
                // The only closed dialog is the Done message shown after patching.
                Assert.Equal(new[] { "Done" }, captions);
            }
            var doc = new XmlDocument();
            doc.Load(resx);
            Assert.Equal("&Schliessen", doc.SelectSingleNode("/root/data[@name='button1.Text']/value").InnerText);
            // button2.Text, which has no translation, keeps its English text.
            Assert.Equal("Save {0} files", doc.SelectSingleNode("/root/data[@name='button2.Text']/value").InnerText);
            doc.Load(resx2);
            // The translation typed for buttonClose.Text without an Apply click is written too, so
            // the LF-only Form2.cs is found as well.
            Assert.Equal("S&chliessen", doc.SelectSingleNode("/root/data[@name='buttonClose.Text']/value").InnerText);
        }
    }
}
