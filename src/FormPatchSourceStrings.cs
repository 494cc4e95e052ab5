/*
 * Writes translations from an XML translation document back into the .resx files under a project
 * folder. The OK handler checks the typed folder and calls patchAll. patchAll first walks the
 * folder tree through GetResxFiles and maps each resx file to a "namespace.class" key, which it
 * reads from a C# source file next to it. It then matches each resource-file element of the
 * translation document to a key and overwrites the value of each matching data entry. The dialog
 * reports how many strings changed and closes only when that number is above zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace telriLio
{
    public class FormPatchSourceStrings : Form
    {
        /// <summary>
        /// Private copy of the translation document, cloned in the constructor, so later edits to
        /// the caller's document don't reach this dialog.
        /// </summary>
        private XmlDocument xml;
        public FormPatchSourceStrings(XmlDocument xml)
        {
            this.InitializeComponent();
            this.xml = (XmlDocument)xml.Clone();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only emptiness is checked here. A folder that doesn't exist surfaces as
            // DirectoryNotFoundException from the file walk in patchAll and is reported by the
            // catch below; other exceptions are not caught here.
            string rootPath = textPath.Text;
            if(String.IsNullOrEmpty(rootPath))
            {
                MessageBox.Show("Please enter zaltaVik project folder.", "Folder not specified", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                int patchedStringCount = patchAll(rootPath);
                // Zero means no translation string matched a data entry, so the dialog stays open
                // and another folder can be tried.
                if (patchedStringCount > 0)
                {
                    MessageBox.Show(String.Format("Successfully patched {0} strings.", patchedStringCount), "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.Close();
                }
                else
                {
                    MessageBox.Show(String.Format("Didn't find any strings for patching. Perhaps you chose a wrong folder, or entered an empty translation file?"), "Nothing to patch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch(DirectoryNotFoundException)
            {
                MessageBox.Show("The zaltaVik folder you entered doesn't exist.", "Folder not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the number of resx values overwritten, in two phases: build resxFilesToBePatched
        /// from the source files, then apply the translation document to the files in that map.
        /// </summary>
        private int patchAll(string rootPath)
        {
            IEnumerable<string> files = GetResxFiles(rootPath);
            Dictionary<string, string> resxFilesToBePatched = new Dictionary<string, string>();
            int patchedStringsCount = 0;
            foreach (string file in files)
            {
                // Splits on the last backslash: for "C:\p\Form1.resx", dir is "C:\p\" and
                // resxFileName is "Form1".
                string dir = file.Substring(0, file.LastIndexOf("\\") + 1);
                string resxFileName = file.Substring(file.LastIndexOf("\\") + 1, file.LastIndexOf(".resx") - file.LastIndexOf("\\") - 1);

                string sourceCodeFile = "";
                bool foundSourceCodeFile = true;
                // Lookup order is X.designer.cs, X.Designer.cs, X.cs, then, for a name containing
                // "-resources", the part before its last occurrence plus .cs, so
                // "Main-resources.resx" pairs with "Main.cs". A resx with none of these never
                // enters the map.
                if (File.Exists(dir + resxFileName + ".designer.cs"))
                {
                    sourceCodeFile = dir + resxFileName + ".designer.cs";
                }
                else if (File.Exists(dir + resxFileName + ".Designer.cs"))
                {
                    sourceCodeFile = dir + resxFileName + ".Designer.cs";
                }
                else if (File.Exists(dir + resxFileName + ".cs"))
                {
                    sourceCodeFile = dir + resxFileName + ".cs";
                }
                else if (resxFileName.LastIndexOf("-resources") != -1 && File.Exists(dir + resxFileName.Substring(0, resxFileName.LastIndexOf("-resources")) + ".cs"))
                {
                    sourceCodeFile = dir + resxFileName.Substring(0, resxFileName.LastIndexOf("-resources")) + ".cs";
                }
                else //no source file found
                {
                    foundSourceCodeFile = false;
                }
                if (foundSourceCodeFile)
                {
                    StreamReader sr = new StreamReader(sourceCodeFile);
                    string content = sr.ReadToEnd();
                    sr.Close();
                    // Takes the text after the first "namespace " keyword, so "namespace
                    // Foo.Bar\r\n{" gives "Foo.Bar".
                    int namespaceStart = content.IndexOf("namespace ") + "namespace ".Length;
                    int namespaceEnd = content.IndexOfAny(new[] { '\r', '\n' }, namespaceStart);
                    // The name ends at the first line break, CRLF or LF, or space, whichever comes
                    // first.
                    if (namespaceEnd == -1 || content.IndexOf(" ", namespaceStart) < namespaceEnd)
                    {
                        namespaceEnd = content.IndexOf(" ", namespaceStart);
                    }
                    string resxNamespace = content.Substring(namespaceStart, namespaceEnd - namespaceStart);

                    // Scans each "class " occurrence after the namespace name and accepts the
                    // first whose line is not commented out. The span since the previous search
                    // point must hold a line break after its last "//". "public partial class
                    // Form1" on a fresh line passes, "// class Foo" fails, and so does a second
                    // "class " on the same line as a rejected one, because its span has no line
                    // break.
                    bool foundClass = false;
                    int classNameBeginningStart = namespaceEnd;
                    int classNameStart = 0;
                    while (!foundClass && content.IndexOf("class ", classNameBeginningStart) != -1)
                    {
                        int classSearchEnd = content.IndexOf("class ", classNameBeginningStart) + "class ".Length;
                        string lineC = content.Substring(classNameBeginningStart, classSearchEnd - classNameBeginningStart);
                        if (lineC.LastIndexOf("\n") > lineC.LastIndexOf("//"))
                        {
                            classNameStart = content.IndexOf("class ", classNameBeginningStart) + "class ".Length;
                            foundClass = true;
                        }
                        classNameBeginningStart = classSearchEnd;
                    }

                    // First fix namespace and class name
                    if (foundClass)
                    {
                    
                        // The class name ends the same way as the namespace, at the first line
                        // break or space: "class Form1 : Form" gives "Form1", making the key
                        // "Foo.Bar.Form1".
                        int classNameEnd = content.IndexOfAny(new[] { '\r', '\n' }, classNameStart);
                        if (classNameEnd == -1 || content.IndexOf(" ", classNameStart) < classNameEnd)
                        {
                            classNameEnd = content.IndexOf(" ", classNameStart);
                        }
                        string resxClassName = content.Substring(classNameStart, classNameEnd - classNameStart);
                        string key = resxNamespace + "." + resxClassName;
                        if (!resxFilesToBePatched.ContainsKey(key)) // if there are several resx files with the same namespace.classname (for example differect languages, add only the first one
                            resxFilesToBePatched.Add(key, file);
                    }
                }
            }
            foreach (XmlNode node in xml.SelectNodes("//resource-file"))
            {
                // Only non-empty resource-file elements are patched, wherever they stand in the
                // document.
                if (!node.HasChildNodes || node.Name != "resource-file")
                {
                    continue;
                }
                string filename = node.Attributes["filename"].Value;
                // Drops the last ten characters, the length of ".resources", so
                // "Foo.Bar.Form1.resources" becomes "Foo.Bar.Form1", the key form built in the
                // first phase.
                string resxKey = filename.Substring(0, filename.Length - 10);
                if (!resxFilesToBePatched.ContainsKey(resxKey))
                {
                    continue; //this resx file is present in translation but was not found in Designer.cs
                }
                bool wasPatched = false;
                string resxFileName = resxFilesToBePatched[resxKey];
                XmlDocument resxXml = new XmlDocument();
                // With no resolver, external resources referenced by the resx are not fetched
                // while it loads.
                resxXml.XmlResolver = null;
                using FileStream resxFile = new FileStream(resxFileName, FileMode.Open, FileAccess.Read);
                resxXml.Load(resxFile);
                resxFile.Close();
                // Only the resource-string elements are read; a document loaded with its
                // whitespace kept has whitespace nodes between them.
                foreach (XmlNode resourceString in node.SelectNodes("resource-string"))
                {
                    // A string is skipped when LocalizatorHelper.ShowKey rejects its key for this
                    // file, when it carries a no-translation-needed attribute, or when it has no
                    // translation element.
                    if (!LocalizatorHelper.ShowKey(filename, resourceString["key"].InnerText, false) ||
                        resourceString.Attributes["no-translation-needed"] != null ||
                        resourceString["translation"] == null)
                    {
                        continue;
                    }
                    string keyValue = resourceString["key"].InnerText;
                    XmlNode valueNode = null;
                    // Only the first data entry with this name and a value child receives the
                    // translation; entries without a value child are passed over.
                    foreach (XmlNode dataNode in resxXml.SelectNodes("/root/data"))
                    {
                        if (dataNode.Attributes["name"] != null && dataNode.Attributes["name"].Value == keyValue && dataNode["value"] != null)
                        {
                            valueNode = dataNode["value"];
                            break;
                        }
                    }
                    if (valueNode == null)
                    {
                        continue;
                    }
                    valueNode.InnerText = resourceString["translation"].InnerText;

                    patchedStringsCount++;
                    wasPatched = true;
                }

                // Files where no value changed are not rewritten. FileMode.Create truncates the
                // file, so the whole resx is replaced by the edited document.
                if(wasPatched)
                {
                    //save resxXml
                    FileStream resxFileOut = new FileStream(resxFileName, FileMode.Create, FileAccess.Write);
                    resxXml.Save(resxFileOut);
                    resxFileOut.Close();
                }
            }

            return patchedStringsCount;
        }

        /// <summary>
        /// Lazy and depth-first: yields the .resx files of path itself, then those of each
        /// subfolder in turn. Nothing runs until enumeration starts, so a missing folder throws
        /// inside patchAll's loop, not at this call.
        /// </summary>
        public static IEnumerable<string> GetResxFiles(string path) //returns resx files recursively
        {
            foreach (string file in Directory.GetFiles(path, "*.resx"))
            {
                yield return file;
            }

            foreach (string dir in Directory.GetDirectories(path))
            {
                foreach (string file in GetResxFiles(dir))
                {
                    yield return file;
                }
            }
        }

        /// <summary>
        /// Copies the chosen folder into textPath only on OK; cancelling keeps whatever path was
        /// typed.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            DialogResult dr = folderBrowserDialog.ShowDialog(this);
            if (dr == DialogResult.OK)
            {
                textPath.Text = folderBrowserDialog.SelectedPath;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label labelChoose;
        private Button buttonOK;
        private TextBox textPath;
        private Button buttonBrowse;
        private Button buttonCancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the dialog's controls. OK and Browse are wired to their handlers here; Cancel has
        /// no handler and closes a modally shown form through its DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelChoose = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textPath = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelChoose
            // 
            this.labelChoose.AutoSize = true;
            this.labelChoose.Location = new System.Drawing.Point(12, 20);
            this.labelChoose.Name = "labelChoose";
            this.labelChoose.Size = new System.Drawing.Size(155, 13);
            this.labelChoose.TabIndex = 0;
            this.labelChoose.Text = "Choose root folder of zaltaVik:";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(211, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textPath
            // 
            this.textPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textPath.Location = new System.Drawing.Point(15, 45);
            this.textPath.Name = "textPath";
            this.textPath.Size = new System.Drawing.Size(190, 20);
            this.textPath.TabIndex = 2;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowse.Location = new System.Drawing.Point(211, 43);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 3;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(130, 88);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormPatchSourceStrings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 120);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.textPath);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelChoose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPatchSourceStrings";
            this.Text = "Patch source strings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
