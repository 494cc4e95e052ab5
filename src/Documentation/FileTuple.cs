/*
 * Joins one help page across three sources: a reference template, its reference content and a new
 * target template. MakeReferencePair pairs reference-template texts with reference-content texts
 * by position. MakeTemplatePair pairs target-template texts with reference-template texts by edit
 * distance. IntersectReferenceContent chains the two, so each target text can inherit the content
 * text that its counterpart was paired with. The three must run in that order before WriteToXml,
 * which also needs the parsed target template.
 */
using telriLio.Parsers;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace telriLio.Documentation
{
    public class FileTuple
    {
        /// <summary>
        /// A parser stays null when its path is empty or its reference file is missing; the
        /// comparers then return no pairs.
        /// </summary>
        private HTMLParser htmlRT;
        private HTMLParser htmlRC;
        private HTMLParser htmlTT;

        public string ReferenceTemplate { get; set; }
        public string ReferenceContent { get; set; }
        public string TargetTemplate { get; set; }

        /// <summary>
        /// Holds (reference template key, reference content key) pairs; the next field holds
        /// (target template key, reference template key) pairs.
        /// </summary>
        private List<Tuple<string, string>> ReferencePairMapping;
        private List<Tuple<string, string>> TemplatePairMapping;

        private Dictionary<string, string> TranslatedTexts;

        public FileTuple(string RT, string RC, string TT)
        {
            ReferenceTemplate = RT;
            ReferenceContent = RC;
            TargetTemplate = TT;
        }

        public double MakeReferencePair()
        {
            if (!string.IsNullOrEmpty(ReferenceTemplate))
            { 
                // A missing reference file is recorded in Errors.MissingFilesFromTOC and skipped
                // rather than failing the page.
                if (!File.Exists(ReferenceTemplate))
                {
                    Errors.MissingFilesFromTOC.Add(ReferenceTemplate);
                }
                else
                {
                    htmlRT = new HTMLParser(ReferenceTemplate);
                    string ret = htmlRT.Parse();
                    // Any non-empty string returned by Parse is thrown as the exception message.
                    if (!string.IsNullOrEmpty(ret))
                        throw new Exception(ret);
                }
            }

            if (!string.IsNullOrEmpty(ReferenceContent))
            { 
                if (!File.Exists(ReferenceContent))
                {
                    Errors.MissingFilesFromTOC.Add(ReferenceContent);
                }
                else
                {
                    htmlRC = new HTMLParser(ReferenceContent);
            
                    string ret = htmlRC.Parse();
                    if (!string.IsNullOrEmpty(ret))
                        throw new Exception(ret);
                }
            }

            double similarity = 0.0;

            ReferencePairMapping = TemplateComparer.Compare(htmlRT, htmlRC, out similarity);

            return similarity;
        }

        public double MakeTemplatePair()
        {
            // Unlike the reference files, the target file is parsed without an existence check.
            if (!string.IsNullOrEmpty(TargetTemplate))
            { 
                htmlTT = new HTMLParser(TargetTemplate);
            
                string ret = htmlTT.Parse();
                if (!string.IsNullOrEmpty(ret))
                    throw new Exception(ret);
            }
            double similarity = 0.0;

            TemplatePairMapping = ContentComparer.Compare(htmlRT, htmlTT, out similarity);

            return similarity;
        }

        public double IntersectReferenceContent()
        {
            int attachedTags = 0;

            TranslatedTexts = new Dictionary<string, string>();

            foreach (Tuple<string, string> template in TemplatePairMapping)
            {
                // Links a target text to reference content through the shared reference-template
                // key, compared ignoring case: target key, then reference template key, then
                // reference content key, then content value.
                if (ReferencePairMapping.Exists(t => t.Item1.Equals(template.Item2, StringComparison.CurrentCultureIgnoreCase)))
                {
                    // Counts both sides of each linked pair, the same way TemplateComparer scores
                    // its pairs.
                    attachedTags += 2;
                    string content = string.Empty;
                    foreach (Tuple<string, string> refContent in ReferencePairMapping)
                    {
                        if (refContent.Item1.Equals(template.Item2, StringComparison.CurrentCultureIgnoreCase))
                        {
                            content = refContent.Item2;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Target keys are unique in TemplatePairMapping because ContentComparer
                        // dequeues each text once, so Add meets no duplicate. The content key came
                        // from htmlRC.Values, so the lookup finds it.
                        TranslatedTexts.Add(template.Item1, htmlRC.Values[content]);
                    }
                }
            }

            // The score is linked texts over all pairs from both mappings: 2 linked pairs, 3
            // template pairs and 4 reference pairs give 4 / 7 ≈ 0.57.
            if (ReferencePairMapping.Count + TemplatePairMapping.Count > 0)
                return (double)attachedTags / (ReferencePairMapping.Count + TemplatePairMapping.Count);
            else
                return 0;
        }

        /// <summary>
        /// Writes the target template once, then one resource-string per target text with its key
        /// and value. The oldtranslation element is added only when IntersectReferenceContent found
        /// content for that key.
        /// </summary>
        public void WriteToXml(XmlTextWriter writer)
        {
            writer.WriteElementString("file-template", htmlTT.GetBase64Template());
            foreach (KeyValuePair<string, string> kvp in htmlTT.Values)
            {
                writer.WriteStartElement("resource-string");
                writer.WriteElementString("key", kvp.Key);
                writer.WriteElementString("value", kvp.Value);
                if (TranslatedTexts.ContainsKey(kvp.Key))
                {
                    writer.WriteElementString("oldtranslation", TranslatedTexts[kvp.Key]);
                }
                writer.WriteEndElement();
            }
        }
    }
}
