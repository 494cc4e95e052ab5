/*
 * Describes a resource as a node in a tree, with short and full names, a parent, kind flags and a
 * settable translation state.
 */
namespace telriLio
{
    public interface IResourceInTree : IResourceNode
    {
        string NameInTree { get; }

        string FullNameInTree { get; }

        IResourceInTree Parent { get; }

        bool IsResourceAssembly { get; }

        bool IsResourceFile { get; }

        bool IsResourceString { get; }

        bool? IsTranslated { get; set; }
    }
}
