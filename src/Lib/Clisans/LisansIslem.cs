// A stand-in for the maker's licence decoder: the licence code's format is the maker's, so it
// refuses every code.
using System.Collections.Generic;

namespace ValleLio.Lib.Clisans
{
    public static class LisansIslem
    {
        /// <summary>
        /// The module file names a licence code grants. No code can be read here, so the list is
        /// always empty and no module is licensed.
        /// </summary>
        public static List<string> ModulNameList(string lisansKodu, bool dll, bool lib, bool ws)
        {
            return new List<string>();
        }
    }
}
