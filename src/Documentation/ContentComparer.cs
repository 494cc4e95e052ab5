/*
 * Pairs the texts of two HTML documents, or of two key-to-text maps, by edit distance. Each text
 * on the queued side is taken in turn and greedily matched against the other side's still
 * unmatched texts, choosing the one at the smallest distance from LevenshteinDistance. A pair is
 * kept only when its similarity reaches the shared SimilarityThreshold, and a kept candidate is
 * removed so that it pairs at most once. Because matching is greedy in queue order, earlier texts
 * claim their best partner first, and results depend on dictionary enumeration order.
 */
using telriLio.Parsers;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace telriLio.Documentation
{
    public class ContentComparer
    {
        /// <summary>
        /// Shared and mutable, and read on every call by both Compare methods here. It is separate
        /// from TemplateComparer's field of the same name.
        /// </summary>
        public static double SimilarityThreshold = 0.5;

        /// <summary>
        /// Returns (content2 key, content1 key) pairs, and puts in similarity the summed similarity
        /// of the kept pairs divided by the number of content1 texts. If either parser is null, the
        /// list is empty and similarity is 0.
        /// </summary>
        public static List<Tuple<string, string>> Compare(HTMLParser content1, HTMLParser content2, out double similarity)
        {
            List<Tuple<string, string>> ContentMapping = new List<Tuple<string, string>>();

            int valuesTagCounter = 0;

            similarity = 0.0;

            if (content1 != null && content2 != null)
            {
                valuesTagCounter = content1.Values.Count;
                Queue<KeyValuePair<string, string>> takenTexts = new Queue<KeyValuePair<string, string>>(content2.Values);
                List<KeyValuePair<string, string>> unmatchedTexts = new List<KeyValuePair<string, string>>(content1.Values);
                while (takenTexts.Count > 0)
                {
                    KeyValuePair<string, string> takenText = takenTexts.Dequeue();
                    KeyValuePair<string, string>? closestText = null;
                    int shortestDistance = int.MaxValue;
                    double closestSimilarity = 0.0;

                    foreach (KeyValuePair<string, string> candidateText in unmatchedTexts)
                    {
                        // The longer text goes first; when the lengths are equal, the candidate's
                        // text does.
                        int maxLength = takenText.Value.Length > candidateText.Value.Length ? takenText.Value.Length : candidateText.Value.Length;
                        string stringA = (takenText.Value.Length > candidateText.Value.Length) ? takenText.Value : candidateText.Value;
                        string stringB = (takenText.Value.Length > candidateText.Value.Length) ? candidateText.Value : takenText.Value;

                        int distance = LevenshteinDistance(stringA, stringB);

                        // Strict less-than keeps the first candidate among equal distances.
                        if (distance < shortestDistance)
                        {
                            shortestDistance = distance;
                            closestText = candidateText;
                            // Similarity is the share of the longer text left unedited: a distance
                            // of 3 between texts of lengths 7 and 6 gives (7 - 3) / 7 ≈ 0.57,
                            // which passes 0.5. When both texts are empty the quotient is 0 / 0,
                            // which is NaN and fails the test below.
                            closestSimilarity = (double)(maxLength - shortestDistance) / maxLength;
                        }
                    }
                    // A taken text that fails is dropped rather than requeued, and it adds nothing
                    // to the sum.
                    if (closestText != null && closestSimilarity >= SimilarityThreshold)
                    {
                        similarity += closestSimilarity;
                        ContentMapping.Add(new Tuple<string, string>(takenText.Key, closestText.Value.Key));
                        unmatchedTexts.Remove(closestText.Value);
                    }
                }
            }
            // Dividing by content1's count rather than by the pair count means unpaired content1
            // texts lower the score: one pair at 0.8 out of four content1 texts gives 0.2.
            if (valuesTagCounter != 0)
                similarity /= valuesTagCounter;

            return ContentMapping;
        }

        /// <summary>
        /// Sorts old texts against new ones: exact matches go to Same and close matches to Modified
        /// (old key -&gt; new key). Old texts with no new text close enough go to Deleted. New
        /// texts never matched go to Created with their values. Adding a key that is already
        /// present throws.
        /// </summary>
        public static void Compare(Dictionary<string, string> OldValues, 
                                    Dictionary<string, string> NewValues, 
                                    ref Dictionary<string, string> Same, 
                                    ref Dictionary<string, string> Created, 
                                    ref Dictionary<string, string> Modified,
                                    ref List<string> Deleted)
        {
            // Old texts are taken in order; the new texts form the pool they are matched from.
            Queue<KeyValuePair<string, string>> takenTexts = new Queue<KeyValuePair<string, string>>(OldValues);
            List<KeyValuePair<string, string>> unmatchedTexts = new List<KeyValuePair<string, string>>(NewValues);

            while (takenTexts.Count > 0)
            {
                KeyValuePair<string, string> takenText = takenTexts.Dequeue();
                int shortestDistance = int.MaxValue;
                KeyValuePair<string, string>? closestText = null;
                double closestSimilarity = 0.0;

                foreach (KeyValuePair<string, string> candidateText in unmatchedTexts)
                {
                    int maxLength = (candidateText.Value.Length > takenText.Value.Length) ? candidateText.Value.Length : takenText.Value.Length;
                    int distance = LevenshteinDistance((candidateText.Value.Length > takenText.Value.Length) ? candidateText.Value : takenText.Value, 
                                                            (candidateText.Value.Length > takenText.Value.Length) ? takenText.Value : candidateText.Value);

                    if (distance < shortestDistance)
                    {
                        closestText = candidateText;
                        shortestDistance = distance;
                        closestSimilarity = (double)(maxLength - shortestDistance) / maxLength;
                    }
                }
                if (closestText != null && closestSimilarity >= SimilarityThreshold)
                {
                    // Only an edit distance of zero counts as Same; any positive distance that
                    // still meets the threshold counts as Modified.
                    if (shortestDistance == 0)
                        Same.Add(takenText.Key, closestText.Value.Key);
                    else
                        Modified.Add(takenText.Key, closestText.Value.Key);
                    unmatchedTexts.Remove(closestText.Value);
                }
                else
                    Deleted.Add(takenText.Key);
            }
            // New texts still in the pool after every old text was tried are reported as Created,
            // with their values rather than a paired key.
            foreach (KeyValuePair<string, string> item in unmatchedTexts)
            {
                Created.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Builds a (lengthA + 1) by (lengthB + 1) table. Each inner cell takes the cheapest of a
        /// deletion, an insertion, or a match or substitution (cost 0 or 1) from its three
        /// neighbours, and the bottom-right cell is returned. Callers here pass the longer string
        /// as strA.
        /// </summary>
        private static int LevenshteinDistance(string strA, string strB)
        {
            int lengthA = strA.Length;
            int lengthB = strB.Length;
            int[,] matrix = new int[lengthA + 1, lengthB + 1];

            // An empty input returns the other string's length before any table is filled.
            if (lengthA == 0 || lengthB == 0)
            {
                return Math.Max(lengthB, lengthA);
            }
            for (int i = 0; i <= lengthA; i++)
            {
                matrix[i, 0] = i;
            }
            for (int j = 0; j < lengthB; j++)
            {
                matrix[0, j] = j;
            }
            for (int i = 0; i < lengthA; i++)
            {
                for (int j = 0; j < lengthB; j++)
                {
                    int cost = (strB[j] == strA[i]) ? 0 : 1;

                    matrix[i + 1, j + 1] = Math.Min(Math.Min(matrix[i, j + 1] + 1, matrix[i + 1, j] + 1), matrix[i, j] + cost);
                }
            }
            return matrix[lengthA, lengthB];
        }
    }
}
