/*
 * Drives the built program as a separate process through Samples.RunProgram and checks what its
 * generate-xml and generate-dlls commands leave on disk. Each test builds a fresh folder holding a
 * dynamically emitted assembly. The Translation helper produces a German translation XML through
 * LocalizatorHelper, and both generate-dlls tests reuse it. An exit code of 0 means success, and
 * the failing run is expected to write no satellite file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using Xunit;

namespace telriLio.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void GenerateXmlListsEveryResourceFileOfTheFolder()
        {
            string dir = Samples.NewFolder();
            string name = Samples.MakeAssembly(dir, new Dictionary<string, Dictionary<string, string>>
            {
                { "Form1", new Dictionary<string, string> { { "button1.Text", "&Close" } } },
                { "Strings", new Dictionary<string, string> { { "menuItem_File_open.Text", "&Open" } } },
            });
            string xml = Path.Combine(dir, "out.xml");

            Assert.Equal(0, Samples.RunProgram(new[] { "generate-xml", dir, xml }));

            var doc = new XmlDocument();
            doc.Load(xml);
            // The names are sorted so the assertion does not depend on the order the program lists
            // resource files in. Each filename carries the assembly name as a prefix, the way
            // MakeAssembly names them.
            var files = doc.SelectNodes("/zaltaVik/assemblies/assembly/resource-file").Cast<XmlElement>().Select(f => f.GetAttribute("filename")).OrderBy(f => f);
            Assert.Equal(new[] { name + ".Form1.resources", name + ".Strings.resources" }, files);
            // The XPath searches the whole document, so this passes whichever resource file holds
            // the key.
            Assert.Equal("&Close", doc.SelectSingleNode("//resource-string[key='button1.Text']/value").InnerText);
        }

        /// <summary>
        /// A translation XML for a new assembly, in German, with one string translated.
        /// </summary>
        private static string Translation(string dir, out string name)
        {
            name = Samples.MakeAssembly(dir, new Dictionary<string, Dictionary<string, string>>
            {
                { "Form1", new Dictionary<string, string> { { "button1.Text", "&Close" }, { "button2.Text", "&Open" } } },
            });
            var lh = LocalizatorHelper.GenerateBlankXmlFromFolder(dir);
            lh.Language = "de";
            // Only button1.Text gets a translation and button2.Text stays untranslated, so the
            // generate-dlls test can check that the satellite holds just the one translated entry.
            lh.GetResourceStrings().Single(rs => rs.Key == "button1.Text").Translation = "&Schliessen";
            string xml = Path.Combine(dir, "de.xml");
            lh.SaveXML(xml);
            return xml;
        }

        [Fact]
        public void GenerateDllsWritesASatelliteAssemblyWithTheTranslations()
        {
            string dir = Samples.NewFolder();
            string xml = Translation(dir, out string name);
            string output = Path.Combine(dir, "out");

            Assert.Equal(0, Samples.RunProgram(new[] { "generate-dlls", xml, output }));

            // The satellite is loaded from the given output folder. Its culture must come from the
            // document's Language, which Translation sets to de.
            Assembly satellite = Assembly.LoadFile(Path.Combine(output, name + ".resources.dll"));
            Assert.Equal("de", satellite.GetName().CultureName);
            // The culture is inserted before .resources in the manifest name, e.g.
            // NAME.Form1.resources becomes NAME.Form1.de.resources.
            using (var reader = new ResourceReader(satellite.GetManifestResourceStream(name + ".Form1.de.resources")))
            {
                var entries = reader.Cast<System.Collections.DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
                Assert.Equal(new Dictionary<string, string> { { "button1.Text", "&Schliessen" } }, entries);
            }
        }

        [Fact]
        public void GenerateDllsFindsCscWithoutTheRegistryKeyAndFailsOnACompilerError()
        {
            string dir = Samples.NewFolder();
            string xml = Translation(dir, out string name);
            string output = Path.Combine(dir, "out");
            // The second argument points MONO_REGISTRY_PATH at a new empty folder, so the run has
            // no registry entry and must still find a compiler from the stubs/ working directory.
            Assert.Equal(0, Samples.RunProgram(new[] { "generate-dlls", xml, output }, Samples.NewFolder()));
            Assert.True(File.Exists(Path.Combine(output, name + ".resources.dll")));

            // A native file version such as "1.2.0.0 (beta)" is no assembly version.
            var lh = new LocalizatorHelper(xml);
            // Single() holds because the translation was made from one assembly. The changed
            // version is saved back so the next run reads it.
            lh.GetAssemblies().Single().FileVersion = "1.2.0.0 (beta)";
            lh.SaveXML(xml);
            string failed = Path.Combine(dir, "failed");
            // A different output folder is used, so the File.Exists check below cannot see the
            // satellite from the first run.
            Assert.NotEqual(0, Samples.RunProgram(new[] { "generate-dlls", xml, failed }));
            Assert.False(File.Exists(Path.Combine(failed, name + ".resources.dll")));
        }
    }
}
