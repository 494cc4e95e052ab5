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

            Samples.RunProgram("generate-xml", dir, xml);

            var doc = new XmlDocument();
            doc.Load(xml);
            var files = doc.SelectNodes("/zaltaVik/assemblies/assembly/resource-file").Cast<XmlElement>().Select(f => f.GetAttribute("filename")).OrderBy(f => f);
            Assert.Equal(new[] { name + ".Form1.resources", name + ".Strings.resources" }, files);
            Assert.Equal("&Close", doc.SelectSingleNode("//resource-string[key='button1.Text']/value").InnerText);
        }

        [Fact]
        public void GenerateDllsWritesASatelliteAssemblyWithTheTranslations()
        {
            string dir = Samples.NewFolder();
            string name = Samples.MakeAssembly(dir, new Dictionary<string, Dictionary<string, string>>
            {
                { "Form1", new Dictionary<string, string> { { "button1.Text", "&Close" }, { "button2.Text", "&Open" } } },
            });
            var lh = LocalizatorHelper.GenerateBlankXmlFromFolder(dir);
            lh.Language = "de";
            lh.GetResourceStrings().Single(rs => rs.Key == "button1.Text").Translation = "&Schliessen";
            string xml = Path.Combine(dir, "de.xml");
            lh.SaveXML(xml);
            string output = Path.Combine(dir, "out");

            Samples.RunProgram("generate-dlls", xml, output);

            Assembly satellite = Assembly.LoadFile(Path.Combine(output, name + ".resources.dll"));
            Assert.Equal("de", satellite.GetName().CultureName);
            using (var reader = new ResourceReader(satellite.GetManifestResourceStream(name + ".Form1.de.resources")))
            {
                var entries = reader.Cast<System.Collections.DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
                Assert.Equal(new Dictionary<string, string> { { "button1.Text", "&Schliessen" } }, entries);
            }
        }
    }
}
