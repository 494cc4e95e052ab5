/*
 * Shared, process-wide list of reference file paths that FileTuple found missing.
 */
using System.Collections.Generic;

namespace telriLio.Documentation
{
    public class Errors
    {
        public static List<string> MissingFilesFromTOC = new List<string>();
    }
}
