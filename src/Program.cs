/*
 * The program's entry point runs one of two command-line commands when given arguments and
 * otherwise opens the main Windows Forms window. The remaining types are thin wrappers over
 * elements of one XML translation document: an assembly element holds resource-file elements,
 * which hold resource-string elements. Apart from a cached full name, the wrappers hold only their
 * element, so every read and write goes straight to the shared document, and parent wrappers are
 * rebuilt from the XML parent on each access. For an assembly, SaveDll compiles the matching
 * compiled .resources files for one language into a satellite DLL with csc.exe, which it finds
 * through the MSBuild registry keys.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using telriLio;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;

namespace telriLio
{
    internal static class Program
    {
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the main thread, so this attribute
		/// must stay on Main.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Any argument at all selects command-line mode, and the window is then not shown.
			if (args.Length > 0)
			{
				HandleCliCommands(args);
				return;
			}

			StartWinFormsApplication();
		}

		/// <summary>
		/// A command runs only with exactly two arguments after its name, for example
		/// "generate-dlls in.xml outDir"; an unknown name or any other count does nothing and gives
		/// no message.
		/// </summary>
		private static void HandleCliCommands(string[] args)
		{
			string commandName = args[0];

			switch (commandName)
			{
				case "generate-dlls":
					if (args.Length == 3)
						GenerateDlls(args[1], args[2]);
					break;
				case "generate-xml":
					if (args.Length == 3)
						GenerateXmlFromFolder(args[1], args[2]);
					break;
			}
		}

		private static void GenerateDlls(string inputPath, string outputPath)
		{
			// A missing translation file ends the command without output or message.
			if (!File.Exists(inputPath))
				return;

			var lh = new LocalizatorHelper(inputPath);
			lh.GenerateDlls(outputPath);
		}

		/// <summary>
		/// A missing folder ends the command silently; otherwise the blank document built from the
		/// folder is saved to the same outputPath that was passed in while building it.
		/// </summary>
		private static void GenerateXmlFromFolder(string folderPath, string outputPath)
		{
			if (!Directory.Exists(folderPath))
				return;

			var xmlDoc = LocalizatorHelper.GenerateBlankXmlFromFolder(folderPath, outputPath, null);
			xmlDoc.SaveXML(outputPath);
		}

		private static void StartWinFormsApplication()
		{
			Application.EnableVisualStyles();
			// This must run before any window is created; false selects GDI-based text rendering
			// for controls that support both.
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FormMain());
		}
	}

    /// <summary>
    /// Wraps an assembly element, the root of the tree: its Parent is null, its assembly-name
    /// attribute is its name, and its resource-file children are its files.
    /// </summary>
    public class ResourceAssembly : ResourceNode
    {
        public ResourceAssembly(XmlNode seed) : base(seed) { }
        public ResourceAssembly(IResourceNode seed) : base(seed) { }

        public string AssemblyName
        {
            get
            {
                // A missing attribute gives null, which also becomes the NodeName.
                return (SeedNode.Attributes["assembly-name"] == null ? null : SeedNode.Attributes["assembly-name"].Value);
            }
        }

        public string FileVersion
        {
            get
            {
                string version = string.Empty;
                // With no file-version element the result is the empty string, which
                // GenerateAssemblyInfoCs then writes into the version attribute.
                if (!this.HasFileVersion) return version;

                return this.GetFileVersionNode().InnerText ?? version;
            }
            set
            {
                // The element is created first if missing, and a null value removes it again, so
                // assigning null clears the version.
                XmlElement node = GetFileVersionNode();
                if (node == null)
                {
                    node = SeedNode.OwnerDocument.CreateElement("file-version");
                    SeedNode.AppendChild(node);
                }

                node.InnerText = value;

                if (value == null) SeedNode.RemoveChild(node);
            }
        }


        public XmlElement GetFileVersionNode()
        {
            return SeedNode["file-version"];
        }

        public bool HasFileVersion
        {
            get
            {
                return (GetFileVersionNode() != null);
            }
        }

        /// <summary>
        /// Each read re-queries the XML and builds a new list of new wrappers, so adding to or
        /// removing from the list leaves the document unchanged.
        /// </summary>
        public List<ResourceFile> ResourceFiles
        {
            get
            {
                List<ResourceFile> childrenList = new List<ResourceFile>();
                foreach (XmlNode child in SeedNode.SelectNodes("resource-file"))
                {
                    childrenList.Add(new ResourceFile(child));
                }
                return childrenList;
            }
        }


        public List<ResourceFile> GetResourceFilesSorted()
        {
            List<ResourceFile> resourceFiles = this.ResourceFiles;
            resourceFiles.Sort((x, y) =>
            {
                var valX = GetResourceFileSortOrder(x);
                var valY = GetResourceFileSortOrder(y);
                return valX.CompareTo(valY);
            });
            return resourceFiles;
        }

        /// <summary>
        /// The key is the value of the first string whose key contains "_sortorder" in any case,
        /// then "_", then the full tree name; with no such string the null value concatenates as
        /// empty. Keys are compared as text, so "10_App.x" sorts before "2_App.y".
        /// </summary>
        private string GetResourceFileSortOrder(ResourceFile rf)
        {
            return rf.ResourceStrings.FirstOrDefault(rs => rs.Key.ToLowerInvariant().Contains("_sortorder"))?.Value + "_" + rf.FullNameInTree;
        }

        public override string NodeName { get { return AssemblyName; } }
        public override IResourceInTree Parent { get { return null; } }
        public override bool IsResourceAssembly { get { return true; } }

        /// <summary>
        /// The flag is the presence of the element, whatever its text; true writes "true", false
        /// removes the element, and false on an absent element creates and removes it, leaving no
        /// change.
        /// </summary>
        public bool IsAspNetResource
        {
            get => HasIsAspNetResource;
            set
            {
                XmlElement node = GetIsAspNetResourceNode();
                if (node == null)
                {
                    node = SeedNode.OwnerDocument.CreateElement("is-asp-net-resource");
                    SeedNode.AppendChild(node);
                }
                if (value) node.InnerText = "true";
                else SeedNode.RemoveChild(node);
            }
        }

        public bool HasIsAspNetResource => GetIsAspNetResourceNode() != null;

        public XmlElement GetIsAspNetResourceNode()
        {
            return SeedNode["is-asp-net-resource"];
        }

        /// <summary>
        /// Only files with at least one translated string that still needs translation are
        /// compiled; if there are none, no AssemblyInfo.cs is written and no DLL is built. The
        /// .resources files must already exist under rootPath\resources.
        /// </summary>
        public void SaveDll(string rootPath, string language, string copyright = "zaltaVik")
        {
            var resxFiles = ResourceFiles.Where(x => x.IsResxSavable);
            var resxCount = resxFiles.Count();

            if (resxCount < 1) return;

            // For FileName "App.Forms.Main.resources" and language "de" this yields
            // rootPath\resources\App.Forms.Main.de.resources.
            var resourcesNames = resxFiles.Select(x => x.GetResourceFullFilename(rootPath, language));
            var assemblyInfoFile = GenerateAssemblyInfoCs(rootPath, language, copyright);

            var outputSatelliteDllPath = Path.Combine(rootPath, GetSatelliteDllFileName(AssemblyName));
            var resourcesString = string.Join(" ", resourcesNames.Select(filename => $"/res:\"{filename}\"").ToArray());

            // Example: /target:library /out:"root\App.resources.dll" "root\AssemblyInfo.cs"
            // /res:"root\resources\App.Forms.Main.de.resources".
            string cscArgs = $"/target:library /out:\"{outputSatelliteDllPath}\" \"{assemblyInfoFile}\" {resourcesString}";

            // When FindCscPath returns the empty string, the path is just "csc.exe".
            var startInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(FindCscPath(), "csc.exe"));
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.Arguments = cscArgs;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;

            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(startInfo))
            {
                // Both output streams are read while the compiler runs, the error stream on
                // another thread, so a compiler that fills a pipe buffer is not blocked.
                var errorReading = process.StandardError.ReadToEndAsync();
                string processMessage = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                int result = process.ExitCode;
                // The generated AssemblyInfo.cs is deleted once the compiler exits, whether or not
                // it succeeded.
                File.Delete(assemblyInfoFile);
                // A non-zero exit code becomes an exception carrying the target path and both the
                // standard output and the error text.
                if (result != 0)
                {
                    string errorMessage = errorReading.Result;
                    throw new Exception(string.Format("csc.exe could not build {0}:{1}{2}{3}", outputSatelliteDllPath, Environment.NewLine, processMessage, errorMessage));
                }
            }
        }

        /// <summary>
        /// For example "App.dll" gives "App.resources.dll".
        /// </summary>
        private string GetSatelliteDllFileName(string assemblyFileName)
        {
            return Path.GetFileNameWithoutExtension(assemblyFileName) + ".resources.dll";
        }

        /// <summary>
        /// The file is always named AssemblyInfo.cs directly in rootPath, so an existing file of
        /// that name is overwritten.
        /// </summary>
        private string GenerateAssemblyInfoCs(string rootPath, string language, string copyright)
        {
            var assemblyInfoPath = Path.Combine(rootPath, "AssemblyInfo.cs");
            File.WriteAllLines(assemblyInfoPath, new string[]{
                $"[assembly: System.Reflection.AssemblyCulture(\"{language}\")]",
                $"[assembly: System.Reflection.AssemblyVersion(\"{FileVersion}\")]",
                $"[assembly: System.Reflection.AssemblyCopyright(\"{copyright}\")]"
        });
            return assemblyInfoPath;
        }

        private string FindCscPath()
        {
            // The 32-bit registry view is tried first and the native path only when that key is
            // absent.
            var registryLocation = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\MSBuild\ToolsVersions");
            if (registryLocation == null)
            {
                registryLocation = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MSBuild\ToolsVersions");
            }

            // Subkeys are tried from the highest tools version down, compared as versions; the
            // first one with a non-empty MSBuildToolsPath wins. Without the key none is tried.
            var regSubKeyNames = (registryLocation?.GetSubKeyNames() ?? new string[0]).OrderByDescending(name => Version.TryParse(name, out Version version) ? version : new Version());
            foreach (var key in regSubKeyNames)
            {
                var registryKeyValue = registryLocation.OpenSubKey(key).GetValue("MSBuildToolsPath") as string;
                if (!String.IsNullOrEmpty(registryKeyValue))
                {
                    return registryKeyValue;
                }
            }
            // With no key or entry found the empty string is returned, and csc.exe is then looked
            // up relative to the working directory.
            return "";
		}
	}

    /// <summary>
    /// Wraps a resource-file element: its filename attribute is its name, its resource-string
    /// children are its strings, and its XML parent is its assembly.
    /// </summary>
    public class ResourceFile : ResourceNode
    {
        public ResourceFile(XmlNode seed) : base(seed) { }
        public ResourceFile(IResourceNode seed) : base(seed) { }

        public IEnumerable<ResourceString> ResourceStrings
        {
            get
            {
                List<ResourceString> childrenList = new List<ResourceString>();
                foreach (XmlNode child in SeedNode.SelectNodes("resource-string"))
                {
                    childrenList.Add(new ResourceString(child));
                }
                return childrenList;
            }
        }

        /// <summary>
        /// True when at least one string both has a translation element and is not marked as
        /// needing no translation.
        /// </summary>
        public bool IsResxSavable
        {
            get
            {
                return ResourceStrings.Where(x => x.HasTranslation && x.IsTranslationNeeded).Any();
            }
        }

        public static readonly char resourceSeparator = '.';
        /// <summary>
        /// Names containing one of these carry an extra dot-separated part in the file name, as for
        /// ASP.NET page, handler and master resources.
        /// </summary>
        public static string[] fileAppenders = [".aspx.resources", ".ashx.resources", ".Master.resources"];
        /// <summary>
        /// Returns how many trailing dot-separated parts form the file name: 2 by default,
        /// including a null or empty path, and 3 when an ASP.NET appender occurs, for example
        /// "Site.Pages.Default.aspx.resources".
        /// </summary>
        public static int GetFilenamePartsCnt(string filePath)
        {
            int filenamePartsCnt = 2;
            if (string.IsNullOrEmpty(filePath)) return filenamePartsCnt;

            foreach (var fileAppender in fileAppenders)
            {
                if (filePath.Contains(fileAppender)) return filenamePartsCnt + 1;
            }
            return filenamePartsCnt;
        }

        /// <summary>
        /// Every part before the file-name parts becomes a directory level, except parts exactly
        /// equal to "resources". Example: "App.Forms.Main.resources" splits into four parts, the
        /// first two are kept, giving "App\Forms\" with a trailing separator;
        /// "Site.Pages.Default.aspx.resources" also gives "Site\Pages\".
        /// </summary>
        public string GetResxDirectoryFromPath(string filePath)
        {
            var fileInfoParts = filePath.Split(resourceSeparator);
            var res = string.Empty;
            var filenamePartsCnt = GetFilenamePartsCnt(filePath);

            for (int x = 0; x < fileInfoParts.Length - filenamePartsCnt; x++)
            {
                if (fileInfoParts[x] != "resources") res += fileInfoParts[x] + Path.DirectorySeparatorChar;
            }
            return res;
        }

        public string GetResxDirectory(string rootPath)
        {
            return Path.Combine(rootPath, GetResxDirectoryFromPath(FileName));
        }

        /// <summary>
        /// Takes the file-name parts without the last one and appends the language and ".resx":
        /// "App.Forms.Main.resources" with "de" gives "Main.de.resx", and
        /// "Site.Pages.Default.aspx.resources" gives "Default.aspx.de.resx". A name with fewer
        /// parts than the count, such as "Main", makes the start index negative and string.Join
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetResxFilenameFromPath(string filePath, string language)
        {
            var fileInfoParts = filePath.Split(resourceSeparator);
            var filenamePartsCnt = GetFilenamePartsCnt(filePath);

            return string.Join(resourceSeparator.ToString(), fileInfoParts, fileInfoParts.Length - filenamePartsCnt, filenamePartsCnt - 1) + "." + language + ".resx";
        }

        public string GetResxFileName(string language)
        {
            return GetResxFilenameFromPath(FileName, language);
        }

        public ResourceAssembly ResourceAssembly
        {
            get
            {
                // A new wrapper is built from the XML parent on each access.
                return new ResourceAssembly(SeedNode.ParentNode);
            }
        }

        public string FileName
        {
            get
            {
                // A resource-file element without a filename attribute throws
                // NullReferenceException here.
                return SeedNode.Attributes["filename"].Value;
            }
        }

        public override string NodeName { get { return FileName; } }
        public override IResourceInTree Parent { get { return ResourceAssembly; } }
        public override bool IsResourceFile { get { return true; } }

        /// <summary>
        /// The .resx path uses the nested directories derived from the file name, whereas the
        /// compiled .resources path used by SaveDll sits flat in a single resources folder.
        /// </summary>
        public string GetResxFullFilename(string rootPath, string language)
        {
            var resxBaseDir = GetResxDirectory(rootPath);
            var resxFilename = GetResxFileName(language);
            return Path.Combine(resxBaseDir, resxFilename);
        }

        public string GetResourceFullFilename(string rootPath, string language)
        {
            var resxBaseDir = GetResourceDirectory(rootPath);
            var resxFilename = GetResourceFileName(language);
            return Path.Combine(resxBaseDir, resxFilename);
        }

        public string GetResourceFileName(string language)
        {
            // Only the last extension is removed: "App.Forms.Main.resources" with "de" gives
            // "App.Forms.Main.de.resources".
            return Path.GetFileNameWithoutExtension(FileName) + "." + language + ".resources";
        }

        public static string GetResourceDirectory(string rootPath)
        {
            return Path.Combine(rootPath, "resources");
        }
    }

    /// <summary>
    /// Base wrapper for all three node kinds; its identity for equality and hashing is
    /// FullNameInTree rather than the wrapped element.
    /// </summary>
    public class ResourceNode : IResourceInTree, IResourceNode
    {
        public XmlElement SeedNode { get; set; }

        public ResourceNode(XmlNode seed)
        {
            // A node that is not an element makes the cast throw InvalidCastException; null is
            // stored as null.
            SeedNode = (XmlElement)seed;
        }

        public ResourceNode(IResourceNode seed)
        {
            SeedNode = seed.SeedNode;
        }

        /// <summary>
        /// Subclasses override this to return their typed parent; this base version wraps any XML
        /// parent as a plain node.
        /// </summary>
        public virtual IResourceInTree Parent
        {
            get
            {
                if (SeedNode != null && SeedNode.ParentNode != null)
                {
                    return new ResourceNode(SeedNode.ParentNode);
                }

                return null;
            }
        }

        public virtual string NodeName { get { return ""; } }

        public string NameInTree
        {
            get
            {
                return this.NodeName;
            }
        }

        private string fullNameInTree { get; set; }

        /// <summary>
        /// Names from the root down are joined with dots: assembly "App.dll", file
        /// "App.Forms.Main.resources" and key "Title" give
        /// "App.dll.App.Forms.Main.resources.Title". The result is cached on this wrapper only when
        /// non-empty, so later renames are not seen by it; parent wrappers are rebuilt each time,
        /// so their caches are not reused.
        /// </summary>
        public string FullNameInTree
        {
            get
            {
                if (!string.IsNullOrEmpty(fullNameInTree))
                {
                    return fullNameInTree;
                }

                string fullName = NodeName;
                if (Parent != null)
                {
                    fullName = Parent.FullNameInTree + "." + fullName;
                }

                fullNameInTree = fullName;
                return fullNameInTree;
            }
        }

        public virtual bool IsResourceAssembly { get { return false; } }
        public virtual bool IsResourceFile { get { return false; } }
        public virtual bool IsResourceString { get { return false; } }

        public virtual void RemoveFromDocument()
        {
            // The XML parent is used, since an assembly has no Parent in the tree.
            if (SeedNode.ParentNode != null)
            {
                SeedNode.ParentNode.RemoveChild(SeedNode);
            }
        }

        /// <summary>
        /// Two wrappers of different elements are equal when their full tree names match, whatever
        /// their node kind.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var objAsNode = obj as ResourceNode;
            if (objAsNode == null)
                return false;
            else
                return FullNameInTree == objAsNode.FullNameInTree;
        }

        public bool Equals(ResourceNode y)
        {
            if (y == null)
                return false;
            else
                return FullNameInTree == y.FullNameInTree;
        }

        public override int GetHashCode()
        {
            // Hashes on the full tree name, as Equals compares, so equal nodes hash the same.
            return FullNameInTree.GetHashCode();
        }


        /// <summary>
        /// The base holds a plain stored value that starts as null; ResourceString computes its own
        /// instead.
        /// </summary>
        public virtual bool? IsTranslated { get; set; } = null;
    }

    public class ResourceString : ResourceNode
    {
        /// <summary>
        /// Each comparison joins fields with ";" and compares the strings culture-sensitively, null
        /// fields counting as empty; a null second argument makes the first compare greater. KV
        /// uses key and value, FKV full name, key and value, FK full name and key, OF value then
        /// full name, TF translation then full name.
        /// </summary>
        public static Func<ResourceString, ResourceString, int> CompareRsKV = (first, second) =>
        {
            if (second == null)
                return 1;

            var strA = first.Key + ";" + first.Value;
            var strB = second.Key + ";" + second.Value;
            return strA.CompareTo(strB);
        };

        public static Func<ResourceString, ResourceString, int> CompareRsFKV = (first, second) =>
        {
            if (second == null)
                return 1;

            var strA = first.FullNameInTree + ";" + first.Key + ";" + first.Value + ";";
            var strB = second.FullNameInTree + ";" + second.Key + ";" + second.Value + ";";
            return strA.CompareTo(strB);
        };

        public static Func<ResourceString, ResourceString, int> CompareRsFK = (first, second) =>
        {
            if (second == null)
                return 1;

            var strA = first.FullNameInTree + ";" + first.Key;
            var strB = second.FullNameInTree + ";" + second.Key;
            return strA.CompareTo(strB);
        };

        public static Func<ResourceString, ResourceString, int> CompareRsOF = (first, second) =>
        {
            if (second == null)
                return 1;

            var strA = first.Value + ";" + first.FullNameInTree;
            var strB = second.Value + ";" + second.FullNameInTree;
            return strA.CompareTo(strB);
        };

        public static Func<ResourceString, ResourceString, int> CompareRsTF = (first, second) =>
        {
            if (second == null)
                return 1;

            var strA = first.Translation + ";" + first.FullNameInTree;
            var strB = second.Translation + ";" + second.FullNameInTree;
            return strA.CompareTo(strB);
        };

        /// <summary>
        /// Each read creates a new Comparer that calls the current delegate in the matching static
        /// field.
        /// </summary>
        public static System.Collections.Generic.Comparer<ResourceString> ComparerRsOF
        {
            get
            {
                return Comparer<ResourceString>.Create((first, second) => CompareRsOF(first, second));
            }
        }

        public static System.Collections.Generic.Comparer<ResourceString> ComparerRsTF
        {
            get
            {
                return Comparer<ResourceString>.Create((first, second) => CompareRsTF(first, second));
            }
        }

        public static System.Collections.Generic.Comparer<ResourceString> ComparerRsKV
        {
            get
            {
                return Comparer<ResourceString>.Create((first, second) => CompareRsKV(first, second));
            }
        }

        public static System.Collections.Generic.Comparer<ResourceString> ComparerRsFKV
        {
            get
            {
                return Comparer<ResourceString>.Create((first, second) => CompareRsFKV(first, second));
            }
        }

        public static System.Collections.Generic.Comparer<ResourceString> ComparerRsFK
        {
            get
            {
                return Comparer<ResourceString>.Create((first, second) => CompareRsFK(first, second));
            }
        }

        public ResourceString(XmlNode seed) : base(seed) { }
        public ResourceString(IResourceNode seed) : base(seed) { }
        public override string NodeName { get { return Key; } }

        /// <summary>
        /// Absence of the no-translation-needed attribute means translation is needed. Assigning
        /// true removes the attribute; assigning false leaves it set to "true" and also deletes any
        /// translation element.
        /// </summary>
        public bool IsTranslationNeeded
        {
            get
            {
                return SeedNode.Attributes["no-translation-needed"] == null;
            }
            set
            {
                XmlAttribute noTranslationNeeded;
                if (!IsTranslationNeeded)
                {
                    noTranslationNeeded = (XmlAttribute)(XmlNode)SeedNode["no-translation-needed"];
                }
                else
                {
                    noTranslationNeeded = SeedNode.OwnerDocument.CreateAttribute("no-translation-needed");
                    noTranslationNeeded.Value = "true";
                    SeedNode.Attributes.Append(noTranslationNeeded);
                }
                if (value == true)
                {
                    SeedNode.RemoveAttribute("no-translation-needed");
                }
                if (value == false) Translation = null;
            }
        }

        /// <summary>
        /// Null means there is no translation element; assigning null removes it, while an empty
        /// string keeps an empty element, so HasTranslation stays true.
        /// </summary>
        public string Translation
        {
            get
            {
                if (GetTranslationNode() == null) return null;
                return GetTranslationNode().InnerText;
            }
            set
            {
                XmlElement node = GetTranslationNode();
                if (node == null)
                {
                    node = SeedNode.OwnerDocument.CreateElement("translation");
                    SeedNode.AppendChild(node);
                }
                if (value != null) node.InnerText = value;
                else SeedNode.RemoveChild(node);
            }
        }

        public bool HasTranslation
        {
            get { return (GetTranslationNode() != null); }
        }

        public XmlElement GetTranslationNode()
        {
            return SeedNode["translation"];
        }

        public bool HasOldTranslation
        {
            get { return (GetOldTranslationNode() != null); }
        }

        public XmlElement GetOldTranslationNode()
        {
            return SeedNode["oldtranslation"];
        }

        /// <summary>
        /// Holds a translation set aside by MergeResourceString when the source values differ, with
        /// the same null-removes-element rule as Translation.
        /// </summary>
        public string OldTranslation
        {
            get
            {
                if (GetOldTranslationNode() == null) return null;
                return GetOldTranslationNode().InnerText;
            }
            set
            {
                XmlElement node = GetOldTranslationNode();
                if (node == null)
                {
                    node = SeedNode.OwnerDocument.CreateElement("oldtranslation");
                    SeedNode.AppendChild(node);
                }
                if (value != null) node.InnerText = value;
                else SeedNode.RemoveChild(node);
            }
        }

        public bool HasEnglish
        {
            get
            {
                return (SeedNode["english"] != null);
            }
        }

        public XmlElement GetEnglishNode()
        {
            if (HasEnglish) return SeedNode["english"];
            else return null;
        }

        /// <summary>
        /// Same create-or-remove rule as Translation, on the english element.
        /// </summary>
        public string English
        {
            get
            {
                if (!HasEnglish) return null;
                return SeedNode["english"].InnerText;
            }
            set
            {
                XmlElement node = GetEnglishNode();
                if (node == null)
                {
                    node = SeedNode.OwnerDocument.CreateElement("english");
                    SeedNode.AppendChild(node);
                }
                if (value != null) node.InnerText = value;
                else SeedNode.RemoveChild(node);
            }
        }

        public string Key
        {
            get
            {
                // A resource-string element without a key element throws NullReferenceException
                // here.
                return SeedNode["key"].InnerText;
            }
        }

        public bool HasValue
        {
            get
            {
                return SeedNode["value"] != null;
            }
        }

        /// <summary>
        /// The getter returns null without a value element; the setter needs an existing one and
        /// otherwise throws NullReferenceException.
        /// </summary>
        public string Value
        {
            get
            {
                if (SeedNode["value"] == null) return null;
                return SeedNode["value"].InnerText;
            }
            set
            {
                SeedNode["value"].InnerText = value;
            }
        }

        public override IResourceInTree Parent { get { return ResourceFile; } }
        public override bool IsResourceString { get { return true; } }
        public ResourceFile ResourceFile
        {
            get
            {
                return new ResourceFile(SeedNode.ParentNode);
            }
        }

        public string FileName
        {
            get
            {
                return ResourceFile.FileName;
            }
        }

        /// <summary>
        /// The created, deleted and modified attributes are read-only here; each value is null when
        /// its attribute is absent.
        /// </summary>
        public bool HasAttributeCreated
        {
            get
            {
                return SeedNode.HasAttribute("created");
            }
        }

        public string AttributeCreatedValue
        {
            get
            {
                if (!HasAttributeCreated)
                    return null;

                return SeedNode.Attributes["created"].Value;
            }
        }

        public bool HasAttributeDeleted
        {
            get
            {
                return SeedNode.HasAttribute("deleted");
            }
        }

        public string AttributeDeletedValue
        {
            get
            {
                if (!HasAttributeDeleted)
                    return null;

                return SeedNode.Attributes["deleted"].Value;
            }
        }

        public bool HasAttributeModified
        {
            get
            {
                return SeedNode.HasAttribute("modified");
            }
        }

        public string AttributeModifiedValue
        {
            get
            {
                if (!HasAttributeModified)
                    return null;

                return SeedNode.Attributes["modified"].Value;
            }
        }


        /// <summary>
        /// The flag is copied first, and copying "not needed" deletes this string's translation. If
        /// the other has a translation, it is copied only when both Value texts are equal
        /// (ordinal); otherwise it goes to OldTranslation and this Translation stays as it was.
        /// Example: this Value "Save", other Value "Save file" with translation "Speichern" gives
        /// OldTranslation "Speichern".
        /// </summary>
        public void MergeResourceString(ResourceString other)
        {
            if (other == null)
                return;

            this.IsTranslationNeeded = other.IsTranslationNeeded;

            if (!other.HasTranslation)
                return;

            if (this.Value == other.Value)
            {
                this.Translation = other.Translation;
            }
            else
            {
                this.OldTranslation = other.Translation;
            }
        }

        /// <summary>
        /// Computed from the element on each read and never null: true when no translation is
        /// needed or a translation element exists.
        /// </summary>
        public override bool? IsTranslated { get => !IsTranslationNeeded || HasTranslation; }
    }
}
