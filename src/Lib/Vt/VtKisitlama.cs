namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// A table constraint. VtIslem names it from Tur, the table and Sira, and writes the name
    /// into Ad.
    /// </summary>
    public abstract class VtKisitlama
    {
        public string Ad { get; set; }
        public int Sira { get; set; }
        public VtKisitlamaTur Tur { get; protected set; }
    }

    /// <summary>KisitlamaDurum is the condition written inside CHECK ( ).</summary>
    public class VtKisitlamaCheck : VtKisitlama
    {
        public VtKisitlamaCheck() { Tur = VtKisitlamaTur.Check; }
        public string KisitlamaDurum { get; set; }
    }

    public class VtKisitlamaUnique : VtKisitlama
    {
        public VtKisitlamaUnique() { Tur = VtKisitlamaTur.Unique; }
        public VtKolon TabloKolon { get; set; }
    }

    public class VtKisitlamaForeignKey : VtKisitlama
    {
        public VtKisitlamaForeignKey() { Tur = VtKisitlamaTur.ForeignKey; }
        public VtKolon TabloKolon { get; set; }
        public string RefTablo { get; set; }
        public string RefKolon { get; set; }
    }
}
