using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using telriLio.Brands;
using telriLio.Documentation;
using telriLio.Parsers;
using telriLio.Properties;

namespace telriLio
{
    /// <summary>
    /// Main window: opens a translation document, shows its assemblies, files, groups and strings
    /// in a tree, and edits the selected string and the document's properties.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// Shared by Open, Save as and the tools that read another XML document; the second entry
        /// lets a file with any extension be picked.
        /// </summary>
        private const string XmlFilter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
        /// <summary>
        /// The open document, null until the first SetDocument. Handlers that need it test for null
        /// first; the document group starts disabled, so its change handlers only reach lh after a
        /// document is set.
        /// </summary>
        private LocalizatorHelper lh;
        /// <summary>
        /// The tree node whose string the editor shows, and the one CommitTranslation writes into.
        /// It is set in AfterSelect, not BeforeSelect, so the commit in BeforeSelect still sees the
        /// old node. It is cleared whenever the tree is rebuilt or a node removed, so a commit
        /// never targets a node that is gone.
        /// </summary>
        private TreeNode selectedNode;
        // Set while the controls are filled from the document, so their change events do not
        // write the same values back.
        private bool updatingControls;

        public FormMain()
        {
            this.InitializeComponent();
            // Disables and empties the string editor before any document exists; ShowString only
            // touches lh when it is given a string, so the null lh is not read here.
            this.ShowString(null);
            foreach (IBrand brand in new IBrand[] { new ZaltaVexBrand(), new SolvetixBrand(), new TalneVelBrand(), new ZenneNorBrand() })
            {
                // Each brand gets its own item under the rebrand menu. The foreach variable is a
                // fresh variable on each pass, so every lambda calls rebrand with its own brand.
                rebrandToolStripMenuItem.DropDownItems.Add(brand.Name, null, (sender, e) => rebrand(brand));
            }
        }

        /// <summary>
        /// Makes the given document the open one and shows it.
        /// </summary>
        private void SetDocument(LocalizatorHelper helper)
        {
            // Also called with the current helper from RunOnDocument to redraw after a tool has
            // changed it.
            lh = helper;
            // The old node is about to vanish with the tree, so the next commit must not write
            // into it.
            selectedNode = null;
            // Setting these controls raises their change events; while the flag is set the
            // handlers skip writing the same values back into lh. Index 1 is "Web" and 0 is
            // "Application", in the combo's item order.
            updatingControls = true;
            textLanguage.Text = lh.Language;
            textCopyright.Text = lh.Copyright;
            comboDocumentType.SelectedIndex = lh.IsWebDocument ? 1 : 0;
            updatingControls = false;
            groupDocument.Enabled = true;
            // The title shows whatever path the helper reports, which is empty for a document that
            // was generated rather than loaded.
            this.Text = "telriLio - " + lh.LoadedXmlFilePath;
            FillTree();
            ShowString(null);
        }

        internal void OpenXml(string path)
        {
            // The path is stored in Settings only after the helper is built, so a file that fails
            // to load does not become the default for the next Open dialog.
            SetDocument(new LocalizatorHelper(path));
            Settings.Default.last_used_xml_file = path;
            Settings.Default.Save();
        }

        internal void SaveXml(string path)
        {
            // Stores the text box's pending edit first so that it is part of the saved file.
            CommitTranslation();
            lh.SaveXML(path);
            this.Text = "telriLio - " + path;
        }

        /// <summary>
        /// Runs a tool on the open document, after the pending translation is stored, and shows
        /// the document again.
        /// </summary>
        private void RunOnDocument(Action action)
        {
            // Without a document the tools do nothing; a handler that reaches this point without
            // one has already shown its dialog.
            if (lh == null)
            {
                return;
            }
            // The tool sees the edit from the text box, and the redraw that follows shows what the
            // tool changed in the tree and the document fields; the selection is lost.
            CommitTranslation();
            action();
            SetDocument(lh);
        }

        private string AskFile(string filter, string lastUsed)
        {
            // Returns null when the dialog is cancelled, which every caller treats as "do
            // nothing".
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = filter;
                openFileDialog.FileName = lastUsed;
                return openFileDialog.ShowDialog(this) == DialogResult.OK ? openFileDialog.FileName : null;
            }
        }

        private string AskFolder(string lastUsed, string description = "")
        {
            // Like AskFile, returns null on cancel; the description is shown in the dialog to tell
            // the user which folder is wanted.
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = description;
                folderBrowserDialog.SelectedPath = lastUsed;
                return folderBrowserDialog.ShowDialog(this) == DialogResult.OK ? folderBrowserDialog.SelectedPath : null;
            }
        }

        internal void GenerateXmlFromDll(string path)
        {
            // The generated XmlDocument is wrapped in a new helper that replaces the open
            // document.
            SetDocument(new LocalizatorHelper(LocalizatorHelper.GenerateXml(path)));
        }

        /// <summary>
        /// Reads the folder's assemblies on a background thread, showing its progress in the status
        /// bar, and opens the result.
        /// </summary>
        internal Thread GenerateXmlFromFolder(string folder)
        {
            // GenerateBlankXmlFromFolder runs off the UI thread so the window stays responsive.
            // Each progress message and the final SetDocument go through Invoke, because controls
            // may only be touched on the UI thread; Invoke waits until the UI thread has run the
            // delegate. A null result leaves the open document in place.
            Thread thread = new Thread(() =>
            {
                LocalizatorHelper result = LocalizatorHelper.GenerateBlankXmlFromFolder(folder, null, message => this.Invoke(() => statusLabel.Text = message));
                this.Invoke(() =>
                {
                    if (result != null)
                    {
                        SetDocument(result);
                    }
                });
            });
            // A background thread does not keep the process alive after the window closes. The
            // thread is returned so a caller can wait for it; the menu handler ignores it.
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        internal void AddXml(string path)
        {
            RunOnDocument(() => lh.Add(path));
        }

        internal int PatchWithXml(string path)
        {
            int patched = 0;
            // Each string of the other file is offered to lh.Patch, and Count keeps those for
            // which it returns true. For instance, a file with 10 strings of which 3 patch gives
            // 3. With no document open RunOnDocument skips the lambda and the result stays 0.
            RunOnDocument(() => patched = new LocalizatorHelper(path).GetResourceStrings().Count(rs => lh.Patch(rs)));
            return patched;
        }

        internal void GenerateResx(string folder)
        {
            RunOnDocument(() => lh.GenerateRESX(folder));
        }

        /// <summary>
        /// Lists what CheckParametersForDllGeneration finds, then writes the satellite DLLs. A
        /// compiler failure is shown, and the open document stays as it is.
        /// </summary>
        internal void GenerateDlls(string folder)
        {
            RunOnDocument(() =>
            {
                // ShowList is modal and shows nothing for an empty list, so any findings are read
                // before the DLLs are written; they do not stop the writing.
                ShowList("These errors have been found", lh.CheckParametersForDllGeneration());
                try
                {
                    lh.GenerateDlls(folder);
                }
                catch (Exception e)
                {
                    // The exception's message is shown instead of being thrown out of the handler;
                    // RunOnDocument still redraws the document afterwards.
                    MessageBox.Show(e.Message, "Generate DLLs", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });
        }

        internal void FillWithAnother(string path, LocalizatorHelper.FillWithAnotherEn variant)
        {
            // The other file is loaded into its own helper and passed with the chosen variant.
            RunOnDocument(() => lh.FillWithAnother(new LocalizatorHelper(path), variant));
        }

        internal void ApplyRefactoringFile(string path)
        {
            RunOnDocument(() =>
            {
                // The reader is disposed even when ApplyRefactoringFile throws.
                using (StreamReader reader = new StreamReader(path))
                {
                    lh.ApplyRefactoringFile(reader);
                }
            });
        }

        /// <summary>
        /// Writes around the resource files of a help folder the document frame that
        /// LocalizatorHelper loads, as GenerateXml writes it.
        /// </summary>
        private static LocalizatorHelper HelpDocument(string name, Action<XmlTextWriter> writeResourceFiles)
        {
            // The XML is a root element holding an empty language, the Application document type
            // and an assemblies element with one assembly named by name. The callback writes the
            // resource files inside that assembly element and must close every element it opens,
            // because the three WriteEndElement calls close assembly, assemblies and root in that
            // order. The inner using ends first, so the writer is flushed before the text is read
            // and loaded.
            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter xtw = new XmlTextWriter(sw))
                {
                    xtw.WriteStartElement("zaltaVik");
                    xtw.WriteElementString("language", string.Empty);
                    xtw.WriteElementString("document-type", LocalizatorHelper.DocumentTypeEn.Application.ToString());
                    xtw.WriteStartElement("assemblies");
                    xtw.WriteStartElement("assembly");
                    xtw.WriteAttributeString("assembly-name", name);
                    writeResourceFiles(xtw);
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(sw.ToString());
                return new LocalizatorHelper(doc);
            }
        }

        internal void GenerateHelpXml(string folder)
        {
            // The assembly is named after the last segment of the folder path: "C:\help\en" gives
            // "en". A path ending in a separator gives an empty name, since Path.GetFileName
            // returns "" for it.
            SetDocument(HelpDocument(Path.GetFileName(folder), writer => new HTMLFolderParser(folder).Parse(writer)));
        }

        /// <summary>
        /// Pairs each page of the target template with the reference template and its old
        /// translation, opens the result and lists the files that a TOC names and the disk lacks.
        /// </summary>
        internal void GenerateHelpXmlWithOldTranslations(string referenceTemplate, string referenceContent, string targetTemplate)
        {
            // MissingFilesFromTOC is a shared static list, so it is emptied first so that only
            // this run's missing files are listed at the end.
            Errors.MissingFilesFromTOC.Clear();
            // The shared instance takes the three folders before Build is called.
            FileTupleMaker maker = FileTupleMaker.Instance;
            maker.ReferenceTemplate = referenceTemplate;
            maker.ReferenceContent = referenceContent;
            maker.TargetTemplate = targetTemplate;
            maker.Build();
            // Each file runs the three steps in this order: pair with the reference, pair with the
            // template, then intersect with the reference content.
            foreach (FileTuple file in maker.Files)
            {
                file.MakeReferencePair();
                file.MakeTemplatePair();
                file.IntersectReferenceContent();
            }
            // maker.WriteToXml serves as the callback that writes the files into the assembly
            // element.
            SetDocument(HelpDocument(Path.GetFileName(targetTemplate), maker.WriteToXml));
            ShowList("These files are listed in a TOC but missing", Errors.MissingFilesFromTOC);
        }

        /// <summary>
        /// Shows the lines in a FormTextArea under the caption, when there are any.
        /// </summary>
        private void ShowList(string caption, List<string> lines)
        {
            // Nothing to show means no dialog at all.
            if (lines.Count == 0)
            {
                return;
            }
            using (FormTextArea formTextArea = new FormTextArea())
            {
                formTextArea.LabelText = caption;
                formTextArea.RtbText = String.Join(Environment.NewLine, lines);
                formTextArea.ShowDialog(this);
            }
        }

        /// <summary>
        /// Writes each help page of the document, rebuilt from its template, under the folder at
        /// its file name.
        /// </summary>
        internal void ExportHelp(string folder)
        {
            // Commits first so that the pending edit is part of the exported pages.
            CommitTranslation();
            // Only files whose seed node has a "file-template" child element are exported; the
            // other resource files are skipped.
            foreach (ResourceFile rf in lh.GetResourceFiles().Where(f => f.SeedNode["file-template"] != null))
            {
                // Stored names use backslashes; they are turned into the platform separator so
                // nested pages land in subfolders, e.g. "guide\intro.htm" goes to
                // folder/guide/intro.htm. WriteFile creates the missing folders.
                WriteFile(Path.Combine(folder, rf.FileName.Replace('\\', Path.DirectorySeparatorChar)), HTMLParser.Recontruct(rf.SeedNode));
            }
        }

        private static void WriteFile(string path, string content)
        {
            // Creates every missing parent folder, does nothing if it exists, and then overwrites
            // any file already at the path.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        private static string RelativePath(string folder, string file)
        {
            // Requires that file starts with folder, as the paths from Directory.GetFiles under
            // that folder do. Folder "C:\out" and file "C:\out\a\b.htm" give "a\b.htm"; TrimStart
            // removes the separator left after the prefix.
            return file.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Writes each help file of the translated folder to the output folder with the brand's
        /// replacements applied, then copies the brand folder's files over the output.
        /// </summary>
        internal void Rebrand(IBrand brand, string translatedFolder, string brandFolder, string outputFolder)
        {
            // The extension is compared in lower case, so ".HTM" matches too. Other files in the
            // translated folder are not copied to the output.
            string[] helpExtensions = { ".htm", ".html", ".fltoc" };
            foreach (string file in Directory.GetFiles(translatedFolder, "*", SearchOption.AllDirectories).Where(f => helpExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
            {
                string content = File.ReadAllText(file);
                // Replacements run one after another in the order ContentToReplace yields them, so
                // a later key can also match text that an earlier replacement produced.
                foreach (var replacement in brand.ContentToReplace)
                {
                    content = content.Replace(replacement.Key, replacement.Value);
                }
                WriteFile(Path.Combine(outputFolder, RelativePath(translatedFolder, file)), content);
            }
            // Brand files are copied after the help pages and overwrite them, so a brand file
            // whose relative path equals that of a rebranded page replaces that page in the
            // output.
            foreach (string file in Directory.GetFiles(brandFolder, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(outputFolder, RelativePath(brandFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        internal void PatchSourceStrings()
        {
            CommitTranslation();
            // The dialog works on the helper's XmlDoc itself; the edit is committed first so that
            // the dialog sees it.
            using (FormPatchSourceStrings formPatchSourceStrings = new FormPatchSourceStrings(lh.XmlDoc))
            {
                formPatchSourceStrings.ShowDialog(this);
            }
        }

        private void FillTree()
        {
            // BeginUpdate and EndUpdate stop redrawing while the four levels are built. Each
            // node's Tag holds its model object, which the handlers get back with as-casts.
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            foreach (ResourceAssembly asm in lh.GetAssembliesSorted())
            {
                TreeNode asmNode = treeView.Nodes.Add(asm.NameInTree);
                asmNode.Tag = asm;
                foreach (ResourceFile rf in asm.GetResourceFilesSorted())
                {
                    TreeNode rfNode = asmNode.Nodes.Add(rf.NameInTree);
                    rfNode.Tag = rf;
                    // Strings are grouped by their translation; the "Show non-text items" box
                    // decides whether non-text items are included. Toggling it rebuilds the whole
                    // tree.
                    foreach (ResourceStringGroup group in ResourceStringGroup.SortIntoGroups(rf.ResourceStrings.ToList(), ResourceStringGroup.ProbedPropertyEn.Translation, checkShowNonText.Checked))
                    {
                        // A group node's Tag is a GroupNode, not a ResourceString, so selecting
                        // one leaves the editor empty and disabled.
                        GroupNode groupNode = new GroupNode(group.GroupName, group.ResourceStrings);
                        TreeNode gNode = rfNode.Nodes.Add(groupNode.NameInTree);
                        gNode.Tag = groupNode;
                        foreach (ResourceString rs in groupNode.ResourceStrings)
                        {
                            TreeNode rsNode = gNode.Nodes.Add(rs.NameInTree);
                            rsNode.Tag = rs;
                            // Only string nodes are colored; MarkNode needs a ResourceString in
                            // the Tag and throws on any other node.
                            MarkNode(rsNode);
                        }
                    }
                }
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// Untranslated strings are drawn in red.
        /// </summary>
        private void MarkNode(TreeNode node)
        {
            node.ForeColor = ((ResourceString)node.Tag).IsTranslated == false ? Color.Red : SystemColors.WindowText;
        }

        private void ShowString(ResourceString rs)
        {
            // The flag keeps the checkbox change below from being taken as a user click that would
            // change the string.
            updatingControls = true;
            groupString.Enabled = rs != null;
            textKey.Text = rs?.Key;
            textOriginal.Text = rs?.Value;
            // The English and old-translation boxes appear only when the string has those values.
            labelEnglish.Visible = textEnglish.Visible = rs != null && rs.HasEnglish;
            textEnglish.Text = rs?.English;
            labelOldTranslation.Visible = textOldTranslation.Visible = rs != null && rs.HasOldTranslation;
            textOldTranslation.Text = rs?.OldTranslation;
            textTranslation.Text = rs?.Translation;
            checkNoTranslationNeeded.Checked = rs != null && !rs.IsTranslationNeeded;
            listSuggestions.Items.Clear();
            if (rs != null)
            {
                // Suggestions come from lh for the original text; the null test matters because lh
                // is null on the first call from the constructor.
                listSuggestions.Items.AddRange(lh.FindSuggestions(rs.Value).ToArray());
            }
            updatingControls = false;
        }

        /// <summary>
        /// Stores a changed translation of the selected string and runs the per-string checks on
        /// it.
        /// </summary>
        private void CommitTranslation()
        {
            // A missing selection or a group, file or assembly node means there is nothing to
            // store.
            ResourceString rs = selectedNode?.Tag as ResourceString;
            // A null stored translation counts as empty, so leaving an empty box untouched does
            // not create an empty translation: stored null with box "" returns here.
            if (rs == null || textTranslation.Text == (rs.Translation ?? string.Empty))
            {
                return;
            }
            // The string leaves the suggestion pool before it changes and rejoins after, so the
            // pool holds the new text and no longer the old one.
            lh.RemoveFromSuggestions(rs);
            rs.Translation = textTranslation.Text;
            lh.AddToSuggestions(rs);
            MarkNode(selectedNode);
            // Runs the shortcut and URL checks on the new text, then warns if its leading or
            // trailing spaces differ from the original's.
            lh.RunShortcutAssistantCheck(rs, true);
            lh.RunSafeUrlAssistantCheck(rs);
            if (LocalizatorHelper.HasDifferentTrailingSpaces(rs))
            {
                MessageBox.Show("The translation and the original differ in leading or trailing spaces.", "Trailing Spaces Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts at the file used last.
            string path = AskFile(XmlFilter, Settings.Default.last_used_xml_file);
            if (path != null)
            {
                OpenXml(path);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lh == null)
            {
                return;
            }
            // A document that was never loaded or saved has no path, so Save falls back to Save
            // as.
            if (String.IsNullOrEmpty(lh.LoadedXmlFilePath))
            {
                saveAsToolStripMenuItem_Click(sender, e);
                return;
            }
            SaveXml(lh.LoadedXmlFilePath);
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lh == null)
            {
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = XmlFilter;
            saveFileDialog.FileName = lh.LoadedXmlFilePath;
            // The chosen path becomes the default for the next dialog only when the user confirms.
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveXml(saveFileDialog.FileName);
                Settings.Default.last_used_xml_file = saveFileDialog.FileName;
                Settings.Default.Save();
            }
        }

        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Fires while selectedNode still points at the old node, so the edit is stored into
            // the string it belongs to before the editor is filled with the new one.
            CommitTranslation();
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            selectedNode = e.Node;
            // Any node that is not a string shows an empty, disabled editor.
            ShowString(e.Node.Tag as ResourceString);
        }

        private void checkShowNonText_CheckedChanged(object sender, EventArgs e)
        {
            if (lh == null)
            {
                return;
            }
            // The nodes are about to be replaced, so the pending edit is stored first and the
            // selection dropped.
            CommitTranslation();
            selectedNode = null;
            FillTree();
            ShowString(null);
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            // Stores the edit without moving the selection.
            CommitTranslation();
        }

        private void buttonUseSuggestion_Click(object sender, EventArgs e)
        {
            // Only fills the text box; the text is stored at the next commit. The list's
            // double-click runs this handler too.
            if (listSuggestions.SelectedItem != null)
            {
                textTranslation.Text = (string)listSuggestions.SelectedItem;
            }
        }

        private void checkNoTranslationNeeded_CheckedChanged(object sender, EventArgs e)
        {
            ResourceString rs = selectedNode?.Tag as ResourceString;
            // Changes made by ShowString are ignored, as is any change with no string selected.
            if (updatingControls || rs == null)
            {
                return;
            }
            // Marking a string as not needing translation drops its translation, so it no longer
            // offers a suggestion.
            lh.RemoveFromSuggestions(rs);
            rs.IsTranslationNeeded = !checkNoTranslationNeeded.Checked;
            MarkNode(selectedNode);
            // Reloads the editor from the string, so the text box and suggestion list show the
            // state after the change.
            ShowString(rs);
        }

        private void textLanguage_TextChanged(object sender, EventArgs e)
        {
            if (!updatingControls)
            {
                // Only user typing reaches lh; SetDocument sets the flag while it fills the field.
                lh.Language = textLanguage.Text;
            }
        }

        private void textCopyright_TextChanged(object sender, EventArgs e)
        {
            if (!updatingControls)
            {
                lh.Copyright = textCopyright.Text;
            }
        }

        private void comboDocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!updatingControls)
            {
                // The item text, "Application" or "Web", is stored as the document type.
                lh.DocumentType = (string)comboDocumentType.SelectedItem;
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            TreeNode node = treeView.SelectedNode;
            // The Tag of any tree level can be a ResourceNode; anything else, or no selection,
            // does nothing.
            ResourceNode resourceNode = node?.Tag as ResourceNode;
            if (resourceNode == null)
            {
                return;
            }
            // The model is changed before the tree, and only then is the node detached.
            resourceNode.RemoveFromDocument();
            // The removed string is not committed when the selection moves on.
            selectedNode = null;
            node.Remove();
            // Shows whatever node the tree has selected after the removal, or clears the editor if
            // that is not a string.
            ShowString(treeView.SelectedNode?.Tag as ResourceString);
        }

        private void xmlFromDllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = AskFile("Assemblies (*.dll;*.exe)|*.dll;*.exe|All files (*.*)|*.*", Settings.Default.last_used_dll_file);
            if (path != null)
            {
                // The path is stored before generating, so the next dialog starts at it even if
                // generation fails.
                Settings.Default.last_used_dll_file = path;
                Settings.Default.Save();
                GenerateXmlFromDll(path);
            }
        }

        private void xmlFromFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string folder = AskFolder(Settings.Default.last_used_dll_source_folder);
            if (folder != null)
            {
                Settings.Default.last_used_dll_source_folder = folder;
                Settings.Default.Save();
                // Returns at once; the document appears when the background thread finishes.
                GenerateXmlFromFolder(folder);
            }
        }

        private void resxToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // No document means no dialog and no work; the same pattern guards the other tools
            // that need one.
            string folder = lh == null ? null : AskFolder(Settings.Default.last_used_resx_folder);
            if (folder != null)
            {
                Settings.Default.last_used_resx_folder = folder;
                Settings.Default.Save();
                GenerateResx(folder);
            }
        }

        private void dllsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string folder = lh == null ? null : AskFolder(Settings.Default.last_used_dll_target_folder);
            if (folder != null)
            {
                Settings.Default.last_used_dll_target_folder = folder;
                Settings.Default.Save();
                GenerateDlls(folder);
            }
        }

        private void addXmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = lh == null ? null : AskFile(XmlFilter, null);
            if (path != null)
            {
                AddXml(path);
            }
        }

        private void patchWithXmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = lh == null ? null : AskFile(XmlFilter, null);
            if (path != null)
            {
                // The count comes from PatchWithXml and is shown even when it is zero.
                int patched = PatchWithXml(path);
                MessageBox.Show(String.Format("Patched {0} strings.", patched), "Patch with XML", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void askAndFillWithAnother(LocalizatorHelper.FillWithAnotherEn variant)
        {
            // The three fill variants share one dialog and remember the file separately from the
            // Open dialog's.
            string path = lh == null ? null : AskFile(XmlFilter, Settings.Default.last_used_en_xml_file);
            if (path != null)
            {
                Settings.Default.last_used_en_xml_file = path;
                Settings.Default.Save();
                FillWithAnother(path, variant);
            }
        }

        private void exactMatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            askAndFillWithAnother(LocalizatorHelper.FillWithAnotherEn.ExactMatch);
        }

        private void similarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            askAndFillWithAnother(LocalizatorHelper.FillWithAnotherEn.Similar);
        }

        private void twoTranslationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            askAndFillWithAnother(LocalizatorHelper.FillWithAnotherEn.TwoTranslations);
        }

        private void refactoringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = lh == null ? null : AskFile("All files (*.*)|*.*", null);
            if (path != null)
            {
                ApplyRefactoringFile(path);
            }
        }

        private void fillBlankToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunOnDocument(() => lh.FillBlankTranslations());
        }

        private void swapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunOnDocument(() => LocalizatorHelper.SwapEnglishAndTranslation(lh));
        }

        private void writeReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The three check items of the shortcut-assistant menu choose whether only groups with
            // errors are reported, whether originals or translations are probed, and whether
            // non-text items are included.
            RunOnDocument(() => lh.RunShortcutAssistantCheck(onlyErrorGroupsToolStripMenuItem.Checked,
                probeOriginalsToolStripMenuItem.Checked ? ResourceStringGroup.ProbedPropertyEn.Original : ResourceStringGroup.ProbedPropertyEn.Translation,
                nonTextItemsToolStripMenuItem.Checked));
        }

        private void patchSourceStringsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lh == null)
            {
                return;
            }
            // Needs an open document, because the dialog is given its XmlDoc.
            PatchSourceStrings();
        }

        private void helpXmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // No starting folder is remembered for help folders.
            string folder = AskFolder(null, "Help folder");
            if (folder != null)
            {
                GenerateHelpXml(folder);
            }
        }

        private void helpXmlOldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The three folders are asked in turn; cancelling any dialog skips the remaining ones
            // and the generation.
            string referenceTemplate = AskFolder(null, "Reference template: the old English help");
            string referenceContent = referenceTemplate == null ? null : AskFolder(null, "Reference content: its old translation");
            string targetTemplate = referenceContent == null ? null : AskFolder(null, "Target template: the new English help");
            if (targetTemplate != null)
            {
                GenerateHelpXmlWithOldTranslations(referenceTemplate, referenceContent, targetTemplate);
            }
        }

        private void exportHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exporting needs an open document.
            string folder = lh == null ? null : AskFolder(null, "Folder for the translated help");
            if (folder != null)
            {
                ExportHelp(folder);
            }
        }

        private void rebrand(IBrand brand)
        {
            // The Settings entries change only when all three folders were chosen, and each dialog
            // starts at the folder used last for that role.
            string translatedFolder = AskFolder(Settings.Default.brand_last_translated_folder, "Translated help folder");
            string brandFolder = translatedFolder == null ? null : AskFolder(Settings.Default.brand_last_brand_folder, "Brand folder of " + brand.Name);
            string outputFolder = brandFolder == null ? null : AskFolder(Settings.Default.brand_last_output_folder, "Output folder");
            if (outputFolder != null)
            {
                Settings.Default.brand_last_translated_folder = translatedFolder;
                Settings.Default.brand_last_brand_folder = brandFolder;
                Settings.Default.brand_last_output_folder = outputFolder;
                Settings.Default.Save();
                Rebrand(brand, translatedFolder, brandFolder, outputFolder);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem generateToolStripMenuItem;
        private ToolStripMenuItem xmlFromDllToolStripMenuItem;
        private ToolStripMenuItem xmlFromFolderToolStripMenuItem;
        private ToolStripMenuItem resxToolStripMenuItem;
        private ToolStripMenuItem dllsToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem addXmlToolStripMenuItem;
        private ToolStripMenuItem patchWithXmlToolStripMenuItem;
        private ToolStripMenuItem fillWithAnotherToolStripMenuItem;
        private ToolStripMenuItem exactMatchToolStripMenuItem;
        private ToolStripMenuItem similarToolStripMenuItem;
        private ToolStripMenuItem twoTranslationsToolStripMenuItem;
        private ToolStripMenuItem refactoringToolStripMenuItem;
        private ToolStripMenuItem fillBlankToolStripMenuItem;
        private ToolStripMenuItem swapToolStripMenuItem;
        private ToolStripMenuItem shortcutAssistantToolStripMenuItem;
        private ToolStripMenuItem onlyErrorGroupsToolStripMenuItem;
        private ToolStripMenuItem probeOriginalsToolStripMenuItem;
        private ToolStripMenuItem nonTextItemsToolStripMenuItem;
        private ToolStripMenuItem writeReportToolStripMenuItem;
        private ToolStripMenuItem patchSourceStringsToolStripMenuItem;
        private ToolStripMenuItem helpDocumentationToolStripMenuItem;
        private ToolStripMenuItem helpXmlToolStripMenuItem;
        private ToolStripMenuItem helpXmlOldToolStripMenuItem;
        private ToolStripMenuItem exportHelpToolStripMenuItem;
        private ToolStripMenuItem rebrandToolStripMenuItem;
        private ToolStripSeparator generateSeparator;
        private ToolStripSeparator toolsSeparator;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusLabel;
        private TreeView treeView;
        private CheckBox checkShowNonText;
        private Button buttonRemove;
        private GroupBox groupDocument;
        private Label labelLanguage;
        private TextBox textLanguage;
        private Label labelCopyright;
        private TextBox textCopyright;
        private Label labelDocumentType;
        private ComboBox comboDocumentType;
        private GroupBox groupString;
        private Label labelKey;
        private TextBox textKey;
        private Label labelOriginal;
        private TextBox textOriginal;
        private Label labelEnglish;
        private TextBox textEnglish;
        private Label labelOldTranslation;
        private TextBox textOldTranslation;
        private Label labelTranslation;
        private TextBox textTranslation;
        private CheckBox checkNoTranslationNeeded;
        private Button buttonApply;
        private Label labelSuggestions;
        private ListBox listSuggestions;
        private Button buttonUseSuggestion;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, then lets Form dispose its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, tree, document group and string editor and wires their events. The
        /// document group starts disabled until SetDocument enables it. The shortcut-assistant
        /// items toggle on click and are read when the report is written; "Only groups with errors"
        /// starts checked. The suggestion list's double-click shares the Use suggestion handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xmlFromDllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xmlFromFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dllsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addXmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.patchWithXmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fillWithAnotherToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exactMatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.similarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twoTranslationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refactoringToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fillBlankToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.swapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shortcutAssistantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlyErrorGroupsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.probeOriginalsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nonTextItemsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeReportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.patchSourceStringsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpDocumentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpXmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpXmlOldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebrandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.treeView = new System.Windows.Forms.TreeView();
            this.checkShowNonText = new System.Windows.Forms.CheckBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.groupDocument = new System.Windows.Forms.GroupBox();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.textLanguage = new System.Windows.Forms.TextBox();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.textCopyright = new System.Windows.Forms.TextBox();
            this.labelDocumentType = new System.Windows.Forms.Label();
            this.comboDocumentType = new System.Windows.Forms.ComboBox();
            this.groupString = new System.Windows.Forms.GroupBox();
            this.labelKey = new System.Windows.Forms.Label();
            this.textKey = new System.Windows.Forms.TextBox();
            this.labelOriginal = new System.Windows.Forms.Label();
            this.textOriginal = new System.Windows.Forms.TextBox();
            this.labelEnglish = new System.Windows.Forms.Label();
            this.textEnglish = new System.Windows.Forms.TextBox();
            this.labelOldTranslation = new System.Windows.Forms.Label();
            this.textOldTranslation = new System.Windows.Forms.TextBox();
            this.labelTranslation = new System.Windows.Forms.Label();
            this.textTranslation = new System.Windows.Forms.TextBox();
            this.checkNoTranslationNeeded = new System.Windows.Forms.CheckBox();
            this.buttonApply = new System.Windows.Forms.Button();
            this.labelSuggestions = new System.Windows.Forms.Label();
            this.listSuggestions = new System.Windows.Forms.ListBox();
            this.buttonUseSuggestion = new System.Windows.Forms.Button();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.groupDocument.SuspendLayout();
            this.groupString.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.generateToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpDocumentationToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(884, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &as...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // generateToolStripMenuItem
            // 
            this.generateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xmlFromDllToolStripMenuItem,
            this.xmlFromFolderToolStripMenuItem,
            this.generateSeparator,
            this.resxToolStripMenuItem,
            this.dllsToolStripMenuItem});
            this.generateToolStripMenuItem.Name = "generateToolStripMenuItem";
            this.generateToolStripMenuItem.Text = "&Generate";
            // 
            // xmlFromDllToolStripMenuItem
            // 
            this.xmlFromDllToolStripMenuItem.Name = "xmlFromDllToolStripMenuItem";
            this.xmlFromDllToolStripMenuItem.Text = "XML from &DLL...";
            this.xmlFromDllToolStripMenuItem.Click += new System.EventHandler(this.xmlFromDllToolStripMenuItem_Click);
            // 
            // xmlFromFolderToolStripMenuItem
            // 
            this.xmlFromFolderToolStripMenuItem.Name = "xmlFromFolderToolStripMenuItem";
            this.xmlFromFolderToolStripMenuItem.Text = "XML from &folder...";
            this.xmlFromFolderToolStripMenuItem.Click += new System.EventHandler(this.xmlFromFolderToolStripMenuItem_Click);
            // 
            // resxToolStripMenuItem
            // 
            this.resxToolStripMenuItem.Name = "resxToolStripMenuItem";
            this.resxToolStripMenuItem.Text = "&RESX...";
            this.resxToolStripMenuItem.Click += new System.EventHandler(this.resxToolStripMenuItem_Click);
            // 
            // dllsToolStripMenuItem
            // 
            this.dllsToolStripMenuItem.Name = "dllsToolStripMenuItem";
            this.dllsToolStripMenuItem.Text = "D&LLs...";
            this.dllsToolStripMenuItem.Click += new System.EventHandler(this.dllsToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addXmlToolStripMenuItem,
            this.patchWithXmlToolStripMenuItem,
            this.fillWithAnotherToolStripMenuItem,
            this.refactoringToolStripMenuItem,
            this.fillBlankToolStripMenuItem,
            this.swapToolStripMenuItem,
            this.toolsSeparator,
            this.shortcutAssistantToolStripMenuItem,
            this.patchSourceStringsToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // addXmlToolStripMenuItem
            // 
            this.addXmlToolStripMenuItem.Name = "addXmlToolStripMenuItem";
            this.addXmlToolStripMenuItem.Text = "&Add XML...";
            this.addXmlToolStripMenuItem.Click += new System.EventHandler(this.addXmlToolStripMenuItem_Click);
            // 
            // patchWithXmlToolStripMenuItem
            // 
            this.patchWithXmlToolStripMenuItem.Name = "patchWithXmlToolStripMenuItem";
            this.patchWithXmlToolStripMenuItem.Text = "&Patch with XML...";
            this.patchWithXmlToolStripMenuItem.Click += new System.EventHandler(this.patchWithXmlToolStripMenuItem_Click);
            // 
            // fillWithAnotherToolStripMenuItem
            // 
            this.fillWithAnotherToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exactMatchToolStripMenuItem,
            this.similarToolStripMenuItem,
            this.twoTranslationsToolStripMenuItem});
            this.fillWithAnotherToolStripMenuItem.Name = "fillWithAnotherToolStripMenuItem";
            this.fillWithAnotherToolStripMenuItem.Text = "&Fill with another XML";
            // 
            // exactMatchToolStripMenuItem
            // 
            this.exactMatchToolStripMenuItem.Name = "exactMatchToolStripMenuItem";
            this.exactMatchToolStripMenuItem.Text = "&Exact match...";
            this.exactMatchToolStripMenuItem.Click += new System.EventHandler(this.exactMatchToolStripMenuItem_Click);
            // 
            // similarToolStripMenuItem
            // 
            this.similarToolStripMenuItem.Name = "similarToolStripMenuItem";
            this.similarToolStripMenuItem.Text = "&Similar...";
            this.similarToolStripMenuItem.Click += new System.EventHandler(this.similarToolStripMenuItem_Click);
            // 
            // twoTranslationsToolStripMenuItem
            // 
            this.twoTranslationsToolStripMenuItem.Name = "twoTranslationsToolStripMenuItem";
            this.twoTranslationsToolStripMenuItem.Text = "&Two translations...";
            this.twoTranslationsToolStripMenuItem.Click += new System.EventHandler(this.twoTranslationsToolStripMenuItem_Click);
            // 
            // refactoringToolStripMenuItem
            // 
            this.refactoringToolStripMenuItem.Name = "refactoringToolStripMenuItem";
            this.refactoringToolStripMenuItem.Text = "Apply &refactoring file...";
            this.refactoringToolStripMenuItem.Click += new System.EventHandler(this.refactoringToolStripMenuItem_Click);
            // 
            // fillBlankToolStripMenuItem
            // 
            this.fillBlankToolStripMenuItem.Name = "fillBlankToolStripMenuItem";
            this.fillBlankToolStripMenuItem.Text = "Fill &blank translations";
            this.fillBlankToolStripMenuItem.Click += new System.EventHandler(this.fillBlankToolStripMenuItem_Click);
            // 
            // swapToolStripMenuItem
            // 
            this.swapToolStripMenuItem.Name = "swapToolStripMenuItem";
            this.swapToolStripMenuItem.Text = "S&wap English and translation";
            this.swapToolStripMenuItem.Click += new System.EventHandler(this.swapToolStripMenuItem_Click);
            // 
            // shortcutAssistantToolStripMenuItem
            // 
            this.shortcutAssistantToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onlyErrorGroupsToolStripMenuItem,
            this.probeOriginalsToolStripMenuItem,
            this.nonTextItemsToolStripMenuItem,
            this.writeReportToolStripMenuItem});
            this.shortcutAssistantToolStripMenuItem.Name = "shortcutAssistantToolStripMenuItem";
            this.shortcutAssistantToolStripMenuItem.Text = "S&hortcut assistant";
            // 
            // onlyErrorGroupsToolStripMenuItem
            // 
            this.onlyErrorGroupsToolStripMenuItem.Checked = true;
            this.onlyErrorGroupsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.onlyErrorGroupsToolStripMenuItem.CheckOnClick = true;
            this.onlyErrorGroupsToolStripMenuItem.Name = "onlyErrorGroupsToolStripMenuItem";
            this.onlyErrorGroupsToolStripMenuItem.Text = "Only groups with &errors";
            // 
            // probeOriginalsToolStripMenuItem
            // 
            this.probeOriginalsToolStripMenuItem.CheckOnClick = true;
            this.probeOriginalsToolStripMenuItem.Name = "probeOriginalsToolStripMenuItem";
            this.probeOriginalsToolStripMenuItem.Text = "Probe &originals";
            // 
            // nonTextItemsToolStripMenuItem
            // 
            this.nonTextItemsToolStripMenuItem.CheckOnClick = true;
            this.nonTextItemsToolStripMenuItem.Name = "nonTextItemsToolStripMenuItem";
            this.nonTextItemsToolStripMenuItem.Text = "Include &non-text items";
            // 
            // writeReportToolStripMenuItem
            // 
            this.writeReportToolStripMenuItem.Name = "writeReportToolStripMenuItem";
            this.writeReportToolStripMenuItem.Text = "&Write report";
            this.writeReportToolStripMenuItem.Click += new System.EventHandler(this.writeReportToolStripMenuItem_Click);
            // 
            // patchSourceStringsToolStripMenuItem
            // 
            this.patchSourceStringsToolStripMenuItem.Name = "patchSourceStringsToolStripMenuItem";
            this.patchSourceStringsToolStripMenuItem.Text = "Patch &source strings...";
            this.patchSourceStringsToolStripMenuItem.Click += new System.EventHandler(this.patchSourceStringsToolStripMenuItem_Click);
            // 
            // helpDocumentationToolStripMenuItem
            // 
            this.helpDocumentationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpXmlToolStripMenuItem,
            this.helpXmlOldToolStripMenuItem,
            this.exportHelpToolStripMenuItem,
            this.rebrandToolStripMenuItem});
            this.helpDocumentationToolStripMenuItem.Name = "helpDocumentationToolStripMenuItem";
            this.helpDocumentationToolStripMenuItem.Text = "&Help documentation";
            // 
            // helpXmlToolStripMenuItem
            // 
            this.helpXmlToolStripMenuItem.Name = "helpXmlToolStripMenuItem";
            this.helpXmlToolStripMenuItem.Text = "Help &XML from folder...";
            this.helpXmlToolStripMenuItem.Click += new System.EventHandler(this.helpXmlToolStripMenuItem_Click);
            // 
            // helpXmlOldToolStripMenuItem
            // 
            this.helpXmlOldToolStripMenuItem.Name = "helpXmlOldToolStripMenuItem";
            this.helpXmlOldToolStripMenuItem.Text = "Help XML with &old translations...";
            this.helpXmlOldToolStripMenuItem.Click += new System.EventHandler(this.helpXmlOldToolStripMenuItem_Click);
            // 
            // exportHelpToolStripMenuItem
            // 
            this.exportHelpToolStripMenuItem.Name = "exportHelpToolStripMenuItem";
            this.exportHelpToolStripMenuItem.Text = "&Export translated help...";
            this.exportHelpToolStripMenuItem.Click += new System.EventHandler(this.exportHelpToolStripMenuItem_Click);
            // 
            // rebrandToolStripMenuItem
            // 
            this.rebrandToolStripMenuItem.Name = "rebrandToolStripMenuItem";
            this.rebrandToolStripMenuItem.Text = "&Rebrand help";
            // 
            // generateSeparator
            // 
            this.generateSeparator.Name = "generateSeparator";
            // 
            // toolsSeparator
            // 
            this.toolsSeparator.Name = "toolsSeparator";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 560);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(884, 22);
            this.statusStrip.TabIndex = 6;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // treeView
            // 
            this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.treeView.HideSelection = false;
            this.treeView.Location = new System.Drawing.Point(12, 31);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(320, 510);
            this.treeView.TabIndex = 1;
            this.treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // checkShowNonText
            // 
            this.checkShowNonText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkShowNonText.AutoSize = true;
            this.checkShowNonText.Location = new System.Drawing.Point(12, 551);
            this.checkShowNonText.Name = "checkShowNonText";
            this.checkShowNonText.Size = new System.Drawing.Size(125, 17);
            this.checkShowNonText.TabIndex = 2;
            this.checkShowNonText.Text = "Show non-text items";
            this.checkShowNonText.UseVisualStyleBackColor = true;
            this.checkShowNonText.CheckedChanged += new System.EventHandler(this.checkShowNonText_CheckedChanged);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonRemove.Location = new System.Drawing.Point(257, 547);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // groupDocument
            // 
            this.groupDocument.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDocument.Controls.Add(this.labelLanguage);
            this.groupDocument.Controls.Add(this.textLanguage);
            this.groupDocument.Controls.Add(this.labelCopyright);
            this.groupDocument.Controls.Add(this.textCopyright);
            this.groupDocument.Controls.Add(this.labelDocumentType);
            this.groupDocument.Controls.Add(this.comboDocumentType);
            this.groupDocument.Enabled = false;
            this.groupDocument.Location = new System.Drawing.Point(344, 27);
            this.groupDocument.Name = "groupDocument";
            this.groupDocument.Size = new System.Drawing.Size(528, 50);
            this.groupDocument.TabIndex = 4;
            this.groupDocument.TabStop = false;
            this.groupDocument.Text = "Document";
            // 
            // labelLanguage
            // 
            this.labelLanguage.AutoSize = true;
            this.labelLanguage.Location = new System.Drawing.Point(6, 22);
            this.labelLanguage.Name = "labelLanguage";
            this.labelLanguage.Size = new System.Drawing.Size(58, 13);
            this.labelLanguage.TabIndex = 0;
            this.labelLanguage.Text = "Language:";
            // 
            // textLanguage
            // 
            this.textLanguage.Location = new System.Drawing.Point(70, 19);
            this.textLanguage.Name = "textLanguage";
            this.textLanguage.Size = new System.Drawing.Size(60, 20);
            this.textLanguage.TabIndex = 1;
            this.textLanguage.TextChanged += new System.EventHandler(this.textLanguage_TextChanged);
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new System.Drawing.Point(140, 22);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(54, 13);
            this.labelCopyright.TabIndex = 2;
            this.labelCopyright.Text = "Copyright:";
            // 
            // textCopyright
            // 
            this.textCopyright.Location = new System.Drawing.Point(200, 19);
            this.textCopyright.Name = "textCopyright";
            this.textCopyright.Size = new System.Drawing.Size(140, 20);
            this.textCopyright.TabIndex = 3;
            this.textCopyright.TextChanged += new System.EventHandler(this.textCopyright_TextChanged);
            // 
            // labelDocumentType
            // 
            this.labelDocumentType.AutoSize = true;
            this.labelDocumentType.Location = new System.Drawing.Point(350, 22);
            this.labelDocumentType.Name = "labelDocumentType";
            this.labelDocumentType.Size = new System.Drawing.Size(34, 13);
            this.labelDocumentType.TabIndex = 4;
            this.labelDocumentType.Text = "Type:";
            // 
            // comboDocumentType
            // 
            this.comboDocumentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDocumentType.Items.AddRange(new object[] {
            "Application",
            "Web"});
            this.comboDocumentType.Location = new System.Drawing.Point(390, 19);
            this.comboDocumentType.Name = "comboDocumentType";
            this.comboDocumentType.Size = new System.Drawing.Size(121, 21);
            this.comboDocumentType.TabIndex = 5;
            this.comboDocumentType.SelectedIndexChanged += new System.EventHandler(this.comboDocumentType_SelectedIndexChanged);
            // 
            // groupString
            // 
            this.groupString.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupString.Controls.Add(this.labelKey);
            this.groupString.Controls.Add(this.textKey);
            this.groupString.Controls.Add(this.labelOriginal);
            this.groupString.Controls.Add(this.textOriginal);
            this.groupString.Controls.Add(this.labelEnglish);
            this.groupString.Controls.Add(this.textEnglish);
            this.groupString.Controls.Add(this.labelOldTranslation);
            this.groupString.Controls.Add(this.textOldTranslation);
            this.groupString.Controls.Add(this.labelTranslation);
            this.groupString.Controls.Add(this.textTranslation);
            this.groupString.Controls.Add(this.checkNoTranslationNeeded);
            this.groupString.Controls.Add(this.buttonApply);
            this.groupString.Controls.Add(this.labelSuggestions);
            this.groupString.Controls.Add(this.listSuggestions);
            this.groupString.Controls.Add(this.buttonUseSuggestion);
            this.groupString.Location = new System.Drawing.Point(344, 83);
            this.groupString.Name = "groupString";
            this.groupString.Size = new System.Drawing.Size(528, 487);
            this.groupString.TabIndex = 5;
            this.groupString.TabStop = false;
            this.groupString.Text = "String";
            // 
            // labelKey
            // 
            this.labelKey.AutoSize = true;
            this.labelKey.Location = new System.Drawing.Point(6, 22);
            this.labelKey.Name = "labelKey";
            this.labelKey.Size = new System.Drawing.Size(28, 13);
            this.labelKey.TabIndex = 0;
            this.labelKey.Text = "Key:";
            // 
            // textKey
            // 
            this.textKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textKey.Location = new System.Drawing.Point(100, 19);
            this.textKey.Name = "textKey";
            this.textKey.ReadOnly = true;
            this.textKey.Size = new System.Drawing.Size(420, 20);
            this.textKey.TabIndex = 1;
            // 
            // labelOriginal
            // 
            this.labelOriginal.AutoSize = true;
            this.labelOriginal.Location = new System.Drawing.Point(6, 48);
            this.labelOriginal.Name = "labelOriginal";
            this.labelOriginal.Size = new System.Drawing.Size(45, 13);
            this.labelOriginal.TabIndex = 2;
            this.labelOriginal.Text = "Original:";
            // 
            // textOriginal
            // 
            this.textOriginal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOriginal.Location = new System.Drawing.Point(100, 45);
            this.textOriginal.Multiline = true;
            this.textOriginal.Name = "textOriginal";
            this.textOriginal.ReadOnly = true;
            this.textOriginal.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textOriginal.Size = new System.Drawing.Size(420, 60);
            this.textOriginal.TabIndex = 3;
            // 
            // labelEnglish
            // 
            this.labelEnglish.AutoSize = true;
            this.labelEnglish.Location = new System.Drawing.Point(6, 114);
            this.labelEnglish.Name = "labelEnglish";
            this.labelEnglish.Size = new System.Drawing.Size(44, 13);
            this.labelEnglish.TabIndex = 4;
            this.labelEnglish.Text = "English:";
            // 
            // textEnglish
            // 
            this.textEnglish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEnglish.Location = new System.Drawing.Point(100, 111);
            this.textEnglish.Multiline = true;
            this.textEnglish.Name = "textEnglish";
            this.textEnglish.ReadOnly = true;
            this.textEnglish.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textEnglish.Size = new System.Drawing.Size(420, 45);
            this.textEnglish.TabIndex = 5;
            // 
            // labelOldTranslation
            // 
            this.labelOldTranslation.AutoSize = true;
            this.labelOldTranslation.Location = new System.Drawing.Point(6, 165);
            this.labelOldTranslation.Name = "labelOldTranslation";
            this.labelOldTranslation.Size = new System.Drawing.Size(81, 13);
            this.labelOldTranslation.TabIndex = 6;
            this.labelOldTranslation.Text = "Old translation:";
            // 
            // textOldTranslation
            // 
            this.textOldTranslation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textOldTranslation.Location = new System.Drawing.Point(100, 162);
            this.textOldTranslation.Multiline = true;
            this.textOldTranslation.Name = "textOldTranslation";
            this.textOldTranslation.ReadOnly = true;
            this.textOldTranslation.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textOldTranslation.Size = new System.Drawing.Size(420, 45);
            this.textOldTranslation.TabIndex = 7;
            // 
            // labelTranslation
            // 
            this.labelTranslation.AutoSize = true;
            this.labelTranslation.Location = new System.Drawing.Point(6, 216);
            this.labelTranslation.Name = "labelTranslation";
            this.labelTranslation.Size = new System.Drawing.Size(62, 13);
            this.labelTranslation.TabIndex = 8;
            this.labelTranslation.Text = "Translation:";
            // 
            // textTranslation
            // 
            this.textTranslation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textTranslation.Location = new System.Drawing.Point(100, 213);
            this.textTranslation.Multiline = true;
            this.textTranslation.Name = "textTranslation";
            this.textTranslation.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textTranslation.Size = new System.Drawing.Size(420, 80);
            this.textTranslation.TabIndex = 9;
            // 
            // checkNoTranslationNeeded
            // 
            this.checkNoTranslationNeeded.AutoSize = true;
            this.checkNoTranslationNeeded.Location = new System.Drawing.Point(100, 303);
            this.checkNoTranslationNeeded.Name = "checkNoTranslationNeeded";
            this.checkNoTranslationNeeded.Size = new System.Drawing.Size(135, 17);
            this.checkNoTranslationNeeded.TabIndex = 10;
            this.checkNoTranslationNeeded.Text = "No translation needed";
            this.checkNoTranslationNeeded.UseVisualStyleBackColor = true;
            this.checkNoTranslationNeeded.CheckedChanged += new System.EventHandler(this.checkNoTranslationNeeded_CheckedChanged);
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApply.Location = new System.Drawing.Point(445, 299);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 11;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // labelSuggestions
            // 
            this.labelSuggestions.AutoSize = true;
            this.labelSuggestions.Location = new System.Drawing.Point(6, 332);
            this.labelSuggestions.Name = "labelSuggestions";
            this.labelSuggestions.Size = new System.Drawing.Size(68, 13);
            this.labelSuggestions.TabIndex = 12;
            this.labelSuggestions.Text = "Suggestions:";
            // 
            // listSuggestions
            // 
            this.listSuggestions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listSuggestions.Location = new System.Drawing.Point(100, 332);
            this.listSuggestions.Name = "listSuggestions";
            this.listSuggestions.Size = new System.Drawing.Size(420, 117);
            this.listSuggestions.TabIndex = 13;
            this.listSuggestions.DoubleClick += new System.EventHandler(this.buttonUseSuggestion_Click);
            // 
            // buttonUseSuggestion
            // 
            this.buttonUseSuggestion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUseSuggestion.Location = new System.Drawing.Point(405, 455);
            this.buttonUseSuggestion.Name = "buttonUseSuggestion";
            this.buttonUseSuggestion.Size = new System.Drawing.Size(115, 23);
            this.buttonUseSuggestion.TabIndex = 14;
            this.buttonUseSuggestion.Text = "Use suggestion";
            this.buttonUseSuggestion.UseVisualStyleBackColor = true;
            this.buttonUseSuggestion.Click += new System.EventHandler(this.buttonUseSuggestion_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 582);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.groupString);
            this.Controls.Add(this.groupDocument);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.checkShowNonText);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormMain";
            this.Text = "telriLio";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.groupDocument.ResumeLayout(false);
            this.groupDocument.PerformLayout();
            this.groupString.ResumeLayout(false);
            this.groupString.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
