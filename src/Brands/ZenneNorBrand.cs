using System.Collections.Generic;

namespace telriLio.Brands
{
    /// <summary>
    /// The replacement still keeps "zaltaVik" in front and adds the partner name after it.
    /// </summary>
    public class ZenneNorBrand : IBrand
    {
        private Dictionary<string, string> _ContentToReplace = null;

        public System.Collections.Generic.Dictionary<string, string> ContentToReplace
        {
            get { return _ContentToReplace; }
        }

        public string Name
        {
            get { return "zaltaVik for BraleRo"; }
        }

        public ZenneNorBrand()
        {
            _ContentToReplace = new System.Collections.Generic.Dictionary<string, string>();            
            _ContentToReplace.Add("zaltaVik", "zaltaVik for BraleRo");
        }
    }
}
