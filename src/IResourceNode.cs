/*
 * Gives each resource node the XmlElement it exposes as SeedNode.
 */
using System.Xml;

namespace telriLio
{
    public interface IResourceNode
    {
        XmlElement SeedNode { get; }
    }
}
