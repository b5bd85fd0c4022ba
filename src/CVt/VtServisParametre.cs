using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Service settings in row 1: the client update interval in seconds and the password change
    /// period in days (0 or empty: none).
    /// </summary>
    public class VtServisParametre : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISPARAMETRE"
            };
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "CLIENTGUNCELLEMESURESI", Precision = 10 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "PERYODIKSIFREDEGISTIRMEGUN", Precision = 5 });
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 1,
                TabloKolon = vt.IlkKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            vt.Kisitlamalar.Add(new VtKisitlamaForeignKey()
            {
                Sira = 2,
                TabloKolon = vt.SonKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            });
            return vt;
        }
    }
}
