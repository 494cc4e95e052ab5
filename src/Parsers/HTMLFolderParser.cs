/*
 * Finds every .html, .htm and .fltoc file under a root folder and exports each one's translatable
 * texts as XML. GetFilesToTranslate walks the folder tree depth-first and appends to FoundFiles,
 * skipping folders whose path ends in ".svn". Parse then gives each FolderFilePair a Namespace,
 * which is its path relative to the root with '/' separators. Parse(XmlTextWriter) runs an
 * HTMLParser on every found file and writes one resource-file element per file, holding the Base64
 * template and the key/value pairs. FoundFiles is only appended to, so each further call to Parse
 * adds the same files again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace telriLio.Parsers
{
    public class HTMLFolderParser
    {
        /// <summary>
        /// Root of the walk, and also the prefix that CreateNamespace strips from each file path.
        /// </summary>
        public string FolderPath { get; set; }
        public int HtmlFileCount { get; set; }

        /// <summary>
        /// For each folder, holds its .html files, then its .htm files, then its .fltoc files,
        /// followed by the entries of its subfolders.
        /// </summary>
        public List<FolderFilePair> FoundFiles = new List<FolderFilePair>();

        public HTMLFolderParser(string FolderPath)
        {
            this.FolderPath = FolderPath;
        }

        public void Parse()
        {
            GetFilesToTranslate(FolderPath);

            foreach (var ffpair in FoundFiles)
            {
                ffpair.CreateNamespace(FolderPath);
            }
        }

        /// <summary>
        /// Writes a run of sibling resource-file elements with no enclosing element, so the caller
        /// supplies any root element around them.
        /// </summary>
        public void Parse(XmlTextWriter writer)
        {
            Parse();
            foreach (var ffpair in FoundFiles)
            {
                HTMLParser parser = new HTMLParser(Path.Combine(ffpair.FolderName, ffpair.FileName));
                // HTMLParser.Parse returns an empty string for every file it finishes, so each
                // such file is written; read or XML exceptions are not caught here and end the
                // export.
                if (String.IsNullOrEmpty(parser.Parse()))
                {
                    writer.WriteStartElement("resource-file");
                    // The filename attribute carries the relative Namespace, such as "a/x.htm",
                    // not the disk path.
                    writer.WriteAttributeString("filename", ffpair.Namespace);
                    writer.WriteElementString("file-template", parser.GetBase64Template());
                    foreach (KeyValuePair<string, string> val in parser.Values)
                    {
                            writer.WriteStartElement("resource-string");
                            writer.WriteElementString("key", val.Key);
                            writer.WriteElementString("value", val.Value);
                            writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
        }

        private bool IsTOCProject()
        {
            return false;
        }

        public void GetFilesToTranslate(string folderPath)
        {
            string[] htmlFiles = Directory.GetFiles(folderPath, "*.html");
            // On Windows a three-letter extension pattern also matches longer extensions, so the
            // .html files found above are left out here.
            string[] htmFiles = Directory.GetFiles(folderPath, "*.htm").Where(f => Path.GetExtension(f).Equals(".htm", StringComparison.OrdinalIgnoreCase)).ToArray();
            string[] tocFiles = Directory.GetFiles(folderPath, "*.fltoc");
            foreach (var f in htmlFiles)
            {
                FoundFiles.Add(new FolderFilePair { FileName = Path.GetFileName(f), FolderName = folderPath });
            }
            foreach (var f in htmFiles)
            {
                FoundFiles.Add(new FolderFilePair { FileName = Path.GetFileName(f), FolderName = folderPath });
            }
            foreach (var f in tocFiles)
            {
                FoundFiles.Add(new FolderFilePair { FileName = Path.GetFileName(f), FolderName = folderPath });
            }

            string[] Folders = Directory.GetDirectories(folderPath);
            foreach (var folder in Folders)
            {
                // The test is case-sensitive and made on the full path, so a folder named "x.svn"
                // is skipped with its whole subtree, while ".SVN" is not.
                if (!folder.EndsWith(".svn"))
                    GetFilesToTranslate(folder);
            }
        }
    }

    public class FolderFilePair
    {
        public string FileName { get; set; }
        public string FolderName { get; set; }
        public string Namespace { get; set; }

        public void CreateNamespace(string root)
        {
            // Separators are unified to '/' on both sides so the prefix test matches, e.g. root
            // "C:\h" or "C:\h\" and file "C:\h\a\x.htm" give "a/x.htm".
            root = root.Replace(Path.DirectorySeparatorChar, '/').TrimEnd('/');
            Namespace = Path.Combine(FolderName, FileName).Replace(Path.DirectorySeparatorChar, '/');
            // StartsWith here is case-sensitive; when the root is not a prefix of the file path,
            // Namespace keeps the full '/'-separated path.
            if (Namespace.StartsWith(root))
                Namespace = Namespace.Substring(root.Length + 1, Namespace.Length - root.Length - 1);
        }

        /// <summary>
        /// Gives the full disk path, the same form HTMLParser is given in Parse(XmlTextWriter).
        /// </summary>
        public override string ToString()
        {
            return Path.Combine(FolderName, FileName);
        }
    }
}
