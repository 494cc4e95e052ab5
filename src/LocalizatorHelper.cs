using System.Xml;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Resources;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Text;
using System.Resources.Extensions;

namespace telriLio
{
	public class LocalizatorHelper
	{
		#region Properties

		/// <summary>
		/// Null until a document with a root is loaded; members that query or edit the document
		/// dereference it, so they need a loaded document.
		/// </summary>
		public XmlElement RootElement => XmlDoc.DocumentElement;

		/// <summary>
		/// Same element as RootElement; the language, document-type and assemblies lookups go
		/// through this name.
		/// </summary>
		public XmlElement SeedNode => RootElement;

		/// <summary>
		/// Outer key is a source Value and inner key a FullNameInTree, so each source text maps to
		/// the strings that translate it. FillSuggestions assigns a new dictionary, so a reference
		/// taken from this property earlier keeps the old index.
		/// </summary>
		public Dictionary<string, Dictionary<string, ResourceString>> Suggestions => suggestions;

		/// <summary>
		/// Relative file name, so the log lands in the process's current working directory; the
		/// Similar fill overwrites it at start and appends to it afterwards.
		/// </summary>
		public static string FillWithAnotherLogPath => "fillWithAnother.log";

		public string LoadedXmlFilePath { get; set; }

		#endregion


		/// <summary>
		/// Public and reassignable: the constructor sets it and Init may replace it with a rebuilt
		/// document when the root is renamed, so callers must read this field again after
		/// construction rather than keep the document they passed in.
		/// </summary>
		public XmlDocument XmlDoc = new XmlDocument();
		
		/// <summary>
		/// Root name given to the rebuilt document when the other accepted root name is found.
		/// </summary>
		private readonly string RootElementDefaultName = "zaltaVik";
		private Dictionary<string, Dictionary<string, ResourceString>> suggestions = new Dictionary<string, Dictionary<string, ResourceString>>();
		private int cnt;
		
		
		/// <summary>
		/// A supplied document keeps its own whitespace setting; only a newly created one preserves
		/// whitespace. A given path is loaded into that document, replacing its content, and Init
		/// runs only if the root has one of the two recognized names, so an unrecognized file loads
		/// without normalization or suggestions.
		/// </summary>
		public LocalizatorHelper(string xmlPath, XmlDocument xmlDocument)
		{
			LoadedXmlFilePath = string.Empty;

			if(xmlDocument != null)
			{
				XmlDoc = xmlDocument;
			}
			else
			{
				XmlDoc = new XmlDocument();
				XmlDoc.PreserveWhitespace = true;
			}

			if(!string.IsNullOrEmpty(xmlPath))
			{
				// Load throws on a missing file or malformed XML, and the exception leaves the
				// constructor.
				XmlDoc.Load(xmlPath);
                LoadedXmlFilePath = xmlPath;
            }

            if (IsLoaded)
				Init();
		}
		public LocalizatorHelper(string xmlPath) : this(xmlPath, null)
		{
		}

		public LocalizatorHelper(XmlDocument xmlDocument) : this(null, xmlDocument)
		{
		}
		public LocalizatorHelper() : this(null, null)
		{
		}

		/// <summary>
		/// A document's indexer returns its first child element with that name, which can only be
		/// the root, so this checks the root name against the two accepted ones.
		/// </summary>
		public bool IsLoaded => XmlDoc !=null && (XmlDoc["zaltaVik"] != null || XmlDoc["EvdavoClient"] != null);
		/// <summary>
		/// Searches the whole document, so one assemblies element anywhere counts; Init uses this
		/// to decide whether the single-assembly layout must be rewrapped.
		/// </summary>
		public bool IsMultiAssembly => IsLoaded && XmlDoc.SelectNodes("//assemblies").Count > 0;

		public XmlElement GetAssembliesNode()
		{
			return SeedNode["assemblies"];
		}

		public string Copyright
		{
			get
			{
				string ret = string.Empty;
				if (!HasCopyright) return ret;
				XmlElement node =GetCopyrightNode();
				return node.InnerText ?? ret;
			}
			set
			{
				XmlElement node = GetCopyrightNode();
				// A missing element is created and appended at the end of the root before the
				// value is applied.
				if(node == null)
				{
					node =
						RootElement.OwnerDocument.CreateElement("copyright");
					RootElement.AppendChild(node);
				}
				node.InnerText = value;
				
				
			
				if(value == null)
					RootElement.RemoveChild(node);
			}
		}
		/// <summary>
		/// Reading DocumentType can write a default document-type element, so this check may change
		/// the document; the comparison ignores case, so "web" or "WEB" both count.
		/// </summary>
		public bool IsWebDocument => DocumentType.ToLowerInvariant() == DocumentTypeEn.Web.ToString().ToLowerInvariant();



		public XmlElement GetCopyrightNode()
		{
			return RootElement["copyright"];
		}
		public bool HasCopyright => GetCopyrightNode() != null;

		public bool HasLanguage => GetLanguageNode() != null;

		public XmlElement GetLanguageNode()
		{
			return SeedNode["language"];
		}
		public string Language
		{
			get
			{
				// The getter writes through the setter: on a document without a usable language
				// element, reading Language adds one holding the placeholder text, then returns
				// the trimmed text.
				if (GetLanguageNode() == null || string.IsNullOrEmpty(GetLanguageNode().InnerText.Trim()))
				{
					Language = "please_define_language";
				}
				return GetLanguageNode().InnerText.Trim();

			}
			set
			{
				// Null removes the element; any other value, including empty, is stored. Passing
				// null when no element exists creates one and removes it again.
				XmlElement node = GetLanguageNode();
				if(node == null)
				{
					node = SeedNode.OwnerDocument.CreateElement("language");
				
					SeedNode.AppendChild(node);
				}
				if(value != null)
				{
					node.InnerText = value;
				}
				else
				{
					SeedNode.RemoveChild(node);
				}
			}
		}

		public XmlElement GetDocumentTypeNode()
		{
			return SeedNode["document-type"];
		}
		public string DocumentType
		{
			get
			{
				// As with Language, reading supplies a default: a missing or blank document-type
				// becomes "Application" in the document.
				if (GetDocumentTypeNode() == null || string.IsNullOrEmpty(GetDocumentTypeNode().InnerText.Trim()))
				{
					DocumentType = DocumentTypeEn.Application.ToString();
				}
				return GetDocumentTypeNode().InnerText.Trim();

			}
			set
			{
				XmlElement node = GetDocumentTypeNode();
				// A new element goes in front of assemblies so the header elements stay ahead of
				// the assembly list; without an assemblies element it is appended.
				if (node == null)
				{
					node = SeedNode.OwnerDocument.CreateElement("document-type");

					XmlElement assembliesNode = GetAssembliesNode();
						
					if (assembliesNode != null)
					{
						SeedNode.InsertBefore(node, assembliesNode);
					}
					else
					{
						SeedNode.AppendChild(node);
					}
				}
				if (value != null)
				{
					node.InnerText = value;
				}
				else
				{
					SeedNode.RemoveChild(node);
				}
			}
		}
		/// <summary>
		/// Order matters: the two property reads write default language and document-type elements
		/// before the root may be rebuilt, and the rebuild copies them along; the layout conversion
		/// then runs on the new XmlDoc, and translations are cleared before the suggestion index is
		/// built so the index reflects the cleared document.
		/// </summary>
		public void Init()
		{
			// Each of the first two steps reads a property only for its side effect of adding a
			// missing header element.
			FixLanguage();
			FixDocumentType();
			FixRootElementName();
			ConvertOldToNew();
			EraseTranslationsInNoTranslationNeeded();
			EraseTranslationsInShowKeyFalse();
			FillSuggestions();
		}

		private void EraseTranslationsInNoTranslationNeeded()
		{
			// Strings marked as needing no translation lose any translation they carry, which also
			// keeps them out of GenerateRESX and GenerateResources output.
			var erasedRs = GetResourceStrings().Where(x=> !x.IsTranslationNeeded && x.HasTranslation).ToList();
            var erasedRsList = erasedRs.Select(x => $"{x.FullNameInTree}\nvalue:{x.Value}\ntran:{x.Translation}\n");
            string.Join("\n", erasedRsList.ToArray());
			erasedRs.ForEach(x=>x.Translation = null);
			
		}

		private void EraseTranslationsInShowKeyFalse()
		{
			// Keys that ShowKey hides lose their translations; for example key "button1.Size" in
			// file "App.Form1.resources" matches none of the shown patterns, so its translation is
			// cleared.
			var erasedRs = GetResourceStrings().Where(x=> !ShowKey(x, false) && x.HasTranslation).ToList();
            var erasedRsList = erasedRs.Select(x => $"{x.FullNameInTree}\nvalue:{x.Value}\ntran:{x.Translation}\n");
            string.Join("\n", erasedRsList.ToArray());
            erasedRs.ForEach(x=>x.Translation = null);
			
		}

		private void FixLanguage()
		{
			// The value is discarded; the read exists for the getter's side effect of writing the
			// placeholder language.
			var lang = Language;
		}
		private void FixDocumentType()
		{
			// Same pattern: reading the property writes "Application" when no document type is
			// set.
			var docType = DocumentType;
		}
		private void FillSuggestions()
		{
			// A string feeds suggestions only if it is displayable, needs translation and has a
			// non-empty translation.
			Func<ResourceString, bool> isSuggestionSource = (rs) => ShowKey(rs, false) && rs.IsTranslationNeeded && !string.IsNullOrEmpty(rs.Translation);
			List<ResourceString> allStrings = GetResourceStrings().Where(isSuggestionSource).ToList();
			// Replaces the whole index rather than merging, so entries added through
			// AddToSuggestions since the last rebuild are dropped unless they still qualify.
			suggestions = GetAllSuggestions(allStrings);
		}
		/// <summary>
		/// Looks up the exact source text with the dictionary's default ordinal, case-sensitive
		/// comparison and returns the distinct translations of every string sharing it; for three
		/// strings valued "Open" translated "A", "A" and "B" the result holds "A" and "B". Null,
		/// empty or unknown text gives an empty list.
		/// </summary>
		public IEnumerable<string> FindSuggestions(string searchString)
		{
			var ret = new List<string>();
			if(string.IsNullOrEmpty(searchString)) return ret;
			Dictionary<string, ResourceString> tranDicSuggestion;
			suggestions.TryGetValue(searchString, out tranDicSuggestion);
			if(tranDicSuggestion == null)
				return ret;
			return tranDicSuggestion.Values.Select(x => x.Translation).Distinct().ToList();
		}

		/// <summary>
		/// Looks up the string's current Value and removes its FullNameInTree entry; if the string
		/// was filed under a different Value, nothing is removed. An emptied inner dictionary stays
		/// in the index, so FindSuggestions then returns an empty list for that text.
		/// </summary>
		public void RemoveFromSuggestions(ResourceString rs)
		{
			Dictionary<string, ResourceString> tranDicSuggestion;
			suggestions.TryGetValue(rs.Value, out tranDicSuggestion);
			tranDicSuggestion?.Remove(rs.FullNameInTree);
		}
		/// <summary>
		/// Unlike FillSuggestions, no visibility or need-for-translation check is made here; only
		/// an empty translation is rejected.
		/// </summary>
		public void AddToSuggestions(ResourceString rs)
		{
			AddOrUpdateSuggestion(rs, suggestions);
		}


		/// <summary>
		/// Builds a fresh index from the given strings in order; when two share a FullNameInTree
		/// the first one seen stays.
		/// </summary>
		private Dictionary<string, Dictionary<string, ResourceString>> GetAllSuggestions(IEnumerable<ResourceString> resourceStrings)
		{
			var suggestionsToUpdate = new Dictionary<string, Dictionary<string, ResourceString>>();
			int count = 0;
			foreach(ResourceString rs in resourceStrings)
			{
				this.AddOrUpdateSuggestion(rs, suggestionsToUpdate);
				count++;
			}
			
			return suggestionsToUpdate;
		}

		/// <summary>
		/// Adds only: when the inner dictionary already holds this FullNameInTree, the stored
		/// object is kept, so a changed translation is picked up only after RemoveFromSuggestions.
		/// Strings without translation are ignored.
		/// </summary>
		private void AddOrUpdateSuggestion(ResourceString resourceString, Dictionary<string, Dictionary<string, ResourceString>> suggestionsToUpdate)
		{
			ResourceString rs = resourceString;
			if (string.IsNullOrEmpty(rs.Translation)) return;

			Func<Dictionary<string, ResourceString>> CreateDictForKey = () =>
			{
				return new Dictionary<string, ResourceString>{
					{rs.FullNameInTree, rs}
				};
			};
			Func<Dictionary<string, ResourceString>, Dictionary<string, ResourceString>> AddToExistingDict = tranDicSuggestion =>
			{
				ResourceString existing = null;
				tranDicSuggestion.TryGetValue(rs.FullNameInTree, out existing);
				if (existing != null) return tranDicSuggestion;
				tranDicSuggestion.Add(rs.FullNameInTree, rs);
                cnt++;
				return tranDicSuggestion;
			};

			Dictionary<string, ResourceString> tranDicSuggestion = null;
			// A source text seen for the first time gets a new inner dictionary holding just this
			// string.
			suggestionsToUpdate.TryGetValue(rs.Value, out tranDicSuggestion);
			if (tranDicSuggestion == null)
			{
				suggestionsToUpdate.Add(rs.Value, CreateDictForKey());
			}
			else
			{
				AddToExistingDict(tranDicSuggestion);
			}
		}

		/// <summary>
		/// Locates this document's string with the same assembly name, file name and key as the
		/// patch, which may come from another document, and merges the patch into it; returns false
		/// when any of the three levels has no match.
		/// </summary>
		public bool Patch(ResourceString patch)
		{
			ResourceString toPatch = FindResourceString(patch);
			if (toPatch == null) return false;
			toPatch.MergeResourceString(patch);
			return true;
		}
		
		

		/// <summary>
		/// Visibility depends on the name of the string's resource file and on its key; the string
		/// overload holds the rules.
		/// </summary>
		public static bool ShowKey(ResourceString resourceString, bool showNonText)
		{
			return ShowKey(resourceString.ResourceFile.FileName, resourceString.Key, showNonText);
		}

		public static bool ShowKeyOld(ResourceString resourceString, bool showNonText)
		{
			return ShowKeyOld(resourceString.ResourceFile.FileName, resourceString.Key, showNonText);
		}

		private void TestShowKey()
		{
			var resourceStrings = GetResourceStrings();
			var resourcesOld = resourceStrings.Where(rs => ShowKeyOld(rs, false)).ToList();
			var resourcesNew = resourceStrings.Where(rs => ShowKey(rs, false)).ToList();
			var dic = new ConcurrentDictionary<string, int>();
			resourcesOld.ForEach(rs => dic.AddOrUpdate(rs.FullNameInTree, 1, (s, i) => 1));
			resourcesNew.ForEach(rs => dic.AddOrUpdate(rs.FullNameInTree, 2, (s, i) => 3));
			var diff = dic.Where(d => d.Value != 3).Select(d => d.Key).ToList();
			var diffString = string.Join(Environment.NewLine, diff);
			var resourcesNewByName = new ConcurrentDictionary<string, ResourceString>();
			resourcesNew.ForEach(rs => resourcesNewByName.AddOrUpdate(rs.FullNameInTree, rs, (s, res) => res));

			var sb = new StringBuilder();
			diff.ForEach(d =>
			{
				ResourceString rs;
				resourcesNewByName.TryGetValue(d, out rs);
				sb.AppendLine(d + ":");
				sb.AppendLine(rs.Value);
				sb.AppendLine();
			});
			var result = sb.ToString();


		}

		/// <summary>
		/// A key is shown when showNonText is set, or when its file or key matches one of the
		/// listed patterns and the key does not start with "__" or "&gt;&gt;". Traced: key
		/// "button1.Text" in file "App.Form1.resources" matches ".Text" and is shown; any key of a
		/// file whose name has no dot, or contains " " or ".Resources.", is shown unless it starts
		/// with "__" or "&gt;&gt;".
		/// </summary>
		public static bool ShowKey(string resourceFileName, string resourceStringKey, bool showNonText)
		{
			// Because "Text" contains no dot, this equals "the key has a dot and ends with Text",
			// so it also covers the ".Text", ".HeaderText", ".ToolTipText" and ".DisplayText"
			// tests below; "grid.EmptyText" is shown through it alone.
			bool isDisplayText = resourceStringKey.Contains(".") &&
			                      resourceStringKey.Substring(resourceStringKey.IndexOf('.')).EndsWith("Text");

			return showNonText ||
			       ((!resourceFileName.Contains(".") ||
			         resourceFileName.Contains(" ") ||
			         resourceFileName.EndsWith("xsd", StringComparison.CurrentCultureIgnoreCase) ||
			         resourceFileName.Contains(".Resources.") ||
			         resourceFileName.Contains(".App_LocalResources.") || //ASPNET
			         resourceFileName.Contains(".App_GlobalResources.") || //ASPNET
			         resourceStringKey.EndsWith(".DisplayText") ||
			         resourceStringKey.StartsWith("@") || // eg. this is a file edited by vs dev, we shouldn't try to change it. 
			         isDisplayText ||
			         resourceStringKey.EndsWith(".Text")
			         || resourceStringKey.EndsWith(".HeaderText")
			         || resourceStringKey.EndsWith(".ToolTip")
			         || resourceStringKey.EndsWith(".ToolTipText")
			         || resourceStringKey.EndsWith(".Description")
			         || resourceStringKey.EndsWith(".Title")
			         || resourceStringKey.Contains(".Items")
			         || resourceStringKey.Contains(".NoItemsText")
			         || resourceStringKey.Contains(".AccessibleName")
			         || resourceStringKey.Contains(".Caption")
			         || resourceStringKey.Contains(".AddNewItemText")) &&
			        !resourceStringKey.StartsWith("__") &&
			        !resourceStringKey.StartsWith(">>"));
		}
		/// <summary>
		/// Returns false only when every nested test passes: showNonText is off, the file name has
		/// a dot and is not an xsd, the key is neither a ".DisplayText" nor an "@" key, and the
		/// file and key fall outside the shown cases. Unlike ShowKey, keys of
		/// "Properties.Resources.resources" reach the final test and are hidden there, while other
		/// ".Resources." files are shown whole.
		/// </summary>
		public static bool ShowKeyOld(string resourceFileName, string resourceStringKey, bool showNonText)
		{
			bool isDisplayText = resourceStringKey.Contains(".") && resourceStringKey.Substring(resourceStringKey.IndexOf('.')).EndsWith("Text");
			if(!showNonText)
			{
				if(resourceFileName.Contains("."))
				{
					if(!resourceFileName.EndsWith("xsd", StringComparison.CurrentCultureIgnoreCase))
					{
						if(!resourceFileName.Contains(".Resources.") ||
							resourceFileName.Contains("Properties.Resources.resources"))
						{
							if(!resourceFileName.Contains(".App_LocalResources.") && //ASPNET
								!resourceFileName.Contains(".App_GlobalResources.")
								|| resourceStringKey.StartsWith("__"))
							{
								if(resourceFileName.Contains(".Resources.") ||
									resourceStringKey.StartsWith(">>")
									|| (!resourceStringKey.EndsWith(".Text") && !resourceStringKey.EndsWith(".HeaderText") && !isDisplayText
										&& !resourceStringKey.EndsWith(".ToolTip") && !resourceStringKey.EndsWith(".ToolTipText")
										&& !resourceStringKey.EndsWith(".Description") && !resourceStringKey.EndsWith(".Title")
										&& !resourceStringKey.Contains(".Items") && !resourceStringKey.Contains(".NoItemsText") && !resourceStringKey.Contains(".AccessibleName")
									))
								{
									if(!resourceStringKey.EndsWith(".DisplayText")
										//edited
										&& !resourceStringKey.StartsWith("@")// eg. this is a file edited by vs dev, we shouldn't try to change it. 
									)
									{
										return false;
									}
								}
							}
						}
					}
				}
			}
			return true;

		}
		/// <summary>
		/// Serializes through a copy loaded with PreserveWhitespace off, so Save writes indented
		/// output whatever whitespace XmlDoc kept; XmlDoc itself is not changed, and
		/// LoadedXmlFilePath is updated only after Save returns.
		/// </summary>
		public void SaveXML(string file)
		{
			var doc = new XmlDocument { PreserveWhitespace = false};
			doc.LoadXml(XmlDoc.OuterXml);
			doc.Save(file);
            this.LoadedXmlFilePath = file;
		}

		/// <summary>
		/// Only displayable strings without a translation are filled. The default single space
		/// counts as a translation afterwards, and CheckParametersForDllGeneration does not flag it
		/// as blank because IsNullOrNewLine(" ") is false.
		/// </summary>
		public void FillBlankTranslations(string fill = " ")
		{
			var rss = GetResourceStrings()
				.Where(x => ShowKey(x, false) && !x.HasTranslation);
			foreach(var rs in rss)
			{
				rs.Translation = fill;
			}
		}

		/// <summary>
		/// Writes one .resx per savable resource file, holding only translations that differ from
		/// the source value; a file whose translations are all missing or equal to their values
		/// produces no output and no directory. Reading Language here may insert the placeholder
		/// language element into the document.
		/// </summary>
		public void GenerateRESX(string rootPath)
		{
			List<ResourceAssembly> assemblies = GetAssemblies();
			foreach(ResourceAssembly asm in assemblies)
			{
				var resourceFiles = asm.ResourceFiles.Where(x => x.IsResxSavable);
				foreach(ResourceFile rf in resourceFiles)
				{
					var resourceStrings = rf.ResourceStrings.Where(x=>x.HasTranslation && x.Translation != x.Value);
					if(!resourceStrings.Any()) continue;
					string directory = rf.GetResxDirectory(rootPath);
					string filename = rf.GetResxFileName(Language);
					if(!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					using ResXResourceWriter writer = new ResXResourceWriter(rf.GetResxFullFilename(rootPath, Language));
					foreach(ResourceString resourceString in resourceStrings)
					{
						string nm = resourceString.Key;
						string val = resourceString.Translation;

						// Translations carrying the ListViewItem marker are written as
						// ListViewItem objects instead of strings.
						writer.AddResource(nm, FixResourceTranslation(val));
					}
					writer.Close();
				}
			}
		}
		/// <summary>
		/// Unlike GenerateRESX, every file's .resources output goes into the single directory from
		/// ResourceFile.GetResourceDirectory(rootPath), which GenerateDlls deletes afterwards. A
		/// file qualifies when any string has a translation and needs one, but only strings whose
		/// IsTranslated is true are written, so a qualifying file can yield a resources file with
		/// no entries.
		/// </summary>
		public void GenerateResources(string rootPath)
		{
			List<ResourceAssembly> assemblies = GetAssemblies();
			foreach(ResourceAssembly asm in assemblies)
			{
				var resourceFiles = asm.ResourceFiles.Where(x => x.IsResxSavable);
				foreach(ResourceFile rf in resourceFiles)
				{
					var resourceStrings = rf.ResourceStrings.Where(x=> x.HasTranslation && x.IsTranslationNeeded);
					if(!resourceStrings.Any())
						continue;
					string directory = ResourceFile.GetResourceDirectory(rootPath);
					string filename = rf.GetResourceFileName(Language);
					if(!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					using ResourceWriter writer = new ResourceWriter(rf.GetResourceFullFilename(rootPath, Language));
					foreach(ResourceString resourceString in resourceStrings.Where(s=>s.IsTranslated.Value))
					{
						string nm = resourceString.Key;
						string val = resourceString.Translation;

						writer.AddResource(nm, FixResourceTranslation(val));
					}
					writer.Close();
				}
			}
		}
		public void GenerateDlls(string rootPath)
		{
			// Resource files are written first into the temporary directory, presumably read by
			// SaveDll, and that directory is deleted once every DLL is built; a compiler failure
			// leaves it.
			GenerateResources(rootPath);
			List<ResourceAssembly> assemblies = GetAssemblies();
			foreach(ResourceAssembly asm in assemblies)
			{
				asm.SaveDll(rootPath, Language, Copyright);
			}
			var tempDir = ResourceFile.GetResourceDirectory(rootPath);
			if(Directory.Exists(tempDir))
			{
				Directory.Delete(tempDir, true);
			}
		}


		/// <summary>
		/// Any translation containing "ListViewItem: {" becomes a ListViewItem whose Text is the
		/// braced part; every other translation is passed on as the string.
		/// </summary>
		private object FixResourceTranslation(string resourceTranslation)
		{
			
			object obj;
			if(resourceTranslation.Contains("ListViewItem: {"))
			{
				obj = DeserializeListViewItem(resourceTranslation);
			}
			else
			{
				obj = resourceTranslation;
			}
			return obj;
		}
		private ListViewItem DeserializeListViewItem(string str) 
		{
				var ret = new ListViewItem();
				// Takes the text between the first '{' and the first '}' after it, or the end
				// when none follows; for "ListViewItem: {Open}" that is "Open".
				int start =str.IndexOf("{")+1; 
				int end = str.IndexOf("}", start); 
				ret.Text = end < 0 ? str.Substring(start) : str.Substring(start, end-start); 
				return ret;
		}

		/// <summary>
		/// Loads the assembly into the current process with Assembly.LoadFrom and writes a
		/// one-assembly document in the multi-assembly layout: a zaltaVik root with generator
		/// version, empty language, Application document type, and an assemblies element holding
		/// one assembly with its file name and file version. Each manifest resource that opens
		/// becomes a resource-file element, and its usable entries are stored as a key plus a
		/// ToString() value.
		/// </summary>
		public static XmlDocument GenerateXml(string filename)
		{
			Assembly assm = Assembly.LoadFrom(filename);
			using(StringWriter sw = new StringWriter())
			{
				using(XmlTextWriter xtw = new XmlTextWriter(sw))
				{
					xtw.Formatting = Formatting.Indented;
					xtw.WriteStartDocument();
					xtw.WriteStartElement("zaltaVik");
					xtw.WriteElementString("generator-version", FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString());
					xtw.WriteElementString("language", string.Empty);
					xtw.WriteElementString("document-type", DocumentTypeEn.Application.ToString());
					xtw.WriteStartElement("assemblies");
					xtw.WriteStartElement("assembly");
					xtw.WriteAttributeString("assembly-name", Path.GetFileName(filename));
					FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assm.Location);
					xtw.WriteElementString("file-version", fvi.FileVersion ?? string.Empty);

					if(IsASPNetAssembly(assm))
						xtw.WriteElementString("is-asp-net-resource", "true");
					foreach(string str in assm.GetManifestResourceNames())
					{
						// Resource names containing any of these substrings, compared
						// case-sensitively, are not read at all.
						if(
							str.IndexOf("sql") < 0 &&
							str.IndexOf("dtd") < 0
							&& str.IndexOf("kez") < 0
							&& str.IndexOf("pke") < 0
							&& str.IndexOf("txt") < 0
							&& str.IndexOf("bmp") < 0
							&& str.IndexOf("jsx") < 0
							&& str.IndexOf("cssx") < 0
							)
							try
							{
								using ResourceSet rs = new System.Resources.ResourceSet(new DeserializingResourceReader(assm.GetManifestResourceStream(str)));
								// The ResourceSet is opened before the element is started, so an
								// exception thrown while opening it leaves no resource-file
								// element behind.
								xtw.WriteStartElement("resource-file");
								xtw.WriteAttributeString("filename", str);
								IDictionaryEnumerator idf = rs.GetEnumerator();
								while (idf.MoveNext())
								{
									// Null values, images and raw bytes are left out; every other
									// value, including enums or other objects, is recorded through
									// ToString().
									if(idf.Value != null &&
										!(idf.Value is System.Drawing.Bitmap) &&
										!(idf.Value is System.Drawing.Icon) &&
										!(idf.Value is byte[]))
									{
										xtw.WriteStartElement("resource-string");
										xtw.WriteElementString("key", idf.Key.ToString());
										xtw.WriteElementString("value", idf.Value.ToString());
										xtw.WriteEndElement();
									}
								}
								xtw.WriteEndElement();
							}
							catch(ArgumentException)
							{
								// Unable to load culture id 1034.
							}
							catch(NotSupportedException)
							{
								// object could not be deserialized
							}
					}
					// Closes assembly, assemblies and the root, in that order.
					xtw.WriteEndElement();
					xtw.WriteEndElement();
					xtw.WriteEndElement();

					XmlDocument doc = new XmlDocument();
					// The written text is parsed back so the caller gets an XmlDocument; the
					// declaration names UTF-16, the StringWriter's encoding.
					doc.LoadXml(sw.ToString());
					return doc;
				}
			}
		}
		/// <summary>
		/// Case-sensitive substring test: any manifest resource name containing "asp" marks the
		/// assembly, which GenerateXml records as is-asp-net-resource.
		/// </summary>
		private static bool IsASPNetAssembly(Assembly a)
		{
			foreach(string s in a.GetManifestResourceNames())
			{
				if(s.IndexOf("asp") >= 0)
					return true;
			}
			return false;
		}
		/// <summary>
		/// The "//assembly" path starts at the document root whatever node it is run on, so
		/// startNode only decides which document is searched, not which subtree. Each call builds
		/// new wrappers over the current nodes.
		/// </summary>
		public List<ResourceAssembly> GetAssemblies(XmlNode startNode = null)
		{
			var list = new List<ResourceAssembly>();
			foreach(XmlNode node in (startNode ?? RootElement).SelectNodes("//assembly"))
			{
				list.Add(new ResourceAssembly(node));
			}
			return list;
		}
		public List<ResourceAssembly> GetAssembliesSorted()
		{
			var list = GetAssemblies();
			// string.CompareTo is a culture-sensitive comparison of FullNameInTree.
			list.Sort((x,y) => x.FullNameInTree.CompareTo(y.FullNameInTree));
			return list;
		}

		public List<ResourceFile> GetResourceFiles(XmlNode startNode = null)
		{
			XmlNode rootNode = startNode == null ? RootElement : startNode;

			var list = new List<ResourceFile>();
			// Same document-wide search as GetAssemblies, here for every resource-file element.
			foreach (XmlNode node in rootNode.SelectNodes("//resource-file"))
			{
				list.Add(new ResourceFile(node));
			}
			return list;
		}

		public List<ResourceString> GetResourceStrings(XmlNode startNode = null)
		{
			XmlNode rootNode = startNode == null ? RootElement : startNode;

			var list = new List<ResourceString>();
			// Every resource-string element in document order; several members above start from
			// this list.
			foreach (XmlNode node in rootNode.SelectNodes("//resource-string"))
			{
				list.Add(new ResourceString(node));
			}
			return list;
		}
		/// <summary>
		/// Matches by FullNameInTree, so the argument may belong to another helper; the first match
		/// wins when names repeat.
		/// </summary>
		public ResourceAssembly FindResourceAssembly(ResourceAssembly other)
		{
			ResourceAssembly thisAsm =
				GetAssemblies()
					.Where(x => x.FullNameInTree == other.FullNameInTree)
					.FirstOrDefault();
			return thisAsm;
		}
		public ResourceFile FindResourceFile(ResourceFile other)
		{
			// Resolves the assembly first, then the file by FileName within it; null when either
			// is absent.
			var thisAsm = FindResourceAssembly(other.ResourceAssembly);
			if(thisAsm == null) return null;
			ResourceFile thisRf =
				thisAsm.ResourceFiles
					.Where(x => x.FileName == other.FileName)
					.FirstOrDefault();
			return thisRf;
		}

		public ResourceString FindResourceString(ResourceString other)
		{
			var thisRf = FindResourceFile(other.ResourceFile);
			if(thisRf == null) return null;	
			ResourceString thisRs =
				thisRf.ResourceStrings
					.Where(x => x.Key == other.Key)
					.FirstOrDefault();
			return thisRs;
		}

		/// <summary>
		/// Deep-copies every assembly element of the other document into this document's assemblies
		/// element without merging, so an assembly present in both appears twice afterwards. This
		/// document needs an assemblies element, which Init creates for loaded documents. The
		/// suggestion index is then rebuilt over the combined strings.
		/// </summary>
		public void Add(LocalizatorHelper other)
		{
			List<ResourceAssembly> assemblies = other.GetAssemblies();
			XmlElement asmsNode = SeedNode["assemblies"];
			foreach(ResourceAssembly asm in assemblies)
			{
				// ImportNode is needed because a node from another XmlDocument cannot be appended
				// directly.
				XmlNode importNode = XmlDoc.ImportNode(asm.SeedNode, true);
				asmsNode.AppendChild(importNode);
			}
			FillSuggestions();
		}
		public void Add(string xmlPath)
		{
			LocalizatorHelper loc = new LocalizatorHelper(xmlPath);
			Add(loc);
		}


		
		private void FillWithAnotherTwoTranslations(LocalizatorHelper otherLoc)
		{
			// Swaps English into Value on this document first, so the exact match compares the
			// other document against the English texts; the swap is not reversed afterwards.
			SwapEnglishAndValue(this);
			FillWithAnother(otherLoc, FillWithAnotherEn.ExactMatch);
		}

		private void FillWithAnotherExactMatch(LocalizatorHelper otherLoc)
		{
			// Exact match over the whole document: candidates are the other document's strings
			// that have a translation or need none, sorted by ComparerRsFK, and each of this
			// document's strings takes the first candidate equal to it under that comparer. No log
			// is written and the all-same shortcut is off.
			List<ResourceString> originalResourceStrings = this.GetResourceStrings();
			List<ResourceString> allRefillResourceStrings = otherLoc.GetResourceStrings().Where(x => x.HasTranslation || !x.IsTranslationNeeded ).ToList();
			Comparer<ResourceString> comparer = ResourceString.ComparerRsFK;
			allRefillResourceStrings.Sort(comparer);
			FillOriginalGroupWithRefillGroup(originalResourceStrings,allRefillResourceStrings, comparer, false, false);
		}

		/// <summary>
		/// Both lists are sorted by ComparerRsKV, then this document's strings are handled as runs
		/// of equal items; for each run FindRange pulls the equal candidates and the two groups are
		/// merged under ComparerRsFKV, logging strings left unmatched. Traced over items sorted as
		/// [a, a, b]: the first pass collects indices 0 and 1 and stops at b, so the next pass
		/// starts at 2.
		/// </summary>
		private void FillWithAnotherSimilar(LocalizatorHelper otherLoc)
		{
			LogFillWithAnotherStart();
			// The fill counter is static and is reset only here, so the count logged at the end
			// covers just this run.
			fillWithAnotherKeyFilledCnt = 0;

			List<ResourceString> originalResourceStrings = this.GetResourceStrings();
			originalResourceStrings.Sort(ResourceString.ComparerRsKV);
			int rsCount = originalResourceStrings.Count;
			List<ResourceString> allRefillResourceStrings = otherLoc.GetResourceStrings().Where(x => x.HasTranslation || !x.IsTranslationNeeded).ToList();
			allRefillResourceStrings.Sort(ResourceString.ComparerRsKV);
			
			int index = 0;
			while(index < rsCount)
			{
				var rsRoot = originalResourceStrings[index];

				int nextIndex = index;

				
				var originalResourceStringRange = new List<ResourceString>();

				// The loop always admits rsRoot itself, then reads the next element until the
				// comparer reports a different item or the list ends.
				for(var rs = rsRoot; rs != null && ResourceString.CompareRsKV(rsRoot, rs) == 0; rs = nextIndex < rsCount ? originalResourceStrings[nextIndex] : null)
				{
					originalResourceStringRange.Add(rs);
					nextIndex++;
				}

				var refillResourceStringRange = FindRange(allRefillResourceStrings, rsRoot, ResourceString.ComparerRsKV);
				FillOriginalGroupWithRefillGroup(originalResourceStringRange,
														refillResourceStringRange, ResourceString.ComparerRsFKV, true);
				index = nextIndex;
			}
			LogFillWithAnotherResult();
		}

		public void FillWithAnother(LocalizatorHelper otherLoc, FillWithAnotherEn fillWithAnotherVariant)
		{
			// The other document's language is copied first whenever it has a language element,
			// even for a variant the switch then ignores.
			if(otherLoc.HasLanguage)
			{
				Language = otherLoc.Language;
			}

			switch(fillWithAnotherVariant)
			{
				case FillWithAnotherEn.ExactMatch:
					FillWithAnotherExactMatch(otherLoc);
					break;
				case FillWithAnotherEn.Similar:
					FillWithAnotherSimilar(otherLoc);
					break;
				case FillWithAnotherEn.TwoTranslations:
					FillWithAnotherTwoTranslations(otherLoc);
					break;

				default:
					return;
			}
		}


		/// <summary>
		/// For strings with a translation or needing one, English and Value trade places, except
		/// that an empty English leaves Value as it is: English "E" with Value "V" gives English
		/// "V", Value "E"; an empty English gives English "V", Value "V".
		/// </summary>
		public static void SwapEnglishAndValue(LocalizatorHelper loc)
		{
			loc.GetResourceStrings()
				.Where(x=> x.HasTranslation || x.IsTranslationNeeded).ToList()
				.ForEach(x =>
				{
					var tmp = x.English;
					x.English = x.Value;
					x.Value = string.IsNullOrEmpty(tmp) ? x.Value : tmp;
				});
		}

		/// <summary>
		/// Same exchange between English and Translation, with the same rule for an empty English.
		/// </summary>
		public static void SwapEnglishAndTranslation(LocalizatorHelper loc)
		{
			loc.GetResourceStrings()
				.Where(x => x.HasTranslation || x.IsTranslationNeeded).ToList()
				.ForEach(x =>
				{
					var tmp = x.English;
					x.English = x.Translation;
					x.Translation = string.IsNullOrEmpty(tmp) ? x.Translation : tmp;
				});
		}

		/// <summary>
		/// Static, so shared by every helper instance; each filled string adds one in
		/// FillOriginalGroupWithRefillGroup.
		/// </summary>
		private static int fillWithAnotherKeyFilledCnt = 0;

		private void LogFillWithAnotherStart()
		{
			var now = DateTime.Now;
			// Overwrites the log of an earlier run; "{now:s}" is the sortable date-time format.
			File.WriteAllText(FillWithAnotherLogPath, $"Refill Started @ {now:s}.\n");
		}

		private void LogFillWithAnotherResult()
		{
			File.AppendAllText(FillWithAnotherLogPath, $"KeysFilled: {fillWithAnotherKeyFilledCnt}.\n");
		}
		/// <summary>
		/// Requires sortedItems to be sorted by the same comparer. BinarySearch finds some equal
		/// item, possibly in the middle of a run, so the code widens downward and upward while
		/// neighbours compare equal to it. Traced on [A, B, B, B, C] looking for B: a hit at index
		/// 2 widens to indices 1 through 3 and returns the three B items. A miss returns an empty
		/// list.
		/// </summary>
		private List<T> FindRange<T>(List<T> sortedItems, T itemToFind, Comparer<T> comparer)
		{
			List<T> ret = new List<T>();
			int index = sortedItems.BinarySearch(itemToFind, comparer);

			if(index < 0)
				return ret;

			bool isEqual = false;

			int indexBottom = index;

			do
			{
				isEqual = false;
				if(indexBottom - 1 < 0)
					break;
				if(comparer.Compare(sortedItems[index], sortedItems[indexBottom - 1]) == 0)
				{
					isEqual = true;
					indexBottom--;
				}
			}while(isEqual);


			int cnt = sortedItems.Count;
			int indexTop = index;

			do
			{
				isEqual = false;
				if(indexTop + 1 >= cnt)
					break;
				if(comparer.Compare(sortedItems[index], sortedItems[indexTop + 1]) == 0)
				{
					isEqual = true;
					indexTop++;
				}
			}while(isEqual);

			for(int i = indexBottom; i <= indexTop; i++)
			{
				ret.Add(sortedItems[i]);
			}

			return ret;
		}

		private void FillOriginalGroupWithRefillGroup(List<ResourceString> originalGroup, List<ResourceString> refillGroup,
														Comparer<ResourceString> exactComparer, bool withLog = false, bool copyFirstWhenAllSame = true)
		{
			// Empty groups do nothing and add nothing to the counter.
			if(originalGroup.Count == 0 || refillGroup.Count == 0)
				return;

			// Inside one Similar group, whose candidates share key and value, it does not matter
			// which candidate is picked when every one carries the same translation, so the first
			// is copied; otherwise, and always for an exact match over the whole document, the
			// candidate must match the original under exactComparer.
			var refillTranslationsCnt = refillGroup.Select(x => x.Translation).Distinct().Count();
			bool allSame = copyFirstWhenAllSame && refillTranslationsCnt == 1;

			// CopyFromSame binary-searches refillGroup through FindRange, so the list is sorted by
			// exactComparer here; the sort changes the caller's list in place.
			if(!allSame)
				refillGroup.Sort(exactComparer);

			Func<ResourceString, List<ResourceString>, bool> CopyFromFirst = (origResourceString, refillResourceStrings) =>
			{
				ResourceString refill = refillGroup.First();
				origResourceString.MergeResourceString(refill);
				return true;
			};
			Func<ResourceString, List<ResourceString>, bool> CopyFromSame = (origResourceString, refillResourceStrings) =>
			{
				// Takes the first candidate equal to this document's string under exactComparer;
				// returns false when there is none, which the caller logs if asked.
				ResourceString refillResourceStringRs = this.FindRange(refillGroup, origResourceString, exactComparer).FirstOrDefault();
				if (refillResourceStringRs == null) return false;
				origResourceString.MergeResourceString(refillResourceStringRs);
				return true;
			};

			var CopyFromFunc = (allSame) ? CopyFromFirst : CopyFromSame;

			foreach(var origResourceString in originalGroup)
			{
				var isFilled = CopyFromFunc(origResourceString, refillGroup);
				fillWithAnotherKeyFilledCnt += isFilled ? 1 : 0;
				if(!isFilled && withLog)
				{
					LogFillWithAnotherRefillNotChosen(FillWithAnotherLogPath, origResourceString, refillGroup);
				}
			}
		}

		/// <summary>
		/// Appends the unmatched string's key, value and file, then one line per candidate with its
		/// translation and file, ending with an empty line.
		/// </summary>
		private void LogFillWithAnotherRefillNotChosen(string file, ResourceString original, IEnumerable<ResourceString> posibilities)
		{
			var logs = new List<string>();
			logs.Add($"More options for: {@original.Key} : {@original.Value} : {@original.FileName}");
			foreach(var posibility in posibilities)
			{
				logs.Add($"{posibility.Translation} : {posibility.FileName}");
			}
			logs.Add(Environment.NewLine);

			
			File.AppendAllText(file, string.Join(Environment.NewLine, logs.ToArray()));
		}


		/// <summary>
		/// Rewraps a document that has no assemblies element: a new assemblies element with one
		/// assembly is appended to the root and named from the root's assembly-name child, which
		/// must exist and is then removed. is-asp-net-resource and file-version move into the
		/// assembly when present, and every resource-file element moves under it too.
		/// </summary>
		private void ConvertOldToNew()
		{
			if(IsMultiAssembly) return;

			XmlNode asmsNode = XmlDoc.CreateNode(XmlNodeType.Element, "assemblies", null);
			RootElement.AppendChild(asmsNode);

			XmlElement assemblyNameNode = RootElement["assembly-name"];
			string asmName = assemblyNameNode.InnerText;
			RootElement.RemoveChild(assemblyNameNode);

			XmlNode asmNode = XmlDoc.CreateNode(XmlNodeType.Element, "assembly", null);
			asmsNode.AppendChild(asmNode);
			XmlAttribute asmNameAttr = XmlDoc.CreateAttribute("assembly-name");
			asmNameAttr.Value = asmName;
			asmNode.Attributes.Append(asmNameAttr);

			XmlElement isAspNetNode = RootElement["is-asp-net-resource"];
			if(isAspNetNode != null)
			{
				asmNode.AppendChild(isAspNetNode);
			}

			XmlElement fileVersionNode = RootElement["file-version"];
			if (fileVersionNode != null)
			{
				asmNode.AppendChild(fileVersionNode);
			}

			// The matches are copied to a list before being moved, since AppendChild takes each
			// node out of its old place while the node list would still be walked.
			XmlNodeList rfs = RootElement.SelectNodes("//resource-file");
			List<XmlNode> rfsToMove = new List<XmlNode>();
			foreach(XmlNode rf in rfs)
			{
				rfsToMove.Add(rf);
			}
			foreach(XmlNode rf in rfsToMove)
			{
				asmNode.AppendChild(rf);
			}
		}
		


		/// <summary>
		/// When the root has the other accepted name, a new document is built with the default root
		/// name and the old root's inner XML; the old root's attributes are not carried over. The
		/// declaration keeps the old version and encoding, or uses 1.0 and utf-16 when the
		/// document's first child is not a declaration.
		/// </summary>
		private void FixRootElementName()
		{
			if(RootElement.Name != "EvdavoClient") return;

			XmlDocument newDoc = new XmlDocument();

			XmlDeclaration oldDeclaration = XmlDoc.FirstChild as XmlDeclaration;
			XmlDeclaration newDeclaration = null;
			if(oldDeclaration == null)
				newDeclaration = newDoc.CreateXmlDeclaration("1.0", "utf-16", null);
			else
				newDeclaration = newDoc.CreateXmlDeclaration(oldDeclaration.Version, oldDeclaration.Encoding, null);
			newDoc.AppendChild(newDeclaration);



			XmlElement newRoot = newDoc.CreateElement(RootElementDefaultName);

			newDoc.AppendChild(newRoot);
			// Assigning InnerXml reparses the children from text, so every child becomes a new
			// node of newDoc.
			newRoot.InnerXml = XmlDoc.DocumentElement.InnerXml;

			// From here XmlDoc is a different object from the document passed to the constructor,
			// and its PreserveWhitespace is the default false.
			XmlDoc = newDoc;
		}

		private void DebugResourceStrings(IEnumerable<ResourceString> list)
		{
			var lines = new List<string>();
			foreach(var s in list)
			{
				var k = s.Key.Replace("\t", "").Replace("\n", "").Replace("\r", "");
				var v = s.Value.Replace("\t", "").Replace("\n", "").Replace("\r", "");
				var fn = s.FileName.Replace("\t", "").Replace("\n", "").Replace("\r", "");
				var t = s.Translation.Replace("\t", "").Replace("\n", "").Replace("\r", "");
				lines.Add($"{k}\t{v}\t{fn}\t{t}");
			}

			var x = string.Join("\n", lines.ToArray());
		}

		internal void RunShortcutAssistantCheck(bool showOnlyErrorGroups = true,
			ResourceStringGroup.ProbedPropertyEn probedProperty = ResourceStringGroup.ProbedPropertyEn.Translation,
			bool showNonTextItems = false)
		{
			// Runs ResourceStringGroup's grouping report over each resource file's strings and
			// writes the combined text to ShortcutAssistant.txt in the temp folder, replacing the
			// previous report. The file is then opened through the shell, which starts whatever
			// program handles .txt files. Nothing happens when no document is loaded.
			if(!IsLoaded)
				return;
			var allResourceFiles = GetResourceFiles();
			var sb = new StringBuilder();
			foreach(ResourceFile rf in allResourceFiles)
			{
				var strippedRs = rf.ResourceStrings.ToList();
				var groupDict = ResourceStringGroup.SortIntoGroups(strippedRs, probedProperty, showNonTextItems);
				var info = ResourceStringGroup.GetGroupsInfo(groupDict, showOnlyErrorGroups, false);
				sb.Append(info);
			}
			
			string tempFile = Path.Combine(Path.GetTempPath(), "ShortcutAssistant.txt");
			File.WriteAllText(tempFile, sb.ToString());
			Process.Start(new ProcessStartInfo(tempFile) { UseShellExecute = true });
		}

		public List<string> CheckParametersForDllGeneration()
		{
			// Returns one tab-tagged line per problem, grouped as placeholder mismatches, then
			// blank translations (null or only line breaks), then values containing the
			// ListViewItem marker. Only strings with a translation are checked. Traced: Value "Hi
			// {0}" with Translation "Hi" yields its FullNameInTree followed by
			// "\t(curlyBracketError) ".
			var allResourceString = GetResourceStrings().Where(x => x.HasTranslation);
			var resourcesWithDifferentCurlyBrackets = allResourceString.Select(x =>
			{
				var isCorrect = CheckParameters(x.Value, x.Translation);
				if(isCorrect) return null;
				var info = x.FullNameInTree + "\t(curlyBracketError) ";
				return info;
			}).Where(x=> !string.IsNullOrEmpty(x)).ToList();
			var resourcesWithEmptyTranslation = allResourceString.Select(x =>
			{
				if(!x.HasTranslation || !IsNullOrNewLine(x.Translation)) return null;
				var info = x.FullNameInTree + "\t(blankTrans) ";
				return info;
			}).Where(x=> !string.IsNullOrEmpty(x)).ToList();

			var listViewErrors = allResourceString.Select(x =>
			{
				if(!x.Value.Contains("ListViewItem: {")) return null;
				var info = x.FullNameInTree + "\t(ListViews not supproted) ";
				return info;
			}).Where(x=> !string.IsNullOrEmpty(x)).ToList();
			return resourcesWithDifferentCurlyBrackets.Concat(resourcesWithEmptyTranslation).Concat(listViewErrors).ToList();
		}

		public static bool IsNullOrWhiteSpace(string  value)
		{
			// Null or empty counts as whitespace; otherwise every character must pass
			// Char.IsWhiteSpace.
			if (value == null) return true;

			for (int i = 0; i < value.Length; i++)
			{
				if (!Char.IsWhiteSpace(value[i])) return false;
			}

			return true;
		}

		/// <summary>
		/// Does not throw and exception if value is null. Special characters are regarded as characters and not newline characters.
		/// </summary>
		public static bool IsNullOrNewLine(string value)
		{
			if (value == null) return true;
			// Strips every \n and \r and checks what is left: "\r\n" and "" give true, " " gives
			// false.
			if (value.Replace("\n", string.Empty).Replace("\r", string.Empty).Count() == 0) return true;

			return false;
		}

		public bool CheckCurlyBrackets(ResourceString rs)
		{
			return CheckParameters(rs.Value, rs.Translation);
		}

		/// <summary>
		/// Compares placeholders as three-character tokens starting at each "{", counted per token;
		/// the texts agree when both hold the same tokens with the same counts, in any order.
		/// Traced: "{0} of {1}" against "{1} z {0}" gives {0}:1 and {1}:1 on both sides, so true;
		/// against "{0} z {0}" the token sets differ, so false. A source "{" not followed by one
		/// character and "}", such as "{10}", returns true at once.
		/// </summary>
		private bool CheckParameters(string original, string translation)
		{
			Dictionary<string, int> originalCurlyBrackets = new Dictionary<string, int>();
			Dictionary<string, int> translationCurlyBrackets = new Dictionary<string, int>();

			// Shared with the closure below: the source scan sets it to true to end the check
			// early.
			bool isValid = false;


			Action<Dictionary<string, int>, string>  addIntoDictionary = (dictionary, key) =>
			{
				int value = 0;

				// Reads the old count and replaces the entry with count plus one; a new token
				// starts at 1.
				if (dictionary.TryGetValue(key, out value))
				{
					dictionary.Remove(key);
				}

				dictionary.Add(key, value + 1);
			};

			Action<Dictionary<string, int>, string, bool> fillParameters = (parameters, text, checkAsOriginal) =>
			{
				parameters.Clear();
				// In the translation no shape check is made, so a trailing "{ab" is counted as the
				// token "{ab" and then has no partner in the source.
				var str = text ?? string.Empty;
				while (str.Contains("{"))
				{
					int i = str.IndexOf('{');

					// A parameter has the form "{n}"; take the three characters starting at the brace.
					int lenght = Math.Max(Math.Min(str.Length - i, 3), 0);
					var sp = str.Substring(str.IndexOf("{", StringComparison.Ordinal), lenght);

					if (checkAsOriginal)
					{
						// if Original is wrongly formatted, it let's make no assumptions on the translation.
						if (sp.Length < 3 || sp[2] != '}')
						{
							isValid = true;
							return;
						}
					}

					addIntoDictionary(parameters, sp);

					// Skips past the token just read; a token shortened by the end of the text is
					// passed over as well, so the loop ends.
					str = str.Substring(str.IndexOf("{", StringComparison.Ordinal) + sp.Length);
				}
			};


			fillParameters(originalCurlyBrackets, original, true);
			if (isValid == true) return true;
			fillParameters(translationCurlyBrackets, translation, false);

			// Different numbers of distinct tokens fail before the per-token comparison.
			if (originalCurlyBrackets.Count() != translationCurlyBrackets.Count()) return false;

			Func<Dictionary<string, int>, Dictionary<string, int>, bool> checkParams = (firstDic, secondDic) =>
			{
				foreach (var key in firstDic.Keys)
				{
					var firstValue = firstDic[key];
					var secondValue = 0;
					if(secondDic.TryGetValue(key, out secondValue) == false || firstValue != secondValue)
						return false;
				}
				return true;
			};

			// Checking both directions makes this a full equality of the two token tallies, not
			// mere containment.
			isValid = checkParams(originalCurlyBrackets, translationCurlyBrackets) &&
				checkParams(translationCurlyBrackets, originalCurlyBrackets);

			return isValid;
		}
		
		/// <summary>
		/// Returns false when there is some error.
		/// </summary>
		internal bool RunShortcutAssistantCheck(ResourceString rs, bool displayMessage = false)
		{
			// Groups all strings of the same resource file by translation, then looks only at the
			// group rs belongs to; a string in no group passes. Missing-shortcut,
			// duplicate-shortcut and placeholder messages are joined with CRLF and shown in a
			// warning box only when displayMessage is set.
			var strippedRs = rs.ResourceFile.ResourceStrings.ToList();
			var groupDict = ResourceStringGroup.SortIntoGroups(strippedRs, ResourceStringGroup.ProbedPropertyEn.Translation, false);

			var groupName = ResourceStringGroup.GetGroupName(rs);

			var rsGroup = groupDict.FirstOrDefault(x => x.GroupName == groupName);

			if(rsGroup == null)
				return true;

			var missing = rsGroup.PrintRSMissingShortcutInfo(rs, true);
			var duplicit = rsGroup.PrintRSDuplicitShortcutInfo(rs, true);
			var curly = CheckParameters(rs.Value, rs.Translation) ? "" : "Different count of curly brackets.";
			// Success only when all three messages are empty.
			if (string.IsNullOrEmpty(missing + duplicit + curly)) return true;

			var forFix = "Please fix it.";
			
			var info = string.Join("\r\n", new[] {missing, duplicit, curly, forFix});

			if(displayMessage)
				MessageBox.Show(info, "Shortcut Assistant Conflict Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

			return false;
		}

		/// <summary>
		/// Both ends are compared: true when exactly one string starts with whitespace or exactly
		/// one ends with it, since "^" binds tighter than "||". Traced: "ab " against "cd" differ
		/// at the end, so true; null or empty input gives false.
		/// </summary>
		public static bool HasDifferentTrailingSpaces(string first, string second)
		{
			if(string.IsNullOrEmpty(first) || string.IsNullOrEmpty(second)) return false;
			return Char.IsWhiteSpace(first[0]) ^ Char.IsWhiteSpace(second[0]) ||
			       Char.IsWhiteSpace(first[first.Length - 1]) ^ Char.IsWhiteSpace(second[second.Length - 1]);
		}

		public static bool HasDifferentTrailingSpaces(ResourceString rs)
		{
			return HasDifferentTrailingSpaces(rs.Value, rs.Translation);
		}

		internal void RunSafeUrlAssistantCheck(ResourceString rs)
		{
			// Shows a warning box only; the translation itself is left unchanged.
			if(HasInvalidUrl(rs))
				MessageBox.Show("Please fill in a valid URL (special characters and spaces are not allowed)", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Checks only web documents and keys containing "url_" followed by a digit anywhere, such
		/// as "header_url_2", since the pattern is not anchored. An empty translation passes; any
		/// other must satisfy Uri.IsWellFormedUriString as a relative or absolute URI, which text
		/// with an unescaped space does not. Reading IsWebDocument may add the default
		/// document-type element.
		/// </summary>
		public bool HasInvalidUrl(ResourceString rs)
		{
			if(!IsWebDocument) return false;
			if(!Regex.IsMatch(rs.Key, @"url_\d+")) return false;
			if (string.IsNullOrEmpty(rs.Translation)) return false;
			return !Uri.IsWellFormedUriString(rs.Translation, UriKind.RelativeOrAbsolute);
		}

		public static LocalizatorHelper GenerateBlankXmlFromFolder(string folderPath, string saveFilePath = null, Action<string> callback = null)
		{
			if(saveFilePath == null)
			{
				saveFilePath = Path.Combine(Path.GetTempPath(), "localization.xml");
			}

			// Only the top level of folderPath is scanned, and the extension test ignores case.
			var allFiles = Directory.GetFiles(folderPath, "*.*");
			var allAssemblyFiles = (from file in allFiles 
									where file.ToLower().EndsWith(".dll") || file.ToLower().EndsWith(".exe")
									select file).ToList();

			// The first assembly that converts becomes the result and later ones are merged into
			// it with Add, which rebuilds suggestions each time; null is returned when no file
			// could be processed.
			LocalizatorHelper lh = null;

			int all = allAssemblyFiles.Count;
			int processed = 0;
			foreach(var file in allAssemblyFiles)
			{
				var fileName = Path.GetFileName(file).ToLower();

				if(fileName.StartsWith("system.") ||
					fileName.StartsWith("microsoft.") ||
					fileName.StartsWith("presentationcore.") ||
					fileName.StartsWith("presentationframework.") ||
					fileName.StartsWith("uiautomation") ||
					fileName.StartsWith("launchdarkly") ||
					fileName == "windowsbase.dll" ||
					fileName == "windowsformsintegration.dll" ||
					fileName == "reachframework.dll")
					continue;
				// Any exception, including one for a file that is not a loadable assembly, skips
				// that file with a callback message.
				try
				{
					callback?.Invoke($"Processing file {++processed}/{all}: {fileName}");
					// The generated root has an accepted name, so the constructor runs Init on it.
					var newLh = new LocalizatorHelper(GenerateXml(file));
					if(lh == null)
					{
						lh = newLh;
					}
					else
					{
						lh.Add(newLh);
					}
				}
				catch
				{
					callback?.Invoke($"Skipping file {fileName}, unable to process.");
					//ignore
				}
			}
			return lh;
		}

		public void ApplyRefactoringFile(StreamReader refactoringFile)
		{
			// Reads lines of the form "source -> target", where each side is assembly,
			// assembly/file or assembly/file/key separated by "/", and the source's part count
			// picks the action. Lines that are empty or start with "::" after leading spaces are
			// skipped. ToDictionary throws if two assembly elements share an AssemblyName.
			var asms = GetAssemblies().ToDictionary(a => a.AssemblyName);

			string line;
			while((line = refactoringFile.ReadLine()) != null)
			{
				if(line.TrimStart().StartsWith("::") || String.IsNullOrEmpty(line))
					continue;

				var paths = line.Split(new[] {" -> "}, StringSplitOptions.None);
				// A line without the arrow names no target and is skipped like a comment.
				if(paths.Length < 2)
					continue;
				// Traced: "A/f/k -> B/g" gives source [A, f, k] and target [B, g], which the
				// padding below turns into [B, g, k].
				var sourcePath = paths[0].Split('/');
				var targetPath = paths[1].Split('/');
				
				if(targetPath.Length < sourcePath.Length) // localization target is assemblyname/filename but source was assemblyname/filename/resource_key
					targetPath =
						targetPath.Concat(sourcePath.Skip(targetPath.Length)).ToArray();

				if(sourcePath.Length == 3) // resource
				{
					var sourceResKey = sourcePath[2];

					var sourceAsmFound = asms.TryGetValue(sourcePath[0], out var sourceAsm);
					var targetAsmFound = asms.TryGetValue(targetPath[0], out var targetAsm);

					var sourceRf = sourceAsm?.ResourceFiles?.FirstOrDefault(f => f.FileName == sourcePath[1]);
					var targetRf = targetAsm?.ResourceFiles?.FirstOrDefault(f => f.FileName == targetPath[1]);
					// Copies only into an existing target assembly: unlike the two- and one-part
					// forms, a missing target assembly is not created here, and the line then has
					// no effect.
					if(sourceAsmFound && sourceRf != null && targetAsmFound)
					{
						// A missing target file is created as a shallow clone of the source file,
						// so it keeps the attributes but no strings, and gets the target file
						// name.
						if(targetRf == null)
						{
							targetAsm.SeedNode.AppendChild(sourceRf.SeedNode.CloneNode(false)).Attributes["filename"].Value
								= targetPath[1];
							targetRf = targetAsm?.ResourceFiles?.FirstOrDefault(f => f.FileName == targetPath[1]);
						}

						if(sourceResKey.StartsWith("^") && sourceResKey.EndsWith("$")) // regex match on resource keys
						{
							var sourceResKeyRegex = new Regex(sourceResKey);
							
							var replacementsOk = 0;
							var replacementsAccordingToPlan = 0;
							foreach(var rs in sourceRf.ResourceStrings)
							{
								replacementsAccordingToPlan++;
								if(sourceResKeyRegex.Match(rs.Key).Success)
								{
									// Regex.Replace treats the target key as a replacement
									// pattern, so groups can be used: with source
									// "^btn(\d+)\.Text$" and target "button$1.Text", key
									// "btn3.Text" becomes "button3.Text". Copies are appended even
									// when the target key already exists.
									var targetKey = sourceResKeyRegex.Replace(rs.Key, targetPath[2]);
									var newNode = rs.SeedNode.CloneNode(true);
									var xmlNode = newNode.SelectSingleNode("/key");
									if(xmlNode != null)
									{
										xmlNode.InnerText = targetKey;
										replacementsOk++;
									}
									targetRf.SeedNode.AppendChild(newNode);
								}
							}
						}
						else // plain resource
						{
							// The first source string with the key is cloned under the target key,
							// but only if the target file lacks that key; an existing target
							// string is left unchanged.
							var sourceRs = sourceRf.ResourceStrings.Where(s => s.Key == sourceResKey).FirstOrDefault();
							if(sourceRs != null &&
							   !targetRf.ResourceStrings.Where(s => s.Key == targetPath[2]).Any())
							{
								var newNode = sourceRs.SeedNode.CloneNode(true);
								newNode["key"].InnerText = targetPath[2];
								targetRf.SeedNode.AppendChild(newNode);
							}
						}
					}
				}
				else if(sourcePath.Length == 2) // resource file
				{
					// A missing target assembly is created empty and the lookup rebuilt, so later
					// lines can use it too.
					if(!asms.ContainsKey(targetPath[0]))
					{
						XmlNode asmNode = XmlDoc.CreateNode(XmlNodeType.Element, "assembly", null);
						RootElement["assemblies"].AppendChild(asmNode);
						XmlAttribute asmNameAttr = XmlDoc.CreateAttribute("assembly-name");
						asmNameAttr.Value = targetPath[0];
						asmNode.Attributes.Append(asmNameAttr);

						asms = GetAssemblies().ToDictionary(a => a.AssemblyName); //update
					}

					if(asms.TryGetValue(sourcePath[0], out var sourceAsm))
					{
						var sourceRf = sourceAsm.ResourceFiles.FirstOrDefault(f => f.FileName == sourcePath[1]);
						if(sourceRf != null && asms.TryGetValue(targetPath[0], out var targetAsm))
						{
							var targetRf = targetAsm.ResourceFiles.Where(f => f.FileName == targetPath[1]).FirstOrDefault();
							// An existing target file receives only the keys it lacks; otherwise
							// the whole source file is deep-cloned under the target name.
							if(targetRf != null)
							{
								foreach(var resourceString in sourceRf.ResourceStrings)
								{
									if(targetRf.ResourceStrings.Where(s => s.Key == resourceString.Key).FirstOrDefault() == null)
										targetRf.SeedNode.AppendChild(resourceString.SeedNode.CloneNode(true));
								}
							}
							else
							{
								targetAsm.SeedNode.AppendChild(sourceRf.SeedNode.CloneNode(true)).Attributes["filename"].Value
									= targetPath[1];
							}
						}
					}
				}
				else if(sourcePath.Length == 1) // assembly
				{
					// Creates the target assembly as the file form does, then deep-copies every
					// resource file of the source into it, with no check for file names already
					// there.
					if(!asms.ContainsKey(targetPath[0]))
					{
						XmlNode asmNode = XmlDoc.CreateNode(XmlNodeType.Element, "assembly", null);
						RootElement["assemblies"].AppendChild(asmNode);
						XmlAttribute asmNameAttr = XmlDoc.CreateAttribute("assembly-name");
						asmNameAttr.Value = targetPath[0];
						asmNode.Attributes.Append(asmNameAttr);

						asms = GetAssemblies().ToDictionary(a => a.AssemblyName); //update
					}

					if(asms.TryGetValue(sourcePath[0], out var sourceAsm) && asms.TryGetValue(targetPath[0], out var targetAsm))
					{
						foreach(var rf in sourceAsm.ResourceFiles)
						{
							targetAsm.SeedNode.AppendChild(rf.SeedNode.CloneNode(true));
						}
					}
				}
			}
		}

		/// <summary>
		/// Stored in the document as the member name; IsWebDocument compares against Web ignoring
		/// case.
		/// </summary>
		public enum DocumentTypeEn
		{
			Application = 0,
			Web = 1,
		}

		/// <summary>
		/// Chooses the strategy in FillWithAnother; any other value only copies the language.
		/// </summary>
		public enum FillWithAnotherEn
		{
			ExactMatch = 0,
			Similar = 1,
			TwoTranslations = 2,
		}
	}
}
