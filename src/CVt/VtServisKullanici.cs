/*
 * Defines the SERVISKULLANICI table as a VtTable: a table name plus an ordered list of typed
 * column definitions. Required, size and default settings are given per column. Unlike the other
 * service tables here, it declares no foreign-key constraints.
 */
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// Service users (TIP 1). Created first: the other tables' audit columns refer to its ID.
    /// SIFRE holds FNSIFRELE of the password; the single-digit flags are 0/1 (TEKGIRISLIKKULLANICI
    /// also 2 while its one session is open).
    /// </summary>
    public class VtServisKullanici : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISKULLANICI"
            };
            // KODU is required and up to 50 characters.
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "KODU", Size = 50, NotNull = true });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "ADI", Size = 100 });
            // TIP is required and one digit. KullaniciMobilCI.KullaniciTable lists only rows with
            // TIP 1.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "TIP", Precision = 1, NotNull = true });
            // SIFRE holds up to 250 characters of the encoded password, never the plain text.
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "SIFRE", Size = 250 });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "BSLTARIH" });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "BTSTARIH" });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SICILID", Precision = 18 });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "SIFREGECERLILIKTARIH" });
            // KILITLI defaults to 0, so an insert that omits it leaves the user unlocked.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "KILITLI", Precision = 1, Default = "0" });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "KILITTARIH" });
            vt.Kolonlar.Add(new VtKolonDate() { ColumnName = "SONSIFREGUNCELLEMETARIH" });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "GIRISTESIFREGUNCELLE", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SIFREHERZAMANGECERLI", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SIFREDEGISTIREMEZ", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "TEKGIRISLIKKULLANICI", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "SISTEMYETKISI", Precision = 1 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "PROGRAMYETKISI", Precision = 1 });
            // RESIM is a blob column for binary image data.
            vt.Kolonlar.Add(new VtKolonBlob() { ColumnName = "RESIM" });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "DORLEZATEMA", Precision = 2 });
            vt.Kolonlar.Add(new VtKolonVarChar2() { ColumnName = "MACID", Size = 100 });
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "FIRMALISTESITAMYETKI", Precision = 1 });
            // MOBILTAMYETKI is one of the fields KullaniciMobilCI.KullaniciTable returns for each
            // user.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "MOBILTAMYETKI", Precision = 1 });
            // PASIF may be empty; KullaniciTable reads NVL(PASIF,0), so only a value other than 0
            // hides the user.
            vt.Kolonlar.Add(new VtKolonNumber() { ColumnName = "PASIF", Precision = 1 });
            return vt;
        }
    }
}
