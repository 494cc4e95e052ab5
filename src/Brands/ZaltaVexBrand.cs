using System.Collections.Generic;

namespace telriLio.Brands
{
    /// <summary>
    /// Replaces the product name "zaltaVik" with "ZaltaVex Desktop Client" in the help text.
    /// </summary>
    public class ZaltaVexBrand : IBrand
    {
        private Dictionary<string, string> _ContentToReplace = null;

        public System.Collections.Generic.Dictionary<string, string> ContentToReplace
        {
            get { return _ContentToReplace; }
        }

        public string Name
        {
            get { return "ZaltaVex Desktop Client"; }
        }

        public ZaltaVexBrand()
        {
            _ContentToReplace = new System.Collections.Generic.Dictionary<string, string>();            
            _ContentToReplace.Add("zaltaVik", "ZaltaVex Desktop Client");
        }
    }
}
