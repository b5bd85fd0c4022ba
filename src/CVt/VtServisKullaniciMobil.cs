/*
 * Describes the schema of the SERVISKULLANICIMOBIL table. It has one not-null numeric column,
 * SERVISKULLANICIID with precision 18, and a unique index on that column, so each user id can
 * appear at most once. Three foreign keys point at SERVISKULLANICI.ID: one from the new column and
 * one from each of the table object's IlkKayitKullaniciId and SonKayitKullaniciId columns. The
 * method only returns the description. It creates nothing in a database itself.
 */
using System.Collections.Generic;
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisKullaniciMobil : IVtObje
    {
        public VtObje LinaVtObje()
        {
            var obje = new VtTable
            {
                ObjeAd="SERVISKULLANICIMOBIL"
            };
            var clm = new VtKolonNumber
            {
                ColumnName = "SERVISKULLANICIID",
                Precision=18,
                NotNull=true
            };

            obje.Kolonlar.Add(clm);

            var idx = new VtUIndex
            {
                Sira=1,
                Kolonlar=new List<VtKolon>{clm}
            };

            obje.Indexler.Add(idx);


            // The Sira values 1, 2 and 3 number the foreign keys in sequence. Each new constraint
            // needs the next number.
            var kst = new VtKisitlamaForeignKey
            {
                Sira=1,
                TabloKolon=obje.IlkKayitKullaniciId,
                RefTablo="SERVISKULLANICI",
                RefKolon="ID"
            };
            obje.Kisitlamalar.Add(kst);

            var kst2 = new VtKisitlamaForeignKey
            {
                Sira = 2,
                TabloKolon = obje.SonKayitKullaniciId,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };
            obje.Kisitlamalar.Add(kst2);

            var kst3 = new VtKisitlamaForeignKey
            {
                Sira = 3,
                TabloKolon = clm,
                RefTablo = "SERVISKULLANICI",
                RefKolon = "ID"
            };
            obje.Kisitlamalar.Add(kst3);

            return obje;
        }
    }
}
