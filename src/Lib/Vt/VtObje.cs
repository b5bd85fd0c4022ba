using System.Collections.Generic;

namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// A schema object. Tur tells VtIslem.VtObjeOlustur which kind to cast it to.
    /// </summary>
    public abstract class VtObje
    {
        public string ObjeAd { get; set; }
        public VtObjeTur Tur { get; protected set; }
    }

    /// <summary>
    /// A table. Besides Kolonlar every table has the key column ID and the five audit columns,
    /// which VtIslem writes around the declared columns.
    /// </summary>
    public class VtTable : VtObje
    {
        public VtTable()
        {
            Tur = VtObjeTur.Tablo;
        }

        public VtKolon Id { get; set; } = new VtKolonNumber { ColumnName = "ID", Precision = 18, NotNull = true, PK = true };
        public VtKolon IlkKayitKullaniciId { get; } = new VtKolonNumber { ColumnName = "ILKKAYITKULLANICIID", Precision = 18 };
        public VtKolon IlkKayitTarihi { get; } = new VtKolonDate { ColumnName = "ILKKAYITTARIHI" };
        public VtKolon SonKayitKullaniciId { get; } = new VtKolonNumber { ColumnName = "SONKAYITKULLANICIID", Precision = 18 };
        public VtKolon SonKayitTarihi { get; } = new VtKolonDate { ColumnName = "SONKAYITTARIHI" };
        public VtKolon LinkId { get; } = new VtKolonNumber { ColumnName = "LINKID", Precision = 18 };

        public List<VtKolon> Kolonlar { get; } = new List<VtKolon>();
        public List<VtIndexObject> Indexler { get; } = new List<VtIndexObject>();
        public List<VtKisitlama> Kisitlamalar { get; } = new List<VtKisitlama>();
    }

    /// <summary>Objects whose Sql is a complete statement run as is.</summary>
    public class VtFunction : VtObje
    {
        public VtFunction() { Tur = VtObjeTur.Fonksiyon; }
        public string Sql { get; set; }
    }

    public class VtView : VtObje
    {
        public VtView() { Tur = VtObjeTur.View; }
        public string Sql { get; set; }
    }

    public class VtTrigger : VtObje
    {
        public VtTrigger() { Tur = VtObjeTur.Trigger; }
        public string Sql { get; set; }
    }

    public class VtProcedure : VtObje
    {
        public VtProcedure() { Tur = VtObjeTur.Procedure; }
        public string Sql { get; set; }
    }

    /// <summary>Seed rows and other data statements, run after the objects exist.</summary>
    public class VtScript : VtObje
    {
        public VtScript() { Tur = VtObjeTur.Script; }
        public string Sql { get; set; }
    }
}
