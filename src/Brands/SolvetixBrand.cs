using System.Collections.Generic;

namespace telriLio.Brands
{
    /// <summary>
    /// Replaces the product name "zaltaVik" with "Solvetix Mail" in the help text.
    /// </summary>
    public class SolvetixBrand : IBrand
    {
        private Dictionary<string, string> _ContentToReplace = null;

        public System.Collections.Generic.Dictionary<string, string> ContentToReplace
        {
            get { return _ContentToReplace; }
        }

        public string Name
        {
            get { return "Solvetix Mail"; }
        }

        public SolvetixBrand()
        {
            _ContentToReplace = new System.Collections.Generic.Dictionary<string, string>();
            _ContentToReplace.Add("zaltaVik", "Solvetix Mail");
        }
    }
}
