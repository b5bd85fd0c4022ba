/*
 * Describes the SERVISISTEK table. Its one declared column, HASHCODE, is a required string of size
 * 256 and is covered by a VtUIndex. Foreign keys link the IlkKayit and SonKayit user id columns to
 * SERVISKULLANICI.ID.
 */
using System.Collections.Generic;
using ValleLio.Lib.Vt;

namespace ValleLio.WS.CVt
{
    public class VtServisIstek : IVtObje
    {
        public VtObje LinaVtObje()
        {
            VtTable vt = new VtTable()
            {
                ObjeAd = "SERVISISTEK"
            };
            var kHashcode = new VtKolonVarChar2()
            {
                ColumnName = "HASHCODE",
                Size = 256, 
                NotNull = true
            };
            vt.Kolonlar.Add(kHashcode);
            // Unlike the index in VtMUH_TANITIM_PLAN, this one sets no Sira. It keeps whatever
            // default VtUIndex gives, and HASHCODE is its only column.
            vt.Indexler.Add(new VtUIndex()
            {
                Kolonlar = new List<VtKolon>() {kHashcode}
            });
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
