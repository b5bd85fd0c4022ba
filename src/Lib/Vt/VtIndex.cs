using System.Collections.Generic;

namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// An index over Kolonlar. VtIslem names it from IndexTur, the table and Sira, and writes the
    /// name into Ad.
    /// </summary>
    public abstract class VtIndexObject
    {
        public string Ad { get; set; }
        public int Sira { get; set; }
        public VtIndexTur IndexTur { get; protected set; }
        public List<VtKolon> Kolonlar { get; set; } = new List<VtKolon>();
    }

    public class VtIndex : VtIndexObject
    {
        public VtIndex() { IndexTur = VtIndexTur.NORMAL; }
    }

    public class VtUIndex : VtIndexObject
    {
        public VtUIndex() { IndexTur = VtIndexTur.UNIQUE; }
    }
}
