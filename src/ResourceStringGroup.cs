/*
 * Groups resource strings by key prefix, checks the keyboard accelerators in each group, and
 * reports the results as text. SortIntoGroups is the entry point: it puts each shown string into
 * the group named by everything before the last '_' of its key. It then fills each group's
 * DuplicityLetters, sorts the group's strings and orders the groups by name. ProbedProperty picks
 * whether checks read Translation or the original Value, and the letter after '&' is the
 * accelerator. DuplicityLetters is filled only by BuildDuplicityLetters, so a group that skips
 * that call reports no duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace telriLio
{
    internal class ResourceStringGroup
    {
        /// <summary>
        /// property in ResourceString Object, which should be probed to grouping etc.
        /// Original - original EN original text
        /// Translation - translated text
        /// </summary>
        public enum ProbedPropertyEn
        {
            Translation,
            Original
        }

        public static readonly string GroupNameDefault = "NONE";
        public ProbedPropertyEn ProbedProperty { get; set; }
        /// <summary>
        /// Gives as many tabs as there are '_' in GroupName, plus two. "menuItem_ActionPerson" has
        /// one '_' and gets three tabs; a null or empty name gets one tab.
        /// </summary>
        public string GroupPrefix
        {
            get
            {
                if (string.IsNullOrEmpty(GroupName))
                { return "\t"; }

                int psuedo_indent_depth = GroupName.Count(x => x.Equals('_'));

                string result = "\t";
                for (int i = -1; i < psuedo_indent_depth; i++)
                {
                    result += "\t";
                }

                return result;
            }
        }
        public string GroupName { get; set; }

        public List<ResourceString> ResourceStrings { get; set; }
        /// <summary>
        /// Holds the upper-cased accelerator letters used more than once in the group, each listed
        /// once.
        /// </summary>
        public List<char> DuplicityLetters { get; set; }

        public ResourceStringGroup()
        {
            ResourceStrings = new List<ResourceString>();
            DuplicityLetters = new List<char>();
            ProbedProperty = ProbedPropertyEn.Translation;
        }

        /// <summary>
        /// Names the group after rs but does not add rs to ResourceStrings.
        /// </summary>
        public ResourceStringGroup(ResourceString rs) : this()
        {
            GroupName = GetGroupName(rs);
        }

        public string FileName
        {
            get
            {
                // Taken from the first string only; an empty group gives an empty string.
                return ResourceStrings.Count > 0 ? ResourceStrings.First().FileName : string.Empty;
            }
        }
        public bool IsMenuItemGroup
        {
            get
            {
                if (ResourceStrings.Count == 0) { return false; }

                // Only the first string's key is tested, case-sensitively; after sorting, this is
                // the first string by the group comparer.
                return ResourceStrings.First().Key.StartsWith("menuItem_");
            }
        }

        public bool IsAnyShortcutMissing
        {
            get
            {
                // True when, for any string, the presence of '&' in the probed text differs from
                // its presence in the original Value.
                return ResourceStrings.Select(x => PrintRSMissingShortcutInfo(x)).Any(x => !string.IsNullOrEmpty(x));
            }
        }
        public bool IsAnyShortcutDuplicit
        {
            get
            {
                return DuplicityLetters.Any();
            }
        }

        /// <summary>
        /// RS will be grouped and consequently sorted by their Key.
        /// </summary>
        /// <param name="resourceStrings">List with all RS</param>
        public static List<ResourceStringGroup> SortIntoGroups(List<ResourceString> resourceStrings, ProbedPropertyEn probedProperty = ProbedPropertyEn.Translation, bool showNonTextItems = false)
        {
            List<ResourceStringGroup> groups = new List<ResourceStringGroup>();
            // LocalizatorHelper.ShowKey, given showNonTextItems, decides which strings are
            // grouped.
            foreach (var rs in resourceStrings.Where(x => LocalizatorHelper.ShowKey(x, showNonTextItems)))
            {
                //for eg: menuItem_ActionPerson_menuitem1_applyauthors.Name
                //for   : menuItem_ActionPerson_menuitem1.Text
                //group is everything before last '_' because this is accelerator for menu items
                string groupName = GetGroupName(rs);
                var group = groups.FirstOrDefault(x => x.GroupName == groupName);
                if (group == null)
                {
                    // GroupName stays null here until AddResourceString sets it from the first
                    // string.
                    group = new ResourceStringGroup { ProbedProperty = probedProperty };
                    groups.Add(group);
                }

                group.AddResourceString(rs);
            }


            // FindDuplicityLetters sorts the letters itself, so running it before the strings are
            // sorted gives the same result.
            groups.ForEach(x => x.BuildDuplicityLetters());
            groups.ForEach(x => x.SortResourceStrings());
            groups = groups.OrderBy(x => x.GroupName).ToList();

            return groups;
        }

        public void AddResourceString(ResourceString rs)
        {
            // Only the first string added sets the name; later strings are not checked against it.
            if (GroupName == null)
            {
                GroupName = GetGroupName(rs);
            }

            ResourceStrings.Add(rs);
        }

        /// <summary>
        /// Empty pieces are dropped before joining, so "a__b_c.Text" gives "a_b". A key without '_'
        /// goes to the NONE group, and a key that is empty or only underscores throws.
        /// </summary>
        public static string GetGroupName(ResourceString rs)
        {
            string[] pieces = rs.Key.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            int count = pieces.Length;
            if (count == 0)
            {
                throw new Exception("ResourceStringGroup : strange group");
            }

            if (count == 1)
            {
                return GroupNameDefault;
            }

            return string.Join("_", pieces.Take(count - 1).ToArray());
        }

        public static string GetFullGroupNameInTree(ResourceString rs)
        {
            // Prefixes the group name with the resource file's FullNameInTree and '_'.
            return rs.ResourceFile.FullNameInTree + "_" + GetGroupName(rs);
        }

        public void BuildDuplicityLetters()
        {
            // Only strings whose probed text contains '&' take part; text that ends in '&' yields
            // no letter and is dropped.
            var allLetters = ResourceStrings
                .Where(x => !string.IsNullOrEmpty(GetProbedField(x)))
                .Where(x => GetProbedField(x).Contains("&"))
                .Select(x => GetShortcutLetter(GetProbedField(x)))
                .Where(x => !string.IsNullOrEmpty(x));

            // The letters are joined into one string, for example "FEF", which
            // FindDuplicityLetters sorts and scans.
            string text = string.Join("", allLetters.ToArray());
            DuplicityLetters = FindDuplicityLetters(text);
        }

        /// <summary>
        /// get shortcut in menu text, which is preceded by & character.
        /// </summary>
        public static string GetShortcutLetter(string text)
        {
            // Only the first '&' counts: "Save &As" gives "A" and "Save&" gives an empty string.
            // The letter is upper-cased, so "&a" and "&A" clash.
            if (string.IsNullOrEmpty(text)) { return string.Empty; }

            int and_idx = text.IndexOf('&');

            if (and_idx < 0 || and_idx + 1 >= text.Length)
            { return string.Empty; }

            return text[and_idx + 1].ToString().ToUpperInvariant();
        }

        public string GetShortcutLetter(ResourceString rs)
        {
            return GetShortcutLetter(GetProbedField(rs));
        }

        /// <summary>
        /// Sorting puts equal letters next to each other, so "FEF" becomes E, F, F and yields [F].
        /// A letter used three times is listed once through Distinct, and input of one letter or
        /// none gives an empty list.
        /// </summary>
        public List<char> FindDuplicityLetters(string text)
        {
            List<char> chars = text.ToList();
            chars.Sort();

            List<char> res = new List<char>();
            for (int i = 1; i < text.Length; i++)
            {
                if (chars[i - 1] == chars[i])
                { res.Add(chars[i]); }
            }

            return res.Distinct().ToList();
        }

        public bool HasDuplicitShortcut(ResourceString rs)
        {
            string c = GetShortcutLetter(GetProbedField(rs));
            if (string.IsNullOrEmpty(c))
            {
                return false;
            }

            // The letter is already upper-case, which matches how DuplicityLetters was built.
            return DuplicityLetters.Contains(c[0]);
        }

        public string PrintGroupDuplicityInfo(bool showOnlyErrorGroups = true)
        {
            // The NONE group, made of keys without '_', is never reported.
            if (GroupName.Equals(GroupNameDefault))
            {
                return string.Empty;
            }

            bool no_errors_at_all = !IsAnyShortcutDuplicit && !IsAnyShortcutMissing;

            //no errors, checkbox is checked - there is nothing to report
            if (no_errors_at_all && showOnlyErrorGroups) { return string.Empty; }

            //no errors and is NOT menu item group
            if (no_errors_at_all && (!IsMenuItemGroup)) { return string.Empty; }

            System.Text.StringBuilder sb = new StringBuilder();

            //Group str + name of group
            sb.Append(GroupPrefix + "Group: " + GroupName + ": ");

            //Append duplicit shortcut letters
            string duplicit_letters = string.Join(", ", DuplicityLetters.Select(x => x.ToString()).ToArray());
            sb.Append(string.IsNullOrEmpty(duplicit_letters) ? "No duplicit accelerator letters" : "Duplicit accelerator letters: (" + duplicit_letters + ")");
            sb.Append(Environment.NewLine);

            // Every string of a reported group is listed, not just the faulty ones.
            foreach (var rs in ResourceStrings)
            {
                string rs_info = PrintRSInfo(rs);
                sb.Append(rs_info);
                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }

        public string PrintRSMissingShortcutInfo(ResourceString rs, bool verbose = false)
        {
            const string missing_verbose_str = "There is missing shortcut accelerator letter when compared to original";
            const string missing_non_verbose_str = " (MISSING Shortcut)";
            string missing_str = verbose ? missing_verbose_str : missing_non_verbose_str;

            const string additional_verbose_str = "There is an additional shortcut accelerator letter when compared to original";
            const string additional_non_verbose_str = " (ADDITIONAL Shortcut)";
            string additional_str = verbose ? additional_verbose_str : additional_non_verbose_str;

            if (string.IsNullOrEmpty(GetProbedField(rs)))
            { return string.Empty; }

            // Only the presence of '&' is compared with the original Value, not which letter
            // follows it.
            bool original_has_shortcut = rs.Value.Contains("&");

            bool has_and = (!string.IsNullOrEmpty(GetProbedField(rs))) && GetProbedField(rs).Contains("&");

            if (original_has_shortcut == has_and)
            { return string.Empty; }

            // If the original has '&' and the probed text lacks it, the missing text is returned;
            // the reverse case returns the additional text.
            return string.Format("{0}", original_has_shortcut ? missing_str : additional_str);
        }

        public string PrintRSDuplicitShortcutInfo(ResourceString rs, bool verbose = false)
        {
            string duplicity_verbose_str = $"Used shortcut ({GetShortcutLetter(rs)}) is duplicit for group: {GroupName}";
            const string duplicity_non_verbose_str = " (DUPLICITY)";
            string duplicity_str = verbose ? duplicity_verbose_str : duplicity_non_verbose_str;

            if (!HasDuplicitShortcut(rs))
            { return ""; }

            return duplicity_str;
        }

        public string PrintRSInfo(ResourceString rs)
        {

            // The string array fills {0} to {3} as the params argument, and GroupPrefix adds only
            // tabs. For a group with one '_', the line is four tabs followed by "&Open,
            // Key:menuItem_File_open.Text (DUPLICITY)".
            return string.Format(GroupPrefix + "\t{0}, Key:{1}{2}{3}", new string[] {
                GetProbedField(rs), 
                rs.Key,
                PrintRSDuplicitShortcutInfo(rs), 
                PrintRSMissingShortcutInfo(rs)}
            );
        }

        public string GetProbedField(ResourceString rs)
        {
            if (ProbedProperty == ProbedPropertyEn.Original)
            {
                return rs.Value;
            }

            return rs.Translation;
        }

        /// <summary>
        /// Sorting uses the ResourceString comparer that matches ProbedProperty.
        /// </summary>
        public Comparer<ResourceString> GetGroupComparer()
        {
            if (ProbedProperty == ProbedPropertyEn.Original)
            {
                return ResourceString.ComparerRsOF;
            }

            return ResourceString.ComparerRsTF;
        }

        public void SortResourceStrings()
        {
            ResourceStrings.Sort(GetGroupComparer());
        }

        /// <summary>
        /// Puts the reports of all groups under one "ResourceFile:" header. The header names the
        /// file of the last group that produced output. If no group reports anything, the result is
        /// an empty string.
        /// </summary>
        public static string GetGroupsInfo(List<ResourceStringGroup> groups, bool showOnlyErrorGroups, bool checkOriginals = false)
        {
            bool errors_occured = false;
            System.Text.StringBuilder print_all = new StringBuilder();
            System.Text.StringBuilder errors_print = new StringBuilder();

            string fileName = string.Empty;

            foreach (var group in groups)
            {
                string group_info = group.PrintGroupDuplicityInfo(showOnlyErrorGroups);
                if (!string.IsNullOrEmpty(group_info))
                {
                    errors_print.Append(group_info);
                    fileName = group.FileName;
                }
            }

            if (errors_print.Length > 0)
            {
                print_all.Append("ResourceFile: " + fileName);
                print_all.Append(Environment.NewLine);

                print_all.Append(errors_print.ToString());

                errors_occured = true;
            }

            if (errors_occured)
            {
                print_all.Append(Environment.NewLine);
            }

            return print_all.ToString();
        }
    }
}
