/*
 * Builds an in-memory definition of the MUH_TANITIM_FIRMA table as a VtTable. The definition holds
 * a name, an ordered list of typed column descriptors and one index over KODU, and LinaVtObje, the
 * IVtObje method, returns it. Each call constructs fresh objects, so calls share no state. The
 * KODU descriptor is kept in a local so the same instance can be both added as a column and
 * referenced by the index. Columns sit in Kolonlar in the order they are added.
 */
using System.Collections.Generic;
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtMUH_TANITIM_FIRMA : ValleLio.Lib.Vt.IVtObje
    {
        /// <summary>
        /// The returned value is a VtTable, passed back as the VtObje that the interface declares.
        /// </summary>
        public VtObje LinaVtObje()
        {
            VtTable table = new VtTable();
            // This string is the only place the table is named inside the object; the class name
            // repeats it but is not read here.
            table.ObjeAd = "MUH_TANITIM_FIRMA";

            //Kolonların Tanıtıldığı Yer

             VtKolon KODU = new VtKolonNumber {ColumnName = "KODU", Precision = 18, NotNull = true};
            // KODU is the only column marked NotNull and the only one the index refers to, which
            // is why it is held in a variable rather than created inline.
            table.Kolonlar.Add(KODU);

            // Text columns give Size as their length; ADI allows 250, and ACIKLAMA further down is
            // the widest at 3000.
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ADI", Size = 250});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "FIRMACESIT", Size = 10});
            // Numeric columns here give only Precision 18, while MUHASEBECIFIRMAID, FIRMACARIID
            // and ONLINEFIRMAID below also set Scale = 0 explicitly.
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "FIRMANOSU", Precision = 18});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "UNVANI", Size = 250});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "VERGIDAIRESI", Size = 100});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "VERGINO", Size = 50});
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "KIMLIK", Precision = 18});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "KAZA", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "KASABA", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "MAHALLE", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "POSTAKODU", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ADRES", Size = 500});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "YASALMERKEZADRES", Size = 500});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "IKAMETGAHADRES", Size = 500});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "FAALIYETTURU", Size = 500});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TELEFON1", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TELEFON2", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "CEPTELEFON1", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "CEPTELEFON2", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "FAX", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "EPOSTA", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "WEBADRESI", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "FAALIYETTIPI", Size = 50});
            // VtKolonInteger descriptors, here and below, set nothing but a column name.
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "FISAYLIKYILLIK"});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "MUHASEBEBEYANSEKLI"});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "IPTAL"});
            // KURULUSTARIHI is the single date column in this table.
            table.Kolonlar.Add(new VtKolonDate {ColumnName = "KURULUSTARIHI"});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "MESLEKODASI", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "MESLEKODASISICILNO", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TEMSILCIADI", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TEMSILCIUNVANI", Size = 250});
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "TEMSILCIKIMLIKNO", Precision = 18});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TEMSILCITELEFON", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TEMSILCIFAX", Size = 20});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "TEMSILCIADRESI", Size = 250});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "CALISILACAKFIRMA"});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "PARACINSI", Size = 20});
            // These three ID columns are the only ones in this table that spell out Scale = 0 next
            // to Precision 18.
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "MUHASEBECIFIRMAID", Precision = 18, Scale = 0});
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "FIRMACARIID", Precision = 18, Scale = 0});
            table.Kolonlar.Add(new VtKolonNumber {ColumnName = "ONLINEFIRMAID", Precision = 18, Scale = 0});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ONLINELISANSKODU", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ONLINEMUHLISANSKODU", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ONLINEKULLANICIKODU", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ONLINESIFRE", Size = 50});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "VERGIDAIRESIKODU", Size = 10});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "BEYANNAMESIISLETMEUSULU"});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "ACIKLAMA", Size = 3000});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "DOSYANO", Size = 50});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "OZELHESAPDONEMI"});
            table.Kolonlar.Add(new VtKolonInteger {ColumnName = "OCRENTEGRASYONU"});
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "APIKEY", Size = 50});
            // APIKODU is the last column, so any column appended after it lands at the end of
            // Kolonlar.
            table.Kolonlar.Add(new VtKolonVarChar2 {ColumnName = "APIKODU", Size = 50});

            //Indexler
            VtIndexObject Index1 =
            new VtUIndex { Sira = 1, Kolonlar = new List<VtKolon>() { KODU } };
            // The index uses the same KODU instance that was added to Kolonlar, with Sira set to
            // 1; no other column is indexed.
            table.Indexler.Add(Index1);

            // At this point the table holds 53 columns, KODU plus the 52 added one by one, and a
            // single index.
            return table;
        }
    }
}
