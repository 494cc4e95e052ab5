/*
 * Pairs texts of two templates by position rather than by content: the n-th entry of the first map
 * is compared with the n-th entry of the second. A pair is kept when a weighted score, built from
 * the keys and the relative text lengths, reaches SimilarityThreshold. The overall similarity is
 * the share of all texts that ended up in a kept pair.
 */
using telriLio.Parsers;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace telriLio.Documentation
{
    public class TemplateComparer
    {
        public static double SimilarityThreshold = 0.5;

        public static List<Tuple<string, string>> Compare(HTMLParser template1, HTMLParser template2, out double similarity)
        {
            List<Tuple<string, string>> TemplateMapping = new List<Tuple<string, string>>();

            if (template1 != null && template2 != null)
            {
                TemplateMapping = Compare(template1.Values, template2.Values, out similarity);
            }
            else
                similarity = 0;

            return TemplateMapping;
        }

        public static List<Tuple<string, string>> Compare(Dictionary<string, string> Values1, Dictionary<string, string> Values2, out double similarity)
        {
            List<Tuple<string, string>> TemplateMapping = new List<Tuple<string, string>>();

            int valuesTagsCounter = 0;

            Queue<KeyValuePair<string, string>> Temp1Texts = new Queue<KeyValuePair<string, string>>();
            Queue<KeyValuePair<string, string>> Temp2Texts = new Queue<KeyValuePair<string, string>>();

            int temp1MaxTextLength = -1;
            int temp2MaxTextLength = -1;

            // Register every text in templates
            foreach (KeyValuePair<string, string> texts in Values1)
            {
                if (temp1MaxTextLength < texts.Value.Length)
                    temp1MaxTextLength = texts.Value.Length;

                Temp1Texts.Enqueue(texts);
            }
            foreach (KeyValuePair<string, string> texts in Values2)
            {
                if (temp2MaxTextLength < texts.Value.Length)
                    temp2MaxTextLength = texts.Value.Length;

                Temp2Texts.Enqueue(texts);
            }

            // Pairing stops once the shorter side runs out, so the surplus entries of the longer
            // side are never compared.
            while (Temp1Texts.Count > 0)
            {
                KeyValuePair<string, string> enText = Temp1Texts.Dequeue();

                if (Temp2Texts.Count == 0)
                    break;

                KeyValuePair<string, string> csText = Temp2Texts.Dequeue();

                if (Similarity(enText, csText, temp1MaxTextLength, temp2MaxTextLength) >= SimilarityThreshold)
                {
                    TemplateMapping.Add(new Tuple<string, string>(enText.Key, csText.Key));
                    valuesTagsCounter += 2;
                }
            }
            // Each kept pair counts both of its texts, so 3 pairs from maps of 4 and 5 entries
            // give 6 / 9 ≈ 0.67; two empty maps give 0 / 0, which is NaN.
            similarity = (double)valuesTagsCounter / (Values1.Count + Values2.Count);

            return TemplateMapping;
        }

        /// <summary>
        /// Scores 0.8 when the second underscore-separated parts of both keys are equal. It adds
        /// 0.2 when each text's length, as a share of its own map's longest text, differs by under
        /// 0.2: lengths 40 of 80 and 30 of 50 give 0.5 and 0.6, so 0.2 is added. At the default
        /// threshold of 0.5, the key part alone decides a pair. A key with no underscore throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static double Similarity(KeyValuePair<string, string> en, KeyValuePair<string, string> cs, int enMaxLength, int csMaxLength)
        {
            double LengthWeight = 0.2;

            double TypeWeight = 0.8;

            double similarity = 0.0;

            string[] enKey = en.Key.Split('_');
            string[] csKey = cs.Key.Split('_');

            similarity += (enKey[1].Equals(csKey[1]) ? TypeWeight : 0.0);
            similarity += (Math.Abs(((double)en.Value.Length / enMaxLength) - ((double)cs.Value.Length / csMaxLength)) < LengthWeight ? LengthWeight : 0.0);
            return similarity;
        }

    }
}
