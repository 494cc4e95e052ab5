/*
 * Splits an XML-formed help page or .fltoc table of contents into a template and a set of
 * translatable texts, and rebuilds a file from them. Parse reads the file with XmlReader and
 * writes one indented line per tag into Template. Each run of text is replaced by a placeholder
 * "#key#", and the text goes into Values under that key. Recontruct takes an exported node and
 * swaps each placeholder for its translation or its original value. Keys come from GetUniqueName,
 * which reads the static counter and lastElement, so numbering is shared by all instances in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.Serialization;
using System.Security;

namespace telriLio.Parsers
{
    public class HTMLParser
    {
        //starting index for generated keys
        private static int uniqueIdx = 10000;
        /// <summary>
        /// In ParseHTML this holds the last block element opened; in ParseTOC it holds the last
        /// element of any kind. GetUniqueName builds the name part of each key from it.
        /// </summary>
        private static string lastElement = string.Empty;
        /// <summary>
        /// Refilled on every GetUniqueName call; it maps common tag names to readable key parts.
        /// </summary>
        private static Dictionary<string, string> knownTags = new Dictionary<string, string>();

        public string FullFileName { get; set; }

        public StringBuilder Template { get; set; }
        public Dictionary<string, string> Values { get; set; }

        /// <summary>
        /// These inline tags stay as markup inside a translatable text instead of getting their own
        /// template lines. Names are lower-cased before matching, so &lt;B&gt; counts too.
        /// </summary>
        List<string> safeTags = new List<string> { "a", "i", "b" };

        #region Public

        public HTMLParser(string FileName)
        {
            this.FullFileName = FileName;

            Template = new StringBuilder();
            Values = new Dictionary<string, string>();
        }


        /// <summary>
        /// Returns Base64 encoded string of template
        /// </summary>
        public string GetBase64Template()
        {
            // Recontruct decodes with UTF-32 as well, so both sides must change together.
            return Convert.ToBase64String(Encoding.UTF32.GetBytes(Template.ToString()));
        }

        /// <summary>
        /// The TOC path is chosen only for names ending in ".fltoc", and the match is
        /// case-sensitive. Both paths return an empty string; failures surface as exceptions.
        /// </summary>
        public string Parse()
        {
            if (FullFileName.EndsWith(".fltoc"))
                return ParseTOC();
            return ParseHTML();
        }

        /// <summary>
        /// gatheredText collects the text of the current block, with any inline a/i/b tags written
        /// into it. addContent is set once an inline tag is seen. The text is flushed to a
        /// placeholder when the next block element starts or a block element ends. For example,
        /// &lt;p&gt;Click &lt;b&gt;here&lt;/b&gt; now&lt;/p&gt; gathers "Click &lt;b&gt; here
        /// &lt;/b&gt; now". With the counter at 10000, the template gets the &lt;p&gt; line, then
        /// "#10000_paragraph.Text#", then the &lt;/p&gt; line.
        /// </summary>
        private string ParseHTML()
        {
            bool addContent = false;
            string gatheredText = string.Empty;
            using (XmlReader reader = XmlReader.Create(FullFileName))
            {
                while (reader.Read())
                {
                    // Only element, end element, text and XML declaration nodes reach the
                    // template, so comments and other node kinds are not kept.
                    if (reader.NodeType == XmlNodeType.Whitespace)
                        continue;
                    switch (reader.NodeType)
                    {
                        case (XmlNodeType.Element):
                            {
                                if (safeTags.Contains(reader.Name.ToLower()))
                                {
                                    addContent = true;
                                    // The inline tag is padded with spaces; AddGatheredText later
                                    // collapses each run of whitespace to one space.
                                    gatheredText += reader.IsEmptyElement ? String.Format(" <{0}{1}/> ", reader.Name, GetAttribute(reader)) : String.Format(" <{0}{1}> ", reader.Name, GetAttribute(reader));
                                }
                                else
                                {
                                    addContent = false;
                                    // Text gathered before a nested block element becomes its own
                                    // value and placeholder, as text before an end tag does.
                                    if (!string.IsNullOrEmpty(gatheredText))
                                        AddGatheredText(gatheredText, reader.Depth);
                                    gatheredText = string.Empty;
                                    // This is set only after the flush above, so pending text is
                                    // keyed by the element it came from.
                                    lastElement = reader.Name;
                                    if (reader.IsEmptyElement)
                                        Template.AppendLine(String.Format("{1}<{0}{2}/>", reader.Name, GetTabShift(reader.Depth), GetAttribute(reader)));
                                    else
                                        Template.AppendLine(String.Format("{1}<{0}{2}>", reader.Name, GetTabShift(reader.Depth), GetAttribute(reader)));
                                }
                                break;
                            }
                        case (XmlNodeType.EndElement):
                            {
                                // While addContent is set, gatheredText holds at least the opening
                                // inline tag, so the flush below never records an empty value.
                                if (addContent)
                                {
                                    if (safeTags.Contains(reader.Name.ToLower()))
                                    {
                                        gatheredText += String.Format(" </{0}> ", reader.Name);
                                    }
                                    else
                                    {
                                        AddGatheredText(gatheredText, reader.Depth);
                                        gatheredText = string.Empty;
                                        addContent = false;
                                        Template.AppendLine(String.Format("{1}</{0}>", reader.Name, GetTabShift(reader.Depth)));
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(gatheredText))
                                    {
                                        AddGatheredText(gatheredText, reader.Depth);
                                        gatheredText = string.Empty;
                                    }
                                    Template.AppendLine(String.Format("{1}</{0}>", reader.Name, GetTabShift(reader.Depth)));
                                }
                                break;
                            }
                        case XmlNodeType.Text:
                            {
                                if (string.IsNullOrEmpty(reader.Value.Trim()))
                                    continue;
                                Regex Rgx = new Regex(@"\s+");
                                // Entities that the reader unescaped are escaped again, since the
                                // text is pasted back into markup. The inline tags added above
                                // stay raw so they remain markup. Whitespace runs inside the text
                                // become one space.
                                gatheredText += SecurityElement.Escape(Rgx.Replace(reader.Value.Trim(), " "));
                                break;
                            }
                        case (XmlNodeType.XmlDeclaration):
                            {
                                // reader.Value holds the declaration's content, such as version
                                // and encoding, without the <?xml and ?> delimiters.
                                Template.AppendLine(String.Format("<?xml {0} ?>", reader.Value));
                                break;
                            }
                    }
                }
                reader.Close();
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the gathered text as a value and puts its placeholder "#key#" in the template,
        /// where it is replaced on rebuild.
        /// </summary>
        private void AddGatheredText(string gatheredText, int depth)
        {
            string newTag = GetUniqueName();
            Template.AppendLine(String.Format("{1}#{0}#", newTag, GetTabShift(depth)));

            Regex Rgx = new Regex(@"\s+");
            string value = Rgx.Replace(gatheredText.Trim(), " ");
            Values.Add(newTag, value);
        }

        /// <summary>
        /// Every element becomes a template line, with no inline handling. Only the Title attribute
        /// and non-blank text nodes become values.
        /// </summary>
        private string ParseTOC()
        {
            using (XmlReader reader = XmlReader.Create(FullFileName))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case (XmlNodeType.Element):
                            {
                                // This is set before GetAttribute runs, so a Title placeholder is
                                // keyed by its own element's name.
                                lastElement = reader.Name;
                                if (!reader.IsEmptyElement)
                                    Template.AppendLine(String.Format("{1}<{0}{2}>", reader.Name, GetTabShift(reader.Depth), GetAttribute(reader, "Title")));
                                else
                                    Template.AppendLine(String.Format("{1}<{0}{2}/>", reader.Name, GetTabShift(reader.Depth), GetAttribute(reader, "Title")));
                                break;
                            }
                        case (XmlNodeType.EndElement):
                            {
                                Template.AppendLine(String.Format("{1}</{0}>", reader.Name, GetTabShift(reader.Depth)));
                                break;
                            }
                        case (XmlNodeType.Text):
                            {
                                if (!string.IsNullOrEmpty(reader.Value.Trim()))
                                {
                                    // Re-escaped as in ParseHTML, since the value is pasted back
                                    // into markup on rebuild.
                                    AddGatheredText(SecurityElement.Escape(reader.Value), reader.Depth);
                                }
                                break;
                            }
                        case (XmlNodeType.XmlDeclaration):
                            {
                                Template.AppendLine(String.Format("<?xml {0} ?>", reader.Value));
                                break;
                            }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get indentation, for better output result
        /// </summary>
        /// <param name="depth"></param>
        private string GetTabShift(int depth)
        {
            // Adds one tab per depth level; a depth of zero or less gives an empty string.
            StringBuilder result = new StringBuilder();
            while (depth > 0)
            {
                result.Append("\t");
                depth--;
            }
            return result.ToString();
        }

        #endregion


        #region Static Turn Around Functions

        /// <summary>
        /// Each call uses one number from the shared counter. With lastElement "li" and the counter
        /// at 10005, the key is "10005_listItem.Text". A name missing from the table is used as it
        /// stands, as in "10006_td.Text".
        /// </summary>
        public static string GetUniqueName()
        {
            knownTags = new Dictionary<string, string> {
                { "p" , "paragraph" } ,
                { "MadCap:keyword" , "keyword" } ,
                { "li" , "listItem" },
                { "h1" , "header1" },
                { "h2" , "header2" },
                { "h3" , "header3" },
                { "h4" , "header4" },
                { "h5" , "header5" },
                { "h6" , "header6" }
            };

            return String.Format("{1}_{0}.Text", knownTags.ContainsKey(lastElement) ? knownTags[lastElement] : lastElement, uniqueIdx++);
        }

        /// <summary>
        /// Return all Attribute names and values from element. eg : &lt;Table Name="MAX"&gt;
        /// </summary>
        /// <param name="reader"></param>
        private string GetAttribute(XmlReader reader)
        {
            // Copies each attribute, namespace declarations included, as name="value" with the
            // value re-escaped.
            StringBuilder result = new StringBuilder();

            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    result.Append(String.Format(" {0}=\"{1}\"", reader.Name, SecurityElement.Escape(reader.Value)));
                }
                // Moves the reader back from its last attribute to the element, so the next Read
                // and any property reads start from the element.
                reader.MoveToElement();
            }

            return result.ToString();
        }

        /// <summary>
        /// Works like GetAttribute(reader), except that the attribute named lookat (case-sensitive)
        /// is replaced by a placeholder and its value is stored in Values.
        /// </summary>
        private string GetAttribute(XmlReader reader, string lookat)
        {
            StringBuilder result = new StringBuilder();

            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    // In TOC files only the Title attribute becomes translatable; other attributes
                    // are copied unchanged. Both are re-escaped, as the reader unescaped them.
                    if (reader.Name.Equals(lookat))
                    {
                        string tag = GetUniqueName();
                        result.Append(String.Format(" {0}=\"#{1}#\"", reader.Name, tag));
                        Values.Add(tag, SecurityElement.Escape(reader.Value));
                    }
                    else
                    {
                        result.Append(String.Format(" {0}=\"{1}\"", reader.Name, SecurityElement.Escape(reader.Value)));
                    }
                }
                reader.MoveToElement();
            }

            return result.ToString();
        }

        /// <summary>
        /// Expects a node in the shape HTMLFolderParser writes: a file-template child holding the
        /// Base64 UTF-32 template, plus resource-string children with key and value. A translation
        /// child, when present, is used instead of value. A key that appears twice makes values.Add
        /// throw.
        /// </summary>
        public static string Recontruct(XmlNode fileNode)
        {
            string template = Encoding.UTF32.GetString(Convert.FromBase64String(fileNode["file-template"].InnerText));

            XmlNodeList nodes = fileNode.SelectNodes("resource-string");

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (XmlNode n in nodes)
            {
                if (n["translation"] == null)
                {
                    values.Add(n["key"].InnerText, n["value"].InnerText);
                }
                else
                {
                    values.Add(n["key"].InnerText, n["translation"].InnerText);
                }
            }

            foreach (var val in values)
            {
                // Every occurrence of the placeholder is replaced; placeholders with no matching
                // resource-string stay in the output as "#key#".
                template = template.Replace(String.Format("#{0}#", val.Key), val.Value);
            }

            return template;
        }

        #endregion
    }
}
