/*
 * A grouping node that holds a list of resource strings under a display name. It reports itself as
 * a resource file with no parent, full name, seed node or translation state.
 */
using System.Collections.Generic;
using System.Xml;

namespace telriLio
{
    class GroupNode : IResourceInTree, IResourceNode
    {
        /// <summary>
        /// May be null; ResourceStrings then hands out an empty list instead.
        /// </summary>
        private List<ResourceString> childs;
        private string nameInTree = "";
        public GroupNode(string nameInTree, List<ResourceString> childs)
        {
            this.nameInTree = nameInTree;
            this.childs = childs;
        }
        #region IResourceInTree Members

        public string NameInTree
        {
            get
            {
                return this.nameInTree;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers' edits change this node. When none was given,
        /// a fresh empty list is returned on each read and edits to it are lost.
        /// </summary>
        public List<ResourceString> ResourceStrings
        {
            get
            {
                if (this.childs != null)
                {
                    return this.childs;
                }
                else
                {
                    return new List<ResourceString>();
                }
            }
        }
        /// <summary>
        /// Always empty, unlike NameInTree.
        /// </summary>
        public string FullNameInTree
        {
            get
            {
                return "";
            }
        }
        public IResourceInTree Parent
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// Implemented explicitly: it always reads false, and the setter discards the value.
        /// </summary>
        bool? IResourceInTree.IsTranslated
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsResourceAssembly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Reports true, so code that branches on this flag handles the group like a resource file.
        /// </summary>
        public bool IsResourceFile
        {
            get
            {
                return true;
            }
        }

        public bool IsResourceString
        {
            get
            {
                return false;
            }
        }

        public XmlElement SeedNode
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
