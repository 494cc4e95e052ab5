/*
 * Builds one FileTuple per page listed in the target project's table of contents, then attaches
 * the matching reference template and reference content paths. Each of the three roots must hold
 * its own TOC file, whose nested TocEntry Link attributes give the relative page paths. A
 * reference page is attached to the first target tuple whose path ends with it. A single shared
 * instance is handed out through Instance; its three root properties are set before Build, and
 * WriteToXml then emits one resource-file element per tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace telriLio.Documentation
{
    public class FileTupleMaker
    {
        /// <summary>
        /// Resolved relative to each root; Build throws if any root lacks this file.
        /// </summary>
        private const string TOC_PROJECT = @"Project\TOCs\Primary TOC.fltoc";

        private static FileTupleMaker _Instance;

        public string ReferenceTemplate { get; set; }
        public string ReferenceContent { get; set; }
        public string TargetTemplate { get; set; }
        public List<FileTuple> Files { get; set; }

        /// <summary>
        /// Created lazily on first access and reused afterwards, so every caller shares the same
        /// roots and Files.
        /// </summary>
        public static FileTupleMaker Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FileTupleMaker();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Files is replaced on every call; reference pages with no matching target page are
        /// dropped.
        /// </summary>
        public void Build()
        {
            List<string> refTempFiles = GetAllFiles(ReferenceTemplate);
            List<string> refContFiles = GetAllFiles(ReferenceContent);
            
            List<string> targetFiles = GetAllFiles(TargetTemplate);

            Files = new List<FileTuple>();
            
            foreach (string file in targetFiles)
            {
                // Target tuples start with empty reference paths, which FileTuple treats as
                // absent.
                Files.Add(new FileTuple(String.Empty, string.Empty, System.IO.Path.Combine(TargetTemplate, file)));
            }
            foreach (string file in refContFiles)
            {
                // Matching is a case-insensitive suffix test, so a short relative path can also
                // match a longer target path that ends the same way. The first such tuple in TOC
                // order wins, and a later reference page matching the same tuple replaces the
                // earlier path.
                if (Files.Exists(f => f.TargetTemplate.EndsWith(file, StringComparison.CurrentCultureIgnoreCase)))
                {
                    foreach (FileTuple ft in Files)
                    {
                        if (ft.TargetTemplate.EndsWith(file, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ft.ReferenceContent = System.IO.Path.Combine(ReferenceContent, file);
                            break;
                        }
                    }
                      
                }
            }
            foreach (string file in refTempFiles)
            {
                if (Files.Exists(f => f.TargetTemplate.EndsWith(file, StringComparison.CurrentCultureIgnoreCase)))
                {
                    foreach (FileTuple ft in Files)
                    {
                        if (ft.TargetTemplate.EndsWith(file, StringComparison.CurrentCultureIgnoreCase))
                        {
                            ft.ReferenceTemplate = System.IO.Path.Combine(ReferenceTemplate, file);
                            break;
                        }
                    }

                }
            }
        }

        private List<string> GetAllFiles(string folder)
        {
            if (!System.IO.File.Exists(System.IO.Path.Combine(folder, TOC_PROJECT)))
            {
                throw new Exception(string.Format("TOC Project file not exists : {0}", System.IO.Path.Combine(folder, TOC_PROJECT)));
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(System.IO.Path.Combine(folder, TOC_PROJECT));
            List<string> files = GetAllFiles(xmlDoc);
            // The TOC file itself is listed too, so it gets its own tuple and is paired across the
            // roots.
            files.Add(TOC_PROJECT);
            return files;
        }

        private List<string> GetAllFiles(XmlDocument xmlDoc)
        {
            List<string> list = new List<string>();

            foreach (XmlNode node in xmlDoc.SelectNodes("CatapultToc/TocEntry"))
            {
                AddFiles(node, list);
            }
            return list;
        }

        private void AddFiles(XmlNode node, List<string> list)
        {
            // Links are stored with leading and trailing slashes or backslashes removed, each one
            // only once, before the method descends depth-first into the child TocEntry nodes.
            if (node.Attributes["Link"] != null &&
                !string.IsNullOrEmpty(node.Attributes["Link"].Value) &&
                !list.Contains(node.Attributes["Link"].Value.Trim('/', '\\')))
                list.Add(node.Attributes["Link"].Value.Trim('/', '\\'));

            foreach (XmlNode child in node.SelectNodes("TocEntry"))
            {
                AddFiles(child, list);
            }
        }

        public void WriteToXml(XmlTextWriter writer)
        {
            // Requires Build, and each tuple's MakeTemplatePair and IntersectReferenceContent, to
            // have run first.
            List<FileTuple> existingFiles = new List<FileTuple>();
            foreach (FileTuple file in Files)
            {
                if (!string.IsNullOrEmpty(file.TargetTemplate))
                    existingFiles.Add(file);
            }

            foreach (FileTuple file in existingFiles)
            {
                writer.WriteStartElement("resource-file");
                // Every stored path starts with TargetTemplate, less any trailing separator, plus
                // one separator. The result is written with '/' separators whatever the platform.
                string newTargetTemplate = file.TargetTemplate.Substring(TargetTemplate.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).Length + 1);

                // For a TargetTemplate of out\ and a tuple path of out\Topics\a.htm, the trimmed
                // root has length 3, so the substring starts at 4 and gives Topics\a.htm, which is
                // then written as Topics/a.htm.
                newTargetTemplate = newTargetTemplate.Replace(System.IO.Path.DirectorySeparatorChar, '/');
                newTargetTemplate = newTargetTemplate.Replace(System.IO.Path.AltDirectorySeparatorChar, '/');

                writer.WriteAttributeString("filename", newTargetTemplate);
                file.WriteToXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
