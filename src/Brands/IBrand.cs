/*
 * Pairs a display name with a map from texts to find to their replacement texts.
 */
using System.Collections.Generic;

namespace telriLio.Brands
{
    public interface IBrand
    {
        string Name { get; }

        Dictionary<string, string> ContentToReplace { get; }
    }
}
