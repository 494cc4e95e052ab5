/*
 * Defines one brand whose Name is fixed. Each instance's constructor fills its own new map with a
 * single entry, mapping the key text to a longer phrase that still begins with that same key text.
 */
using System.Collections.Generic;

namespace telriLio.Brands
{
    /// <summary>
    /// The replacement "zaltaVik for TalneVel" differs from the displayed Name "TalneVel".
    /// </summary>
    public class TalneVelBrand : IBrand
    {
        private Dictionary<string, string> _ContentToReplace = null;

        /// <summary>
        /// Returns the instance's own mutable map, so a caller's changes to it persist for this
        /// object.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> ContentToReplace
        {
            get { return _ContentToReplace; }
        }

        public string Name
        {
            get { return "TalneVel"; }
        }

        public TalneVelBrand()
        {
            _ContentToReplace = new System.Collections.Generic.Dictionary<string, string>();            
            _ContentToReplace.Add("zaltaVik", "zaltaVik for TalneVel");
        }
    }
}
