/*
 * Empty internal class with only a parameterless constructor.
 */
using System.Xml.Serialization;

namespace telriLio
{
    internal class XmlTest
    {
        public XmlTest()
        {
        }
    }
}
