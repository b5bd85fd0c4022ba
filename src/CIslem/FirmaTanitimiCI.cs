/*
 * Stores, reads, deletes and lists firm rows of MUH_TANITIM_FIRMA in the database chosen by
 * kurumKod, and builds a firm's chart of accounts for one year. The chart comes either from
 * another firm's year or from template rows read under "YONETICI". KayitOku is the shared reader:
 * the four navigation methods compute a KODU and pass it to it, and HesapPlaniIptal uses its
 * FisBasliktaKayitVar flag as a guard. The class keeps no state, so every result depends only on
 * the arguments and the current table contents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lina.Common;
using ValleLio.WS;
using ValleLio.WS.Vt;
using ValleLio.Lib;
using ValleLio.Lib.Vt;
using ValleLio.Lib.CLib;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Declares no fields, so one instance can serve any number of calls and institutions; every
    /// method picks its database through the kurumKod argument.
    /// </summary>
    public class FirmaTanitimiCI
    {
        
        /// <summary>
        /// Returns an empty string when the firm was written and a message when a check refused it;
        /// on refusal nothing is written. The license and name checks run only when
        /// pSirket.KayitVar is false. Whether the row is updated or inserted is decided separately,
        /// by looking up pSirket.Id. So a record read with KayitOku (KayitVar true) skips every
        /// check and goes straight to the write.
        /// </summary>
        public string KayitYaz(FirmaTanitimiCL pSirket, long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            // Every later step tests this string; as soon as one check stores a message, the
            // remaining checks and the write are skipped.
            string sonuc = "";
            if (pSirket.KayitVar == false)
            {
                // Limit on the number of firms this institution may keep, read from the MUSTERI
                // row whose LISANSKODU equals kurumKod.
                int lisansFirma = 0;
                // This query is sent with "YONETICI" in place of kurumKod, so it reads a different
                // database from every other statement in this method.
                lisansFirma = ObjeDonustur.LinaInt(VtIslem.ExecuteScalar($@"SELECT FIRMASAYISI
                            FROM MUSTERI
                            WHERE LISANSKODU ={SqlVtIslem.SqlKolonEkle(kurumKod)}", "YONETICI"));

                // The count has no WHERE clause, so rows with IPTAL set still count. Example:
                // FIRMASAYISI 5 with 5 rows present gives 5 >= 5 and refuses a sixth firm, while 4
                // rows would let it through.
                if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar("SELECT count(*) FROM MUH_TANITIM_FIRMA", kurumKod)) >= lisansFirma)
                {
                    sonuc = "Kaydedilebilecek Maximum Firma Sayısını Aştınız. \n KAYIT BAŞARISIZ 1";
                }
                // Duplicate-name checks run only after the license check passed.
                if (sonuc == "")
                {
                    // Holds the last ID found by the lookups below. It stays 0 when nothing
                    // matches and carries over from the UNVANI check into the ADI condition.
                    long xid = 0;
                    // An empty title skips the title lookup, so several firms with an empty UNVANI
                    // never block each other.
                    if (pSirket.Unvani != "")
                    {
                        // NVL(ID,0) turns a null ID into 0, so such a row is not counted as a
                        // match by the > 0 test below.
                        foreach (DataRow dr in VtIslem.ExecuteReader($@"SELECT NVL(ID,0) AS ID
                             FROM MUH_TANITIM_FIRMA
                             WHERE UNVANI={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(pSirket.Unvani))}", kurumKod).Rows)
                        {
                            // When several rows share the title, the loop keeps the last ID read;
                            // only whether it is above zero matters.
                            xid = ObjeDonustur.LinaLong(dr["ID"]);
                        }
                        // Any positive ID means another firm already uses this exact UNVANI.
                        if (xid > 0)
                        {
                            sonuc = "Aynı Ünvan'a Sahip Firma Zaten Var";
                        }
                    }
                    // The ADI lookup runs only when the title lookup found nothing, so at most one
                    // duplicate message is returned. Both operands of & are plain comparisons, so
                    // evaluating both has no side effect.
                    if ((xid <= 0) & (pSirket.Adi != ""))
                    {
                        // ADI is matched exactly in the same way as UNVANI above.
                        foreach (DataRow dr in VtIslem.ExecuteReader($@"SELECT NVL(ID,0) AS ID
                             FROM MUH_TANITIM_FIRMA
                             WHERE ADI={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(pSirket.Adi))}", kurumKod).Rows)
                        {
                            xid = ObjeDonustur.LinaLong(dr["ID"]);
                        }
                        // xid can be positive here only from this ADI lookup, because a positive
                        // title match would have kept this block from running.
                        if (xid > 0)
                        {
                            sonuc = "Aynı İsme Sahip Firma Zaten Var";
                        }
                    }
                }
            }
            // For a record with KayitVar true, sonuc is still empty here, so this write branch
            // always runs for it.
            if (sonuc == "")
            {
                // Keeps at most one row with CALISILACAKFIRMA = 1. All rows are cleared first, and
                // the write below then sets the flag on this firm only, so the clear has to come
                // before the write.
                if (pSirket.CalisilacakFirma == 1)
                {
                    VtIslem.ExecuteNonQuery("UPDATE MUH_TANITIM_FIRMA SET CALISILACAKFIRMA=0", kurumKod);
                }
                // Picks update or insert by whether a row with this ID exists. An Id of 0, or one
                // that is not in the table, takes the insert branch.
                if (VtIslem.ExecuteReader($@"SELECT ID FROM MUH_TANITIM_FIRMA WHERE ID ={SqlVtIslem.SqlKolonEkle(pSirket.Id)}", kurumKod).Rows.Count > 0)
                {
                    // The update writes the caller's KODU as given and stamps SONKAYITKULLANICIID
                    // and SONKAYITTARIHI. The ILKKAYIT columns set when the row was created are
                    // left untouched.
                    VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_FIRMA SET
                          KODU = {SqlVtIslem.SqlKolonEkle(pSirket.Kodu)}, 
                          ADI = {SqlVtIslem.SqlKolonEkle(pSirket.Adi)},
                          FIRMACESIT = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaCesit)},
                          FIRMANOSU = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaNosu)},
                          UNVANI = {SqlVtIslem.SqlKolonEkle(pSirket.Unvani)},
                          VERGIDAIRESI = {SqlVtIslem.SqlKolonEkle(pSirket.VergiDairesi)},
                          VERGIDAIRESIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.VergiDairesiKodu)},
                          VERGINO = {SqlVtIslem.SqlKolonEkle(pSirket.VergiNo)},
                          KIMLIK = {SqlVtIslem.SqlKolonEkle(pSirket.Kimlik)},
                          KAZA = {SqlVtIslem.SqlKolonEkle(pSirket.Kaza)},
                          KASABA = {SqlVtIslem.SqlKolonEkle(pSirket.Kasaba)},
                          MAHALLE = {SqlVtIslem.SqlKolonEkle(pSirket.Mahalle)},
                          POSTAKODU = {SqlVtIslem.SqlKolonEkle(pSirket.PostaKodu)},
                          ADRES = {SqlVtIslem.SqlKolonEkle(pSirket.Adres)},
                          TELEFON1 = {SqlVtIslem.SqlKolonEkle(pSirket.Telefon1)},
                          TELEFON2 = {SqlVtIslem.SqlKolonEkle(pSirket.Telefon2)},
                          CEPTELEFON1 = {SqlVtIslem.SqlKolonEkle(pSirket.CepTelefon1)},
                          CEPTELEFON2 = {SqlVtIslem.SqlKolonEkle(pSirket.CepTelefon2)},
                          FAX = {SqlVtIslem.SqlKolonEkle(pSirket.Fax)},
                          EPOSTA = {SqlVtIslem.SqlKolonEkle(pSirket.EPosta)},
                          WEBADRESI = {SqlVtIslem.SqlKolonEkle(pSirket.WebAdresi)},
                          FAALIYETTIPI = {SqlVtIslem.SqlKolonEkle(pSirket.FaaliyetTipi)},
                          FISAYLIKYILLIK = {SqlVtIslem.SqlKolonEkle(pSirket.FisAylikYillik)},
                          YASALMERKEZADRES = {SqlVtIslem.SqlKolonEkle(pSirket.YasalMerkezAdresi)},
                          IKAMETGAHADRES = {SqlVtIslem.SqlKolonEkle(pSirket.IkametgahAdresi)},
                          FAALIYETTURU = {SqlVtIslem.SqlKolonEkle(pSirket.FaaliyetTuru)},
                          MUHASEBEBEYANSEKLI = {SqlVtIslem.SqlKolonEkle(pSirket.MuhasebeBeyanSekli)}, 
                          KURULUSTARIHI = {SqlVtIslem.SqlKolonEkle(pSirket.KurulusTarihi)},
                          MESLEKODASI = {SqlVtIslem.SqlKolonEkle(pSirket.MeslekOdasi)},
                          MESLEKODASISICILNO = {SqlVtIslem.SqlKolonEkle(pSirket.MeslekOdasiSicilNo)},
                          TEMSILCIADI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciAdi)},
                          TEMSILCIKIMLIKNO = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciKimlikNo)},
                          TEMSILCITELEFON = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciTelefon)},
                          TEMSILCIADRESI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciAdresi)},
                          TEMSILCIFAX = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciFax)},
                          TEMSILCIUNVANI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciUnvani)},
                          CALISILACAKFIRMA = {SqlVtIslem.SqlKolonEkle(pSirket.CalisilacakFirma)},
                          MUHASEBECIFIRMAID = {SqlVtIslem.SqlKolonEkle(pSirket.MuhasebeciFirmaID)},
                          FIRMACARIID = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaCariID)},
                          SONKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                          SONKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)},
                          IPTAL = {SqlVtIslem.SqlKolonEkle(pSirket.Iptal)},
                          ONLINEFIRMAID = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineFirmaID)},
                          ONLINELISANSKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineLisansKodu)},
                          ONLINEMUHLISANSKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineMuhLisansKodu)},
                          ONLINEKULLANICIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineKullaniciKodu)},
                          ONLINESIFRE = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineSifre)},
                          BEYANNAMESIISLETMEUSULU={SqlVtIslem.SqlKolonEkle(pSirket.BeyannamesiIsletmeUsulu)},
                          ACIKLAMA={SqlVtIslem.SqlKolonEkle(pSirket.Aciklama)},
                          PARACINSI = {SqlVtIslem.SqlKolonEkle(pSirket.ParaCinsi)},
                          DOSYANO = {SqlVtIslem.SqlKolonEkle(pSirket.DosyaNo)},
                          APIKEY = {SqlVtIslem.SqlKolonEkle(pSirket.ApiKey)},
                          APIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.ApiKodu)},
                          OZELHESAPDONEMI = {SqlVtIslem.SqlKolonEkle(pSirket.OzelHesapDonemi)}
                         WHERE ID = {SqlVtIslem.SqlKolonEkle(pSirket.Id)}", kurumKod);
                }
                else
                {
                    // Gets a new primary key through VtLinaId in IdArttirKeyArttir mode, with KODU
                    // as the key column.
                    LinaIdReturn galvarexIdReturn = new LinaIdReturn();
                    // The returned PkValue becomes the ID of the new firm. UiValue supplies the
                    // KODU that is stored, so the Kodu on pSirket is not written on this path.
                    galvarexIdReturn = VtIslem.VtLinaId("MUH_TANITIM_FIRMA", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyArttir, new List<LinaColumn>() { new LinaColumn { ColAd = "KODU", ColValue = pSirket.Kodu } }, null, kurumKod);
                    long PkValueID = galvarexIdReturn.PkValue;
                    // xKodu is the code actually saved; it is not copied back onto pSirket, so a
                    // caller that needs the new code must read the firm again.
                    long xKodu = ObjeDonustur.LinaLong(galvarexIdReturn.UiValue);

                    // For MuhasebeBeyanSekli 1, FisAylikYillik is forced to 1 before the insert.
                    // This changes the caller's object, and only on this insert path; the update
                    // path writes FisAylikYillik as given.
                    if (pSirket.MuhasebeBeyanSekli == 1)
                    {
                        pSirket.FisAylikYillik = 1;
                    }
                    // Fills every data column of the row keyed by PkValueID and stamps
                    // ILKKAYITKULLANICIID and ILKKAYITTARIHI instead of the SONKAYIT pair.
                    VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_FIRMA SET 
                          KODU = {SqlVtIslem.SqlKolonEkle(xKodu)}, 
                          ADI = {SqlVtIslem.SqlKolonEkle(pSirket.Adi)},
                          FIRMACESIT = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaCesit)},
                          FIRMANOSU = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaNosu)},
                          UNVANI = {SqlVtIslem.SqlKolonEkle(pSirket.Unvani)},
                          VERGIDAIRESI = {SqlVtIslem.SqlKolonEkle(pSirket.VergiDairesi)},
                          VERGIDAIRESIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.VergiDairesiKodu)},
                          VERGINO = {SqlVtIslem.SqlKolonEkle(pSirket.VergiNo)},
                          KIMLIK = {SqlVtIslem.SqlKolonEkle(pSirket.Kimlik)},
                          KAZA = {SqlVtIslem.SqlKolonEkle(pSirket.Kaza)},
                          KASABA = {SqlVtIslem.SqlKolonEkle(pSirket.Kasaba)},
                          MAHALLE = {SqlVtIslem.SqlKolonEkle(pSirket.Mahalle)},
                          POSTAKODU = {SqlVtIslem.SqlKolonEkle(pSirket.PostaKodu)},
                          ADRES = {SqlVtIslem.SqlKolonEkle(pSirket.Adres)},
                          TELEFON1 = {SqlVtIslem.SqlKolonEkle(pSirket.Telefon1)},
                          TELEFON2 = {SqlVtIslem.SqlKolonEkle(pSirket.Telefon2)},
                          CEPTELEFON1 = {SqlVtIslem.SqlKolonEkle(pSirket.CepTelefon1)},
                          CEPTELEFON2 = {SqlVtIslem.SqlKolonEkle(pSirket.CepTelefon2)},
                          FAX = {SqlVtIslem.SqlKolonEkle(pSirket.Fax)},
                          EPOSTA = {SqlVtIslem.SqlKolonEkle(pSirket.EPosta)},
                          WEBADRESI = {SqlVtIslem.SqlKolonEkle(pSirket.WebAdresi)},
                          FAALIYETTIPI = {SqlVtIslem.SqlKolonEkle(pSirket.FaaliyetTipi)},
                          FISAYLIKYILLIK = {SqlVtIslem.SqlKolonEkle(pSirket.FisAylikYillik)},
                          YASALMERKEZADRES = {SqlVtIslem.SqlKolonEkle(pSirket.YasalMerkezAdresi)},
                          IKAMETGAHADRES = {SqlVtIslem.SqlKolonEkle(pSirket.IkametgahAdresi)},
                          FAALIYETTURU = {SqlVtIslem.SqlKolonEkle(pSirket.FaaliyetTuru)},
                          MUHASEBEBEYANSEKLI = {SqlVtIslem.SqlKolonEkle(pSirket.MuhasebeBeyanSekli)},  
                          KURULUSTARIHI = {SqlVtIslem.SqlKolonEkle(pSirket.KurulusTarihi)},
                          MESLEKODASI = {SqlVtIslem.SqlKolonEkle(pSirket.MeslekOdasi)},
                          MESLEKODASISICILNO = {SqlVtIslem.SqlKolonEkle(pSirket.MeslekOdasiSicilNo)},
                          TEMSILCIADI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciAdi)},
                          TEMSILCIKIMLIKNO = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciKimlikNo)},
                          TEMSILCITELEFON = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciTelefon)},
                          TEMSILCIADRESI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciAdresi)},
                          TEMSILCIFAX = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciFax)},
                          TEMSILCIUNVANI = {SqlVtIslem.SqlKolonEkle(pSirket.TemsilciUnvani)},
                          CALISILACAKFIRMA = {SqlVtIslem.SqlKolonEkle(pSirket.CalisilacakFirma)},
                          MUHASEBECIFIRMAID = {SqlVtIslem.SqlKolonEkle(pSirket.MuhasebeciFirmaID)},
                          FIRMACARIID = {SqlVtIslem.SqlKolonEkle(pSirket.FirmaCariID)},
                          ILKKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                          ILKKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)},
                          IPTAL = {SqlVtIslem.SqlKolonEkle(pSirket.Iptal)},
                          ONLINEFIRMAID = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineFirmaID)},
                          ONLINELISANSKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineLisansKodu)},
                          ONLINEMUHLISANSKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineMuhLisansKodu)},
                          ONLINEKULLANICIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineKullaniciKodu)},
                          ONLINESIFRE = {SqlVtIslem.SqlKolonEkle(pSirket.OnlineSifre)},
                          BEYANNAMESIISLETMEUSULU={SqlVtIslem.SqlKolonEkle(pSirket.BeyannamesiIsletmeUsulu)},
                          ACIKLAMA={SqlVtIslem.SqlKolonEkle(pSirket.Aciklama)},
                          PARACINSI = {SqlVtIslem.SqlKolonEkle(pSirket.ParaCinsi)},
                          DOSYANO = {SqlVtIslem.SqlKolonEkle(pSirket.DosyaNo)},
                          APIKEY = {SqlVtIslem.SqlKolonEkle(pSirket.ApiKey)},
                          APIKODU = {SqlVtIslem.SqlKolonEkle(pSirket.ApiKodu)},
                          OZELHESAPDONEMI = {SqlVtIslem.SqlKolonEkle(pSirket.OzelHesapDonemi)}
                         WHERE ID = {SqlVtIslem.SqlKolonEkle(PkValueID)}", kurumKod);
                }
            }
            // An empty string means the firm was saved; any other value is the message of the
            // first check that failed.
            return sonuc;
        }
        /// <summary>
        /// Looks the firm up by pKodu, not by nFirmaId, whose value the body never reads. When no
        /// row matches, a fresh object with KayitVar false is returned. The flags about related
        /// data are then worked out for the firm found and the year nIslemYili.
        /// </summary>
        public FirmaTanitimiCL KayitOku(long nFirmaId, int nIslemYili, long pKodu, string kurumKod)
        {
            FirmaTanitimiCL xSirket = new FirmaTanitimiCL();
            // If several rows share a KODU, only the first row returned is read into the object.
            string Sqlstr = $@"SELECT * FROM MUH_TANITIM_FIRMA WHERE KODU ={SqlVtIslem.SqlKolonEkle(pKodu)}";
            DataTable dt = null;
            dt = VtIslem.ExecuteReader(Sqlstr, kurumKod);
            // KayitVar is set to true only after a row has been mapped. KayitYaz uses this flag to
            // decide whether its checks run.
            xSirket.KayitVar = false;
            if (dt.Rows.Count > 0)
            {
                // Each column goes through the matching ObjeDonustur converter into the property
                // of the same meaning.
                xSirket.Id = ObjeDonustur.LinaLong(dt.Rows[0]["ID"]);
                xSirket.Kodu = ObjeDonustur.LinaLong(dt.Rows[0]["KODU"]);
                xSirket.Adi = ObjeDonustur.LinaString(dt.Rows[0]["ADI"]);
                xSirket.FirmaCesit = ObjeDonustur.LinaString(dt.Rows[0]["FIRMACESIT"]);
                xSirket.FirmaNosu = ObjeDonustur.LinaLong(dt.Rows[0]["FIRMANOSU"]);
                xSirket.Unvani = ObjeDonustur.LinaString(dt.Rows[0]["UNVANI"]);
                xSirket.VergiDairesi = ObjeDonustur.LinaString(dt.Rows[0]["VERGIDAIRESI"]);
                xSirket.VergiDairesiKodu = ObjeDonustur.LinaString(dt.Rows[0]["VERGIDAIRESIKODU"]);
                xSirket.VergiNo = ObjeDonustur.LinaString(dt.Rows[0]["VERGINO"]);
                xSirket.Kimlik = ObjeDonustur.LinaLong(dt.Rows[0]["KIMLIK"]);
                xSirket.Kaza = ObjeDonustur.LinaString(dt.Rows[0]["KAZA"]);
                xSirket.Kasaba = ObjeDonustur.LinaString(dt.Rows[0]["KASABA"]);
                xSirket.Mahalle = ObjeDonustur.LinaString(dt.Rows[0]["MAHALLE"]);
                xSirket.PostaKodu = ObjeDonustur.LinaString(dt.Rows[0]["POSTAKODU"]);
                xSirket.Adres = ObjeDonustur.LinaString(dt.Rows[0]["ADRES"]);
                xSirket.Telefon1 = ObjeDonustur.LinaString(dt.Rows[0]["TELEFON1"]);
                xSirket.Telefon2 = ObjeDonustur.LinaString(dt.Rows[0]["TELEFON2"]);
                xSirket.CepTelefon1 = ObjeDonustur.LinaString(dt.Rows[0]["CEPTELEFON1"]);
                xSirket.CepTelefon2 = ObjeDonustur.LinaString(dt.Rows[0]["CEPTELEFON2"]);
                xSirket.Fax = ObjeDonustur.LinaString(dt.Rows[0]["FAX"]);
                xSirket.EPosta = ObjeDonustur.LinaString(dt.Rows[0]["EPOSTA"]);
                xSirket.WebAdresi = ObjeDonustur.LinaString(dt.Rows[0]["WEBADRESI"]);
                xSirket.FaaliyetTipi = ObjeDonustur.LinaString(dt.Rows[0]["FAALIYETTIPI"]);
                xSirket.FisAylikYillik = ObjeDonustur.LinaInt(dt.Rows[0]["FISAYLIKYILLIK"]);
                xSirket.YasalMerkezAdresi = ObjeDonustur.LinaString(dt.Rows[0]["YASALMERKEZADRES"]);
                xSirket.IkametgahAdresi = ObjeDonustur.LinaString(dt.Rows[0]["IKAMETGAHADRES"]);
                xSirket.FaaliyetTuru = ObjeDonustur.LinaString(dt.Rows[0]["FAALIYETTURU"]);
                xSirket.MuhasebeBeyanSekli = ObjeDonustur.LinaInt(dt.Rows[0]["MUHASEBEBEYANSEKLI"]);
                xSirket.Iptal = ObjeDonustur.LinaInt(dt.Rows[0]["IPTAL"]);
                xSirket.KurulusTarihi = ObjeDonustur.LinaDate(dt.Rows[0]["KURULUSTARIHI"]);
                xSirket.MeslekOdasi = ObjeDonustur.LinaString(dt.Rows[0]["MESLEKODASI"]);
                xSirket.MeslekOdasiSicilNo = ObjeDonustur.LinaString(dt.Rows[0]["MESLEKODASISICILNO"]);
                xSirket.TemsilciAdi = ObjeDonustur.LinaString(dt.Rows[0]["TEMSILCIADI"]);
                xSirket.TemsilciKimlikNo = ObjeDonustur.LinaLong(dt.Rows[0]["TEMSILCIKIMLIKNO"]);
                xSirket.TemsilciTelefon = ObjeDonustur.LinaString(dt.Rows[0]["TEMSILCITELEFON"]);
                xSirket.TemsilciAdresi = ObjeDonustur.LinaString(dt.Rows[0]["TEMSILCIADRESI"]);
                xSirket.TemsilciFax = ObjeDonustur.LinaString(dt.Rows[0]["TEMSILCIFAX"]);
                xSirket.TemsilciUnvani = ObjeDonustur.LinaString(dt.Rows[0]["TEMSILCIUNVANI"]);
                xSirket.CalisilacakFirma = ObjeDonustur.LinaInt(dt.Rows[0]["CALISILACAKFIRMA"]);
                xSirket.ParaCinsi = ObjeDonustur.LinaString(dt.Rows[0]["PARACINSI"]);
                xSirket.MuhasebeciFirmaID = ObjeDonustur.LinaLong(dt.Rows[0]["MUHASEBECIFIRMAID"]);
                xSirket.FirmaCariID = ObjeDonustur.LinaLong(dt.Rows[0]["FIRMACARIID"]);
                xSirket.OnlineFirmaID = ObjeDonustur.LinaLong(dt.Rows[0]["ONLINEFIRMAID"]);
                xSirket.OnlineLisansKodu = ObjeDonustur.LinaString(dt.Rows[0]["ONLINELISANSKODU"]);
                xSirket.OnlineMuhLisansKodu = ObjeDonustur.LinaString(dt.Rows[0]["ONLINEMUHLISANSKODU"]);
                xSirket.OnlineKullaniciKodu = ObjeDonustur.LinaString(dt.Rows[0]["ONLINEKULLANICIKODU"]);
                xSirket.OnlineSifre = ObjeDonustur.LinaString(dt.Rows[0]["ONLINESIFRE"]);
                xSirket.BeyannamesiIsletmeUsulu = ObjeDonustur.LinaInt(dt.Rows[0]["BEYANNAMESIISLETMEUSULU"]);
                xSirket.Aciklama = ObjeDonustur.LinaString(dt.Rows[0]["ACIKLAMA"]);
                xSirket.DosyaNo = ObjeDonustur.LinaString(dt.Rows[0]["DOSYANO"]);
                xSirket.OzelHesapDonemi = ObjeDonustur.LinaInt(dt.Rows[0]["OZELHESAPDONEMI"]);
                xSirket.ApiKey = ObjeDonustur.LinaString(dt.Rows[0]["APIKEY"]);
                xSirket.ApiKodu = ObjeDonustur.LinaString(dt.Rows[0]["APIKODU"]);
                // Set last, so a true value means every column above has been copied.
                xSirket.KayitVar = true;
            }
            // Counts journal headers of this firm for the given year. The query is skipped when no
            // firm was found (Id 0).
            long xVarmi = 0;
            if (xSirket.Id > 0)
            {
                xVarmi = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM MUH_FIS_BASLIK WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(xSirket.Id)} AND
                                                                    ISLEMYILI={SqlVtIslem.SqlKolonEkle(nIslemYili)}", kurumKod));
            }
            // FisBasliktaKayitVar becomes true when either MUH_FIS_BASLIK or
            // MUH_ISLETME_EVRAKGIRISI has rows for the firm and year. The second table is queried
            // only when the first has none. HesapPlaniIptal refuses to delete a year's accounts
            // while this flag is true.
            xSirket.FisBasliktaKayitVar = false;
            if (xVarmi > 0)
            {
                xSirket.FisBasliktaKayitVar = true;
            }
            else
            {
                // Reached when no header rows were counted, including when no firm was found and
                // xSirket.Id is still 0.
                xVarmi = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM MUH_ISLETME_EVRAKGIRISI WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(xSirket.Id)} AND
                                                                                ISLEMYILI={SqlVtIslem.SqlKolonEkle(nIslemYili)}", kurumKod));
                if (xVarmi > 0)
                {
                    xSirket.FisBasliktaKayitVar = true;
                }
            }
            // Counts chart-of-accounts rows for the same firm and year.
            long xhvarmi = 0;
            if (xSirket.Id > 0)
            {
                xhvarmi = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(*) FROM MUH_TANITIM_PLAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(xSirket.Id)} AND
                                                                    ISLEMYILI={SqlVtIslem.SqlKolonEkle(nIslemYili)}", kurumKod));
            }
            // HesapPlanindaKayitVar reports whether this year already has any MUH_TANITIM_PLAN
            // rows for the firm.
            xSirket.HesapPlanindaKayitVar = false;
            if (xhvarmi > 0)
            {
                xSirket.HesapPlanindaKayitVar = true;
            }
            // The object always comes back, found or not; callers test KayitVar to tell the cases
            // apart.
            return xSirket;
        }
        /// <summary>
        /// Moves to the firm with the largest KODU below the current one. Example: with codes 3, 7
        /// and 9 and a current code of 7, MAX returns 3. From the lowest code MAX finds no row and
        /// yields NULL. pSirket.IslemYili fixes the year for the flags computed by KayitOku.
        /// </summary>
        public FirmaTanitimiCL Onceki_Kayit(FirmaTanitimiCL pSirket, string kurumKod)
        {
            FirmaTanitimiCL xSirket = new FirmaTanitimiCL();
            // The result of MAX goes through LinaLong before it is used as the KODU for KayitOku.
            long sonkod = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT MAX(KODU) as sonkod FROM MUH_TANITIM_FIRMA WHERE KODU <{SqlVtIslem.SqlKolonEkle(pSirket.Kodu)}", kurumKod));
            return KayitOku(pSirket.Id, pSirket.IslemYili, sonkod, kurumKod);
        }
        /// <summary>
        /// Moves to the smallest KODU above the current one. Example: with codes 3, 7 and 9 and a
        /// current code of 7, MIN returns 9.
        /// </summary>
        public FirmaTanitimiCL Sonraki_Kayit(FirmaTanitimiCL pSirket, string kurumKod)
        {
            FirmaTanitimiCL xSirket = new FirmaTanitimiCL();
            long sonkod = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT MIN(KODU) as sonkod FROM MUH_TANITIM_FIRMA WHERE KODU >{SqlVtIslem.SqlKolonEkle(pSirket.Kodu)}", kurumKod));
            return KayitOku(pSirket.Id, pSirket.IslemYili, sonkod, kurumKod);
        }
        /// <summary>
        /// Jumps to the highest KODU in the table, whatever the current record is.
        /// </summary>
        public FirmaTanitimiCL Son_Kayit(FirmaTanitimiCL pSirket, string kurumKod)
        {
            FirmaTanitimiCL xSirket = new FirmaTanitimiCL();
            long sonkod = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT MAX(KODU) as sonkod FROM MUH_TANITIM_FIRMA ", kurumKod));
            return KayitOku(pSirket.Id, pSirket.IslemYili, sonkod, kurumKod);
        }
        /// <summary>
        /// Jumps to the lowest KODU in the table.
        /// </summary>
        public FirmaTanitimiCL Ilk_Kayit(FirmaTanitimiCL pSirket, string kurumKod)
        {
            FirmaTanitimiCL xSirket = new FirmaTanitimiCL();
            long sonkod = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT MIN(KODU) as sonkod FROM MUH_TANITIM_FIRMA ", kurumKod));
            return KayitOku(pSirket.Id, pSirket.IslemYili, sonkod, kurumKod);
        }
        /// <summary>
        /// Deletes a firm only when none of six tables has a row with its FIRMAID. It returns false
        /// at the first table that has one and true after the delete. Any single reference in
        /// MUH_TANITIM_PLAN, PER_PERSONEL_TANITIMI, CARI_KART, STOK_KART, KASA_KART or BANKA_KART
        /// blocks the deletion, whatever the year.
        /// </summary>
        public bool Iptal(long pFirmaID, string kurumKod)
        {
            bool durum = true;
            bool xdurum = false;
            // Any chart-of-accounts row for the firm, in any year, blocks deletion;
            // HesapPlaniIptal can clear a year first.
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM MUH_TANITIM_PLAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM PER_PERSONEL_TANITIMI WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM CARI_KART WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM STOK_KART WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM KASA_KART WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            if (ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT COUNT(FIRMAID) FROM BANKA_KART WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod)) > 0)
            {
                durum = false;
                return false;
            }
            // Each failing check above has already returned, so durum is still true whenever this
            // line is reached.
            if (durum)
            {
                // The DELETE is sent through ExecuteScalar and its result is not read; removing
                // the row is the only effect used.
                VtIslem.ExecuteScalar($@"DELETE FROM MUH_TANITIM_FIRMA WHERE ID={SqlVtIslem.SqlKolonEkle(pFirmaID)}", kurumKod);
                xdurum = true;
            }
            // True is returned only on the path that issued the DELETE.
            return xdurum;
        }
        /// <summary>
        /// Copies the accounts of one firm's year into another firm's year, then copies the KDV
        /// transfer and KDV declaration settings. The account copy runs only when the target firm
        /// and year have no plan rows yet. The two settings copies sit outside that check, so they
        /// run on every call. Returns true only when at least one account row was copied.
        /// </summary>
        public bool FirmadanHesapPlaniolustur(long pAktarilacakFirmaId, int pAktarilacakIslemYili, long pYeniFirmaId, int pYeniIslemYili, long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            bool xVarmi = false;
            // Guard: a target year that already has accounts gets no account rows from this call.
            if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar($@"SELECT COUNT(ISLEMYILI) FROM MUH_TANITIM_PLAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pYeniFirmaId)} AND
                                                                        ISLEMYILI={SqlVtIslem.SqlKolonEkle(pYeniIslemYili)}", kurumKod)) == 0)
            {
                // Source rows are read in HESAPKODU order, so new IDs are handed out in
                // account-code order.
                foreach (DataRow drh in VtIslem.ExecuteReader($@"SELECT * FROM MUH_TANITIM_PLAN WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                                              ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}
                           ORDER BY HESAPKODU ", kurumKod).Rows)
                {
                    LinaIdReturn galvarexIdReturn = new LinaIdReturn();
                    // Each new plan row gets its ID from VtLinaId in IdArttirKeySabit mode, with
                    // FIRMAID, HESAPKODU and ISLEMYILI of the target as key columns.
                    galvarexIdReturn = VtIslem.VtLinaId("MUH_TANITIM_PLAN", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeySabit, new List<LinaColumn>() { new LinaColumn { ColAd = "FIRMAID", ColValue = pYeniFirmaId }, new LinaColumn { ColAd = "HESAPKODU", ColValue = ObjeDonustur.LinaString(drh["HESAPKODU"]) }, new LinaColumn { ColAd = "ISLEMYILI", ColValue = pYeniIslemYili } }, null, kurumKod);
                    long PkValueID = galvarexIdReturn.PkValue;
                    // Copies the source columns into the new row. KDVHESAPKODUID is copied
                    // unchanged at this point, so it still holds the source firm's account ID
                    // until the pass below rewrites it.
                    VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_PLAN SET 
                          FIRMAID ={SqlVtIslem.SqlKolonEkle(pYeniFirmaId)},
                          ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pYeniIslemYili)},
                          HESAPKODU ={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["HESAPKODU"]))},
                          ADI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["ADI"]))},
                          ISLEMKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLEMKODU"]))},
                          SEVIYEKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["SEVIYEKODU"]))},
                          KDVHESAPKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))},
                          KDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaLong(drh["KDVHESAPKODUID"]))},
                          KDVORANI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaDecimal(drh["KDVORANI"]))},
                          BORCALACAK = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["BORCALACAK"]))},
                          KDVHESAPLAMADAOZELDURUM = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["KDVHESAPLAMADAOZELDURUM"]))}, 
                          ISLETMEHESAPTIPI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLETMEHESAPTIPI"]))},
                          ISLETMEHESAPOZETIGRUBU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLETMEHESAPOZETIGRUBU"]))}, 
                          BEYANNAMEADI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["BEYANNAMEADI"]))},  
                          PARACINSI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["PARACINSI"]))},
                          BEYANNAMEDEGOSTERME= {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["BEYANNAMEDEGOSTERME"]))}, 
                          HESAPTURU= {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["HESAPTURU"]))}, 
                          ILKKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                          ILKKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)}
                         WHERE ID = {SqlVtIslem.SqlKolonEkle(PkValueID)}", kurumKod);
                    // Set once any row is copied; this is the method's return value.
                    xVarmi = true;
                }
                // Second pass, which must run after every row is copied so that the referenced
                // accounts already exist in the target. Each distinct KDVHESAPKODU is looked up
                // again in the target firm and year, and its new ID is written into every row that
                // names that code. Example: source rows pointing at account code X with ID 42 get
                // the ID of the new X row instead.
                foreach (DataRow drh in VtIslem.ExecuteReader($@"SELECT KDVHESAPKODU 
                          FROM MUH_TANITIM_PLAN WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(pYeniFirmaId)} AND
                                                      ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pYeniIslemYili)} AND
                                                      KDVHESAPKODUID >0
                           GROUP BY KDVHESAPKODU
                           ORDER BY KDVHESAPKODU ", kurumKod).Rows)
                {
                    long xkdvhesapid = 0;
                    // ID of the target account whose HESAPKODU equals the referenced KDV account
                    // code.
                    xkdvhesapid = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar($@"SELECT ID 
                             FROM MUH_TANITIM_PLAN 
                             WHERE HESAPKODU={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))} AND
                                   FIRMAID ={SqlVtIslem.SqlKolonEkle(pYeniFirmaId)} AND
                                   ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pYeniIslemYili)}", kurumKod));
                    // Rewrites all rows of the target firm and year that name this KDV account
                    // code, not just one row.
                    VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_PLAN SET 
                          KDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xkdvhesapid)}
                         WHERE KDVHESAPKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))} AND
                               FIRMAID ={SqlVtIslem.SqlKolonEkle(pYeniFirmaId)} AND
                               ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pYeniIslemYili)}", kurumKod);
                }
            }
            // KDV transfer settings of the source firm and year. Each row is copied with its four
            // account references moved to the target firm.
            DataTable dtkdv = VtIslem.ExecuteReader($@"SELECT * FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                                               ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}", kurumKod);
            dtkdv.TableName = "VIRMAN";
            long xdevredenkdvhesapkodu;
            long xodenecekkdvhesapid;
            long xdevreyduvkdvhesapkodu;
            long xodenecekyuvkdvhesapkodu;
            long xyuvhesapid;
            // Holds the target account ID for each declaration row in the later loop; it is set
            // again for every row that loop copies.
            xyuvhesapid = 0;
            foreach (DataRow dr1 in dtkdv.Rows)
            {
                // Reset for each row, so an account reference that is 0 in the source is written
                // as 0 and not as the previous row's value.
                xdevredenkdvhesapkodu = 0;
                xodenecekkdvhesapid = 0;
                xdevreyduvkdvhesapkodu = 0;
                xodenecekyuvkdvhesapkodu = 0;
                LinaIdReturn galvarexIdReturn = new LinaIdReturn();
                // IdArttirKeyYok passes no key list. FIRMAID and ISLEMYILI go in the last list as
                // values already run through SqlKolonEkle, unlike the plan copy above.
                galvarexIdReturn = VtIslem.VtLinaId("MUH_TANITIM_KDVVIRMAN", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok, null, new List<LinaColumn>() { new LinaColumn { ColAd = "FIRMAID", ColValue = SqlVtIslem.SqlKolonEkle(pYeniFirmaId) }, new LinaColumn { ColAd = "ISLEMYILI", ColValue = SqlVtIslem.SqlKolonEkle(pYeniIslemYili) } }, kurumKod);
                long _Id = galvarexIdReturn.PkValue;
                HesapPlaniTanitimiCL jss = new HesapPlaniTanitimiCL();
                HesapPlaniTanitimiCL hspltnm = new HesapPlaniTanitimiCL();
                // Maps an account reference from source to target: IdOku gives the source
                // account's HesapKodu, and KayitOku finds the account with that code in the target
                // firm and year. Only the Id of that row is kept. References of 0 or below are not
                // mapped and stay 0.
                if (ObjeDonustur.LinaLong(dr1["DEVREDENKDVHESAPKODUID"]) > 0)
                {
                    jss = new HesapPlaniTanitimiCI().IdOku(ObjeDonustur.LinaLong(dr1["DEVREDENKDVHESAPKODUID"]), kurumKod);
                    xdevredenkdvhesapkodu = new HesapPlaniTanitimiCI().KayitOku(pYeniFirmaId, pYeniIslemYili, jss.HesapKodu, 1, kurumKod).Id;
                }
                if (ObjeDonustur.LinaLong(dr1["ODENECEKKDVHESAPKODUID"]) > 0)
                {
                    jss = new HesapPlaniTanitimiCI().IdOku(ObjeDonustur.LinaLong(dr1["ODENECEKKDVHESAPKODUID"]), kurumKod);
                    xodenecekkdvhesapid = new HesapPlaniTanitimiCI().KayitOku(pYeniFirmaId, pYeniIslemYili, jss.HesapKodu, 1, kurumKod).Id;
                }
                if (ObjeDonustur.LinaLong(dr1["DEVREDENYUVKDVHESAPKODUID"]) > 0)
                {
                    jss = new HesapPlaniTanitimiCI().IdOku(ObjeDonustur.LinaLong(dr1["DEVREDENYUVKDVHESAPKODUID"]), kurumKod);
                    xdevreyduvkdvhesapkodu = new HesapPlaniTanitimiCI().KayitOku(pYeniFirmaId, pYeniIslemYili, jss.HesapKodu, 1, kurumKod).Id;
                }
                if (ObjeDonustur.LinaLong(dr1["ODENECEKYUVKDVHESAPKODUID"]) > 0)
                {
                    jss = new HesapPlaniTanitimiCI().IdOku(ObjeDonustur.LinaLong(dr1["ODENECEKYUVKDVHESAPKODUID"]), kurumKod);
                    xodenecekyuvkdvhesapkodu = new HesapPlaniTanitimiCI().KayitOku(pYeniFirmaId, pYeniIslemYili, jss.HesapKodu, 1, kurumKod).Id;
                }
                // Writes the four mapped account IDs and BEYANNAMETIPI into the new transfer row
                // keyed by _Id.
                VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_KDVVIRMAN SET 
                          DEVREDENKDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xdevredenkdvhesapkodu)}, 
                          ODENECEKKDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xodenecekkdvhesapid)},
                          DEVREDENYUVKDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xdevreyduvkdvhesapkodu)},
                          ODENECEKYUVKDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xodenecekyuvkdvhesapkodu)},
                          BEYANNAMETIPI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(dr1["BEYANNAMETIPI"]))}, 
                          ILKKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                          ILKKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)}
                         WHERE ID = {SqlVtIslem.SqlKolonEkle(_Id)}", kurumKod);
            }
            // KDV declaration rows of the source, ordered by TIP.
            foreach (DataRow drh in VtIslem.ExecuteReader($@"SELECT * FROM MUH_TANITIM_KDVBEYANNAMESI WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                                                    ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}
                           ORDER BY TIP ", kurumKod).Rows)
            {
                // Rows whose TIP or HESAPKODUID is 0 or below are not copied.
                if (ObjeDonustur.LinaInt(drh["TIP"]) > 0 & ObjeDonustur.LinaLong(drh["HESAPKODUID"]) > 0)
                {
                    LinaIdReturn galvarexIdReturn = new LinaIdReturn();
                    // The declaration row's new ID is requested with TIP added to FIRMAID and
                    // ISLEMYILI in the value list.
                    galvarexIdReturn = VtIslem.VtLinaId("MUH_TANITIM_KDVBEYANNAMESI", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok, null, new List<LinaColumn>() { new LinaColumn { ColAd = "FIRMAID", ColValue = SqlVtIslem.SqlKolonEkle(pYeniFirmaId) }, new LinaColumn { ColAd = "ISLEMYILI", ColValue = SqlVtIslem.SqlKolonEkle(pYeniIslemYili) }, new LinaColumn { ColAd = "TIP", ColValue = ObjeDonustur.LinaInt(drh["TIP"]) } }, kurumKod);
                    long PkValueID = galvarexIdReturn.PkValue;

                    HesapPlaniTanitimiCL jss = new HesapPlaniTanitimiCL();
                    HesapPlaniTanitimiCL hspltnm = new HesapPlaniTanitimiCL();
                    // Same mapping from source account to target account as in the transfer loop:
                    // IdOku, then KayitOku in the target firm and year.
                    jss = new HesapPlaniTanitimiCI().IdOku(ObjeDonustur.LinaLong(drh["HESAPKODUID"]), kurumKod);
                    xyuvhesapid = new HesapPlaniTanitimiCI().KayitOku(pYeniFirmaId, pYeniIslemYili, jss.HesapKodu, 1, kurumKod).Id;

                    // Only HESAPKODUID, ACIKLAMA and the first-save stamps are written into the
                    // new declaration row.
                    VtIslem.ExecuteNonQuery($@"UPDATE MUH_TANITIM_KDVBEYANNAMESI SET 
                                              HESAPKODUID = {SqlVtIslem.SqlKolonEkle(xyuvhesapid)},
                                              ACIKLAMA = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["ACIKLAMA"]))}, 
                                              ILKKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                                              ILKKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)}
                                             WHERE ID ={SqlVtIslem.SqlKolonEkle(PkValueID)}", kurumKod);
                }
            }
            // False means the target already had accounts for the year, or the source had none.
            return xVarmi;
        }
        /// <summary>
        /// Fills a firm's year with template accounts. Template rows come from MUH_TANITIM_PLAN
        /// under "YONETICI" where TIP equals pTip and are written into the kurumKod database.
        /// Returns false and changes nothing when the firm already has accounts for the year;
        /// otherwise returns true, even if no template row matched.
        /// </summary>
        public bool StandartHesapPlaniolustur(long pAktarilacakFirmaId, int pAktarilacakIslemYili, int pTip, int Gider7A, int Gider7B, long pKullanici, DateTime? pKayitTarihi, string kurumKod)
        {
            bool xVarmi = true;
            int gider7ab = 0;
            // The sum decides whether accounts 700 to 799 are filtered. A sum of 2 or more keeps
            // every 7xx account; below 2, the branches below pick the range to drop.
            gider7ab = Gider7A + Gider7B;

            string sorgu = $@"SELECT COUNT(ISLEMYILI) FROM MUH_TANITIM_PLAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                                                        ISLEMYILI={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}";
            // Guard: runs only when the firm has no plan rows for this year yet.
            if (ObjeDonustur.LinaInt(VtIslem.ExecuteScalar(sorgu, kurumKod)) == 0)
            {
                // The firm's own PARACINSI, which replaces the currency of any template row that
                // differs from it.
                sorgu = $@"SELECT PARACINSI FROM MUH_TANITIM_FIRMA WHERE ID={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)}";
                string paracinsi = ObjeDonustur.LinaString(VtIslem.ExecuteScalar(sorgu, kurumKod));
                sorgu = $@"SELECT * 
                         FROM MUH_TANITIM_PLAN 
                         WHERE TIP={SqlVtIslem.SqlKolonEkle(pTip)}";

                // Traced cases: A=0, B=0 gives sum 0 and drops 700 to 799. A=0, B=1 gives sum 1
                // and drops 700 to 789. A=1, B=0 gives sum 1 and drops 790 to 799.
                if (gider7ab < 2)
                {
                    if (Gider7A == 0 && Gider7B == 0)
                    {
                        // SUBSTR takes the first three characters of HESAPKODU, and that value is
                        // compared against the numeric bounds.
                        sorgu += " AND SUBSTR(HESAPKODU,1,3) NOT BETWEEN 700 AND 799";
                    }
                    else if (Gider7A == 0)
                    {
                        sorgu += " AND SUBSTR(HESAPKODU,1,3) NOT BETWEEN 700 AND 789";
                    }
                    else if (Gider7B == 0)
                    {
                        sorgu += " AND SUBSTR(HESAPKODU,1,3) NOT BETWEEN 790 AND 799";
                    }
                }
                sorgu += " ORDER BY HESAPKODU";
                // Template rows are read with "YONETICI" as the database argument, while every
                // write in this method goes to kurumKod.
                foreach (DataRow drh in VtIslem.ExecuteReader(sorgu, "YONETICI").Rows)
                {
                    // The currency is changed only in the in-memory DataRow, which is then used to
                    // build the UPDATE; the template table itself is never updated.
                    if (ObjeDonustur.LinaString(drh["PARACINSI"]) != paracinsi)
                    {
                        drh["PARACINSI"] = paracinsi;
                    }
                    LinaIdReturn galvarexIdReturn = new LinaIdReturn();
                    // Gets the new row's ID in the same IdArttirKeySabit mode and with the same
                    // key columns as the copy between firms.
                    galvarexIdReturn = VtIslem.VtLinaId("MUH_TANITIM_PLAN", new LinaColumn { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeySabit, new List<LinaColumn>() { new LinaColumn { ColAd = "FIRMAID", ColValue = pAktarilacakFirmaId }, new LinaColumn { ColAd = "HESAPKODU", ColValue = ObjeDonustur.LinaString(drh["HESAPKODU"]) }, new LinaColumn { ColAd = "ISLEMYILI", ColValue = pAktarilacakIslemYili } }, null, kurumKod);
                    long PkValueID = galvarexIdReturn.PkValue;
                    // Unlike the copy between firms, this UPDATE does not set BEYANNAMEDEGOSTERME
                    // or HESAPTURU.
                    sorgu = $@"UPDATE MUH_TANITIM_PLAN SET 
                              FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)},
                              ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)},
                              HESAPKODU ={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["HESAPKODU"]))},
                              ADI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["ADI"]))},
                              ISLEMKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLEMKODU"]))},
                              SEVIYEKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["SEVIYEKODU"]))},
                              KDVHESAPKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))},
                              KDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaLong(drh["KDVHESAPKODUID"]))},
                              KDVORANI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaDecimal(drh["KDVORANI"]))},
                              BORCALACAK = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["BORCALACAK"]))},
                              KDVHESAPLAMADAOZELDURUM = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["KDVHESAPLAMADAOZELDURUM"]))}, 
                              ISLETMEHESAPTIPI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLETMEHESAPTIPI"]))},
                              ISLETMEHESAPOZETIGRUBU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaInt(drh["ISLETMEHESAPOZETIGRUBU"]))}, 
                              BEYANNAMEADI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["BEYANNAMEADI"]))},   
                              PARACINSI = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["PARACINSI"]))},  
                              ILKKAYITKULLANICIID = {SqlVtIslem.SqlKolonEkle(pKullanici)}, 
                              ILKKAYITTARIHI = {SqlVtIslem.SqlKolonEkle(pKayitTarihi)}
                             WHERE ID = {SqlVtIslem.SqlKolonEkle(PkValueID)}";
                    VtIslem.ExecuteNonQuery(sorgu, kurumKod);
                }
                // Same KDVHESAPKODUID rewrite as in FirmadanHesapPlaniolustur. It replaces the
                // template's IDs with the IDs of the accounts just created for this firm and year.
                sorgu = $@"SELECT KDVHESAPKODU 
                          FROM MUH_TANITIM_PLAN WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                                      ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)} AND
                                                      KDVHESAPKODUID >0
                           GROUP BY KDVHESAPKODU
                           ORDER BY KDVHESAPKODU ";

                foreach (DataRow drh in VtIslem.ExecuteReader(sorgu, kurumKod).Rows)
                {
                    long xkdvhesapid = 0;
                    sorgu = $@"SELECT ID 
                             FROM MUH_TANITIM_PLAN 
                             WHERE HESAPKODU={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))} AND
                                   FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                                   ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}";
                    // ID of this firm's account whose HESAPKODU equals the referenced KDV code.
                    xkdvhesapid = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(sorgu, kurumKod));
                    sorgu = $@"UPDATE MUH_TANITIM_PLAN SET 
                          KDVHESAPKODUID = {SqlVtIslem.SqlKolonEkle(xkdvhesapid)}
                         WHERE KDVHESAPKODU = {SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaString(drh["KDVHESAPKODU"]))} AND
                               FIRMAID ={SqlVtIslem.SqlKolonEkle(pAktarilacakFirmaId)} AND
                               ISLEMYILI ={SqlVtIslem.SqlKolonEkle(pAktarilacakIslemYili)}";
                    VtIslem.ExecuteNonQuery(sorgu, kurumKod);
                }
            }

            else
            {
                // Reached only when the firm already had accounts for this year; nothing was
                // written.
                xVarmi = false;
            }
            return xVarmi;
        }
        /// <summary>
        /// Deletes one year's accounts, KDV transfer rows and KDV declaration rows for a firm. It
        /// returns false without deleting when KayitOku reports journal or document rows for that
        /// year. KayitOku finds the firm by pKodu while the deletes use pFirmID, so callers must
        /// pass the ID and KODU of the same firm for the guard to check that firm.
        /// </summary>
        public bool HesapPlaniIptal(long pFirmaID, int pIslemYili, long pKodu, string kurumKod)
        {
            FirmaTanitimiCL pSirket = new FirmaTanitimiCL();
            pSirket = KayitOku(pFirmaID, pIslemYili, pKodu, kurumKod);
            if (pSirket.FisBasliktaKayitVar)
            {
                return false;
            }
            // The three deletes run in sequence with no further checks; rows of other years and
            // the firm row itself stay.
            VtIslem.ExecuteNonQuery($@"DELETE FROM MUH_TANITIM_PLAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)} AND ISLEMYILI={SqlVtIslem.SqlKolonEkle(pIslemYili)}", kurumKod);
            VtIslem.ExecuteNonQuery($@"DELETE FROM MUH_TANITIM_KDVVIRMAN WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)} AND ISLEMYILI={SqlVtIslem.SqlKolonEkle(pIslemYili)}", kurumKod);
            VtIslem.ExecuteNonQuery($@"DELETE FROM MUH_TANITIM_KDVBEYANNAMESI WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaID)} AND ISLEMYILI={SqlVtIslem.SqlKolonEkle(pIslemYili)}", kurumKod);
            return true;
        }
        /// <summary>
        /// Lists firms with IPTAL 0 and adds columns taken from the MUH_GENELPARAM row with ID 1.
        /// With pTumFirmalardaTamYetkili equal to 1 every such firm is listed. Otherwise only firms
        /// listed for pKullaniciID in KUL_DIGER_YETKI are listed. A user with no such rows gets the
        /// empty table created below, which has no columns.
        /// </summary>
        public DataTable AktifListe(string pAdi, long SeciliFirmaId, int pTumFirmalardaTamYetkili, long pKullaniciID, string kurumKod)
        {
            // Returned unchanged when the user has neither full rights nor any permitted firm.
            DataTable dt = new DataTable("FIRMALISTESI");
            string pFirmalar = "";
            string VknKullaniciKodu = "";
            string VknSifre = "";
            string Sigortasicilno = "";
            string Ihtiyatsicilno = "";
            string Vergino = "";
            string Mobiltelefon = "";
            string Mailadresi = "";
            string temsiladi = "";
            string temsilisyeri = "";
            string temsiladres = "";
            string temsiltel = "";
            // When MUH_GENELPARAM has no row with ID 1, all of these values stay empty strings.
            foreach (DataRow dr in VtIslem.ExecuteReader(@"SELECT VKNKULLANICIKODU, VKNSIFRE, SIGORTASICILNO, IHTIYATSICILNO, VERGINO, MOBILTELEFON, MAILADRESI,
                            MUSAVIRADI, ISYERIUNVANI, ADRESI, TELEFON
                     FROM MUH_GENELPARAM WHERE ID=1", kurumKod).Rows)
            {
                VknKullaniciKodu = ObjeDonustur.LinaString(dr["VKNKULLANICIKODU"]);
                VknSifre = ObjeDonustur.LinaString(dr["VKNSIFRE"]);
                Sigortasicilno = ObjeDonustur.LinaString(dr["SIGORTASICILNO"]);
                Ihtiyatsicilno = ObjeDonustur.LinaString(dr["IHTIYATSICILNO"]);
                Vergino = ObjeDonustur.LinaString(dr["VERGINO"]);
                Mobiltelefon = ObjeDonustur.LinaString(dr["MOBILTELEFON"]);
                Mailadresi = ObjeDonustur.LinaString(dr["MAILADRESI"]);
                temsiladi = ObjeDonustur.LinaString(dr["MUSAVIRADI"]);
                temsilisyeri = ObjeDonustur.LinaString(dr["ISYERIUNVANI"]);
                temsiladres = ObjeDonustur.LinaString(dr["ADRESI"]);
                temsiltel = ObjeDonustur.LinaString(dr["TELEFON"]);
            }
            if (pTumFirmalardaTamYetkili == 1)
            {
                // The CASE gives MUHASEBEBEYANSEKLIADI for values 1 and 2 only; any other value
                // yields NULL. SEC is a constant 0 column.
                dt = VtIslem.ExecuteReader($@"SELECT /* + PARALLEL */ M.*, 
                         CASE M.MUHASEBEBEYANSEKLI  WHEN 1 THEN 'BİLANÇO' WHEN 2 THEN 'İŞLETME' END AS MUHASEBEBEYANSEKLIADI, 
                         0 AS SEC
                         FROM MUH_TANITIM_FIRMA M
                         WHERE M.IPTAL=0 
                         ORDER BY M.MUHASEBEBEYANSEKLI, M.UNVANI, M.ADI", kurumKod);
                // Extra columns filled per row from the general parameters and the selected firm.
                dt.Columns.Add("SECILIFIRMAID", typeof(long));
                dt.Columns.Add("VKNKULLANICIKODU", typeof(string));
                dt.Columns.Add("VKNSIFRE", typeof(string));
                dt.Columns.Add("MUHASIPISYERISIGORTASICILNO", typeof(string));
                dt.Columns.Add("MUHASIPISYERIIHTIYATSICILNO", typeof(string));
                dt.Columns.Add("MUHASIPVERGIKIMLIKNO", typeof(string));
                dt.Columns.Add("MUHASIPMOBILTELEFON", typeof(string));
                dt.Columns.Add("MUHASIPMAILADRESI", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    dr["VKNKULLANICIKODU"] = VknKullaniciKodu;
                    dr["VKNSIFRE"] = VknSifre;
                    dr["MUHASIPISYERISIGORTASICILNO"] = Sigortasicilno;
                    dr["MUHASIPISYERIIHTIYATSICILNO"] = Ihtiyatsicilno;
                    dr["MUHASIPVERGIKIMLIKNO"] = Vergino;
                    dr["MUHASIPMOBILTELEFON"] = Mobiltelefon;
                    dr["MUHASIPMAILADRESI"] = Mailadresi;
                    // SECILIFIRMAID is set only on the row whose ID equals SeciliFirmaId; every
                    // other row keeps DBNull.
                    if (ObjeDonustur.LinaLong(dr["ID"]) == SeciliFirmaId)
                    {
                        dr["SECILIFIRMAID"] = SeciliFirmaId;
                    }
                    if (ObjeDonustur.LinaLong(dr["ID"]) == SeciliFirmaId)
                    {
                        dr["SECILIFIRMAID"] = SeciliFirmaId;
                    }
                    // Representative fields left blank on the firm row take the matching
                    // general-parameter values.
                    if (ObjeDonustur.LinaString(dr["TEMSILCIADI"]) == "")
                    {
                        dr["TEMSILCIADI"] = temsiladi;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCIUNVANI"]) == "")
                    {
                        dr["TEMSILCIUNVANI"] = temsilisyeri;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCIADRESI"]) == "")
                    {
                        dr["TEMSILCIADRESI"] = temsiladres;
                    }
                    // Phone fallback: the firm's own TEMSILCITELEFON first, then TELEFON, then
                    // MOBILTELEFON. Example: firm phone and TELEFON both empty while MOBILTELEFON
                    // is set gives the mobile number.
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                        if (temsiltel == "")
                        {
                            dr["TEMSILCITELEFON"] = Mobiltelefon;
                        }
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                    }

                }
                dt.TableName = "FIRMALISTESI";
                return dt;
            }
            // The restricted path turns the user's FIRMAID rows into a comma-separated list.
            // Example: rows 4, 9 and 12 produce "4,9,12" for the IN clause below.
            DataTable dt1 = VtIslem.ExecuteReader($@"SELECT FIRMAID FROM KUL_DIGER_YETKI WHERE KULLANICIID={SqlVtIslem.SqlKolonEkle(pKullaniciID)}", kurumKod);
            int i = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                i++;
                // The first ID is taken alone and each later one is prefixed with a comma, so the
                // list never starts or ends with a comma.
                if (i > 1)
                {
                    pFirmalar = (pFirmalar + "," + ObjeDonustur.LinaString(dr["FIRMAID"]));
                }
                else
                {
                    pFirmalar = ObjeDonustur.LinaString(dr["FIRMAID"]);
                }
            }
            if (pFirmalar != "")
            {
                // The list is placed into IN(...) as plain text, not through SqlKolonEkle.
                dt = VtIslem.ExecuteReader($@"SELECT /* + PARALLEL */ M.*, 
                             CASE M.MUHASEBEBEYANSEKLI  WHEN 1 THEN 'BİLANÇO' WHEN 2 THEN 'İŞLETME' END AS MUHASEBEBEYANSEKLIADI, 
                             0 AS SEC
                             FROM MUH_TANITIM_FIRMA M
                             WHERE M.IPTAL=0 AND ID IN({pFirmalar})
                             ORDER BY M.MUHASEBEBEYANSEKLI, M.UNVANI, M.ADI", kurumKod);
                // The restricted path adds only five extra columns. MUHASIPVERGIKIMLIKNO,
                // MUHASIPMOBILTELEFON and MUHASIPMAILADRESI are absent here, and the
                // representative defaults are not applied.
                dt.Columns.Add("SECILIFIRMAID", typeof(long));
                dt.Columns.Add("VKNKULLANICIKODU", typeof(string));
                dt.Columns.Add("VKNSIFRE", typeof(string));
                dt.Columns.Add("MUHASIPISYERISIGORTASICILNO", typeof(string));
                dt.Columns.Add("MUHASIPISYERIIHTIYATSICILNO", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    dr["VKNKULLANICIKODU"] = VknKullaniciKodu;
                    dr["VKNSIFRE"] = VknSifre;
                    dr["MUHASIPISYERISIGORTASICILNO"] = Sigortasicilno;
                    dr["MUHASIPISYERIIHTIYATSICILNO"] = Ihtiyatsicilno;
                    if (ObjeDonustur.LinaLong(dr["ID"]) == SeciliFirmaId)
                    {
                        dr["SECILIFIRMAID"] = SeciliFirmaId;
                    }
                }
            }
            // The table name is set again here because the table returned by ExecuteReader
            // replaces the one created at the top.
            dt.TableName = "FIRMALISTESI";
            return dt;
        }
        /// <summary>
        /// Like AktifListe, but IPTAL is not filtered, the journal settings from MUH_GENELPARAM are
        /// added, and on the full-rights path the signatory of each firm is looked up. A user with
        /// no full rights and no permitted firm gets null, because dt starts as null on this
        /// method.
        /// </summary>
        public DataTable TumListe(string pAdi, long SeciliFirmaId, int pTumFirmalardaTamYetkili, long pKullaniciID, string kurumKod)
        {
            DataTable dt = null;
            string pFirmalar = "";
            string VknKullaniciKodu = "";
            string VknSifre = "";
            string Sigortasicilno = "";
            string Ihtiyatsicilno = "";
            string Vergino = "";
            string Mobiltelefon = "";
            string Mailadresi = "";
            string temsilci = "";
            string temsilisyeri = "";
            string temsiladres = "";
            string temsiltel = "";
            int detaylisirala = 0;
            int borcalacakuyarisi = 0;
            // FISDETAYSIRALAMASEKLI and FISBORCALACAKUYARISIVERMESIN are read here too and copied
            // into every listed row.
            foreach (DataRow dr in VtIslem.ExecuteReader($@"SELECT FISDETAYSIRALAMASEKLI, FISBORCALACAKUYARISIVERMESIN, 
                            VKNKULLANICIKODU, VKNSIFRE, SIGORTASICILNO, IHTIYATSICILNO, VERGINO, MOBILTELEFON, MAILADRESI,
                            MUSAVIRADI, ISYERIUNVANI, ADRESI, TELEFON
                     FROM MUH_GENELPARAM WHERE ID=1", kurumKod).Rows)
            {
                detaylisirala = ObjeDonustur.LinaInt(dr["FISDETAYSIRALAMASEKLI"]);
                borcalacakuyarisi = ObjeDonustur.LinaInt(dr["FISBORCALACAKUYARISIVERMESIN"]);
                VknKullaniciKodu = ObjeDonustur.LinaString(dr["VKNKULLANICIKODU"]);
                VknSifre = ObjeDonustur.LinaString(dr["VKNSIFRE"]);
                Sigortasicilno = ObjeDonustur.LinaString(dr["SIGORTASICILNO"]);
                Ihtiyatsicilno = ObjeDonustur.LinaString(dr["IHTIYATSICILNO"]);
                Vergino = ObjeDonustur.LinaString(dr["VERGINO"]);
                Mobiltelefon = ObjeDonustur.LinaString(dr["MOBILTELEFON"]);
                Mailadresi = ObjeDonustur.LinaString(dr["MAILADRESI"]);
                temsilci = ObjeDonustur.LinaString(dr["MUSAVIRADI"]);
                temsilisyeri = ObjeDonustur.LinaString(dr["ISYERIUNVANI"]);
                temsiladres = ObjeDonustur.LinaString(dr["ADRESI"]);
                temsiltel = ObjeDonustur.LinaString(dr["TELEFON"]);
            }
            if (pTumFirmalardaTamYetkili == 1)
            {
                // No WHERE clause, so cancelled firms are listed as well.
                dt = VtIslem.ExecuteReader($@"SELECT /* + PARALLEL */ F.*,
                                CASE MUHASEBEBEYANSEKLI WHEN 1 THEN 'BİLANÇO' WHEN 2 THEN 'İŞLETME' END AS MUHASEBEBEYANSEKLIADI
                         FROM MUH_TANITIM_FIRMA F 
                         ORDER BY F.MUHASEBEBEYANSEKLI, F.UNVANI, F.ADI", kurumKod);
                dt.Columns.Add("DIREKTORADISOYADI", typeof(string));
                dt.Columns.Add("DIREKTORSEKRETER", typeof(string));
                dt.Columns.Add("DIREKTORKIMLIK", typeof(long));
                dt.Columns.Add("DIREKTORTCKIMLIK", typeof(long));
                dt.Columns.Add("DIREKTORPASAPORTNO", typeof(string));
                dt.Columns.Add("DIREKTOREVADRESI", typeof(string));
                dt.Columns.Add("SECILIFIRMAID", typeof(long));
                dt.Columns.Add("FISDETAYSIRALAMASEKLI", typeof(int));
                dt.Columns.Add("FISBORCALACAKUYARISIVERMESIN", typeof(int));
                dt.Columns.Add("VKNKULLANICIKODU", typeof(string));
                dt.Columns.Add("VKNSIFRE", typeof(string));
                dt.Columns.Add("MUHASIPISYERISIGORTASICILNO", typeof(string));
                dt.Columns.Add("MUHASIPISYERIIHTIYATSICILNO", typeof(string));
                dt.Columns.Add("MUHASIPVERGIKIMLIKNO", typeof(string));
                dt.Columns.Add("MUHASIPMOBILTELEFON", typeof(string));
                dt.Columns.Add("MUHASIPMAILADRESI", typeof(string));
                // Declared once outside the loop and set again for every firm that has a
                // signatory.
                int direktorsekreter = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["FISDETAYSIRALAMASEKLI"] = detaylisirala;
                    dr["FISBORCALACAKUYARISIVERMESIN"] = borcalacakuyarisi;
                    dr["VKNKULLANICIKODU"] = VknKullaniciKodu;
                    dr["VKNSIFRE"] = VknSifre;
                    dr["MUHASIPISYERISIGORTASICILNO"] = Sigortasicilno;
                    dr["MUHASIPISYERIIHTIYATSICILNO"] = Ihtiyatsicilno;
                    dr["MUHASIPVERGIKIMLIKNO"] = Vergino;
                    dr["MUHASIPMOBILTELEFON"] = Mobiltelefon;
                    dr["MUHASIPMAILADRESI"] = Mailadresi;
                    if (ObjeDonustur.LinaLong(dr["ID"]) == SeciliFirmaId)
                    {
                        dr["SECILIFIRMAID"] = SeciliFirmaId;
                    }
                    // Same representative defaults and phone fallback as in AktifListe.
                    if (ObjeDonustur.LinaString(dr["TEMSILCIADI"]) == "")
                    {
                        dr["TEMSILCIADI"] = temsilci;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCIUNVANI"]) == "")
                    {
                        dr["TEMSILCIUNVANI"] = temsilisyeri;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCIADRESI"]) == "")
                    {
                        dr["TEMSILCIADRESI"] = temsiladres;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                        if (temsiltel == "")
                        {
                            dr["TEMSILCITELEFON"] = Mobiltelefon;
                        }
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                    }
                    if (ObjeDonustur.LinaString(dr["TEMSILCITELEFON"]) == "")
                    {
                        dr["TEMSILCITELEFON"] = temsiltel;
                    }

                    // Active signatories of the firm: personnel rows with no ISAYRILISTARIHI and
                    // IMZAYETKILISI = 1. One query is sent per listed firm.
                    string sorg = $@"SELECT ADI, SOYADI, DIREKTORSEKRETER, KIMLIK, TCKIMLIK, PASAPORT, EVADRESI
                                FROM PER_PERSONEL_TANITIMI 
                                WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaLong(dr["ID"]))} AND
                                      ISAYRILISTARIHI IS NULL AND IMZAYETKILISI=1";
                    DataTable dtp = null;
                    dtp = VtIslem.ExecuteReader(sorg, kurumKod);
                    // Every branch ends in break and reads Rows[0], so only the first signatory
                    // returned is used. A firm with none keeps DBNull in the six signatory
                    // columns.
                    foreach (DataRow dr1 in dtp.Rows)
                    {
                        // Name and surname are joined with one space.
                        dr["DIREKTORADISOYADI"] = dtp.Rows[0]["ADI"] + " " + dtp.Rows[0]["SOYADI"];
                        dr["DIREKTORKIMLIK"] = dtp.Rows[0]["KIMLIK"];
                        dr["DIREKTORTCKIMLIK"] = dtp.Rows[0]["TCKIMLIK"];
                        dr["DIREKTORPASAPORTNO"] = dtp.Rows[0]["PASAPORT"];
                        dr["DIREKTOREVADRESI"] = dtp.Rows[0]["EVADRESI"];
                        direktorsekreter = ObjeDonustur.LinaInt(dtp.Rows[0]["DIREKTORSEKRETER"]);
                        // Role mapping: 1 or any value above 3 gives "DİREKTÖR", 2 "SEKRETER", 3
                        // "HİSSEDAR", 0 "İŞLETME SAHİBİ". Example: 5 gives "DİREKTÖR". A negative
                        // value leaves the column empty.
                        if (direktorsekreter == 1 | direktorsekreter > 3)
                        {
                            dr["DIREKTORSEKRETER"] = "DİREKTÖR";
                            break;
                        }
                        else if (direktorsekreter == 2)
                        {
                            dr["DIREKTORSEKRETER"] = "SEKRETER";
                            break;
                        }
                        else if (direktorsekreter == 3)
                        {
                            dr["DIREKTORSEKRETER"] = "HİSSEDAR";
                            break;
                        }
                        else if (direktorsekreter == 0)
                        {
                            dr["DIREKTORSEKRETER"] = "İŞLETME SAHİBİ";
                            break;
                        }
                        break;
                    }
                }
                dt.TableName = "FIRMALISTESI";
                return dt;
            }

            // Restricted path, built the same way as in AktifListe. The column set matches the
            // full path, but the representative defaults are not applied here.
            DataTable dt1 = VtIslem.ExecuteReader($@"SELECT FIRMAID FROM KUL_DIGER_YETKI WHERE KULLANICIID={SqlVtIslem.SqlKolonEkle(pKullaniciID)}", kurumKod);
            int i = 0;
            foreach (DataRow dr in dt1.Rows)
            {
                i++;
                if (i > 1)
                {
                    pFirmalar = (pFirmalar + "," + ObjeDonustur.LinaString(dr["FIRMAID"]));
                }
                else
                {
                    pFirmalar = ObjeDonustur.LinaString(dr["FIRMAID"]);
                }
            }
            if (pFirmalar != "")
            {
                // IPTAL is not filtered on this path either.
                dt = VtIslem.ExecuteReader($@"SELECT /* + PARALLEL */ F.*,
                                CASE MUHASEBEBEYANSEKLI WHEN 1 THEN 'BİLANÇO' WHEN 2 THEN 'İŞLETME' END AS MUHASEBEBEYANSEKLIADI
                             FROM MUH_TANITIM_FIRMA F 
                             WHERE F.ID IN({pFirmalar}) 
                             ORDER BY F.MUHASEBEBEYANSEKLI, F.UNVANI, F.ADI", kurumKod);
                dt.Columns.Add("DIREKTORADISOYADI", typeof(string));
                dt.Columns.Add("DIREKTORSEKRETER", typeof(string));
                dt.Columns.Add("DIREKTORKIMLIK", typeof(long));
                dt.Columns.Add("DIREKTORTCKIMLIK", typeof(long));
                dt.Columns.Add("DIREKTORPASAPORTNO", typeof(string));
                dt.Columns.Add("DIREKTOREVADRESI", typeof(string));
                dt.Columns.Add("SECILIFIRMAID", typeof(long));
                dt.Columns.Add("FISDETAYSIRALAMASEKLI", typeof(int));
                dt.Columns.Add("FISBORCALACAKUYARISIVERMESIN", typeof(int));
                dt.Columns.Add("VKNKULLANICIKODU", typeof(string));
                dt.Columns.Add("VKNSIFRE", typeof(string));
                dt.Columns.Add("MUHASIPISYERISIGORTASICILNO", typeof(string));
                dt.Columns.Add("MUHASIPISYERIIHTIYATSICILNO", typeof(string));
                dt.Columns.Add("MUHASIPVERGIKIMLIKNO", typeof(string));
                dt.Columns.Add("MUHASIPMOBILTELEFON", typeof(string));
                dt.Columns.Add("MUHASIPMAILADRESI", typeof(string));
                int direktorsekreter = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    dr["FISDETAYSIRALAMASEKLI"] = detaylisirala;
                    dr["FISBORCALACAKUYARISIVERMESIN"] = borcalacakuyarisi;
                    dr["VKNKULLANICIKODU"] = VknKullaniciKodu;
                    dr["VKNSIFRE"] = VknSifre;
                    dr["MUHASIPISYERISIGORTASICILNO"] = Sigortasicilno;
                    dr["MUHASIPISYERIIHTIYATSICILNO"] = Ihtiyatsicilno;
                    dr["MUHASIPVERGIKIMLIKNO"] = Vergino;
                    dr["MUHASIPMOBILTELEFON"] = Mobiltelefon;
                    dr["MUHASIPMAILADRESI"] = Mailadresi;
                    if (ObjeDonustur.LinaLong(dr["ID"]) == SeciliFirmaId)
                    {
                        dr["SECILIFIRMAID"] = SeciliFirmaId;
                    }
                    // Same signatory lookup as on the full-rights path.
                    string sorgusu = $@"SELECT ADI, SOYADI, DIREKTORSEKRETER, KIMLIK, TCKIMLIK, PASAPORT, EVADRESI
                                FROM PER_PERSONEL_TANITIMI 
                                WHERE FIRMAID ={SqlVtIslem.SqlKolonEkle(ObjeDonustur.LinaLong(dr["ID"]))} AND
                                      ISAYRILISTARIHI IS NULL AND IMZAYETKILISI=1";
                    DataTable dtp = null;
                    dtp = VtIslem.ExecuteReader(sorgusu, kurumKod);
                    // As above, only the first returned row is used and the loop always ends after
                    // one pass.
                    foreach (DataRow dr1 in dtp.Rows)
                    {
                        dr["DIREKTORADISOYADI"] = dtp.Rows[0]["ADI"] + " " + dtp.Rows[0]["SOYADI"];
                        dr["DIREKTORKIMLIK"] = dtp.Rows[0]["KIMLIK"];
                        dr["DIREKTORTCKIMLIK"] = dtp.Rows[0]["TCKIMLIK"];
                        dr["DIREKTORPASAPORTNO"] = dtp.Rows[0]["PASAPORT"];
                        dr["DIREKTOREVADRESI"] = dtp.Rows[0]["EVADRESI"];
                        direktorsekreter = ObjeDonustur.LinaInt(dtp.Rows[0]["DIREKTORSEKRETER"]);
                        if (direktorsekreter == 1 | direktorsekreter > 3)
                        {
                            dr["DIREKTORSEKRETER"] = "DİREKTÖR";
                            break;
                        }
                        else if (direktorsekreter == 2)
                        {
                            dr["DIREKTORSEKRETER"] = "SEKRETER";
                            break;
                        }
                        else if (direktorsekreter == 3)
                        {
                            dr["DIREKTORSEKRETER"] = "HİSSEDAR";
                            break;
                        }
                        else if (direktorsekreter == 0)
                        {
                            dr["DIREKTORSEKRETER"] = "İŞLETME SAHİBİ";
                            break;
                        }
                        break;
                    }

                }
            }
            // Guard needed because dt is still null when the user has no permitted firm.
            if (dt != null) dt.TableName = "FIRMALISTESI";
            return dt;
        }
        /// <summary>
        /// Lists firms with IPTAL 0. pMuhasebeBeyanSekli 1 keeps only that kind, ordered by UNVANI;
        /// 2 keeps only that kind, ordered by ADI then UNVANI. Any other value lists every kind
        /// ordered by kind, UNVANI and ADI. ISLEMYILI and SEC are added and set to pIslemYili and 0
        /// on every row.
        /// </summary>
        public DataTable MuhasebeBeyanSekli_FirmaListesi(int pMuhasebeBeyanSekli, int pIslemYili, string kurumKod)
        {
            string sorgu = $@"SELECT * 
                            FROM MUH_TANITIM_FIRMA 
                            WHERE IPTAL=0";
            if (pMuhasebeBeyanSekli == 1)
            {
                // The integer is appended to the SQL directly; only the values 1 and 2 reach this
                // concatenation.
                sorgu = sorgu + " AND MUHASEBEBEYANSEKLI=" + pMuhasebeBeyanSekli + " ORDER BY UNVANI";
            }
            else if (pMuhasebeBeyanSekli == 2)
            {
                sorgu = sorgu + " AND MUHASEBEBEYANSEKLI=" + pMuhasebeBeyanSekli + " ORDER BY ADI, UNVANI";
            }
            else
            {
                sorgu = sorgu + " ORDER BY MUHASEBEBEYANSEKLI, UNVANI, ADI";
            }
            DataTable dt = null;
            dt = VtIslem.ExecuteReader(sorgu, kurumKod);
            // These two columns do not come from the table; they are filled in the loop below.
            dt.Columns.Add("ISLEMYILI", typeof(int));
            dt.Columns.Add("SEC", typeof(int));
            foreach (DataRow dr in dt.Rows)
            {
                dr["ISLEMYILI"] = pIslemYili;
                dr["SEC"] = 0;
            }
            dt.TableName = "MUH_TANITIM_FIRMA";
            return dt;
        }
        /// <summary>
        /// Returns ID, KODU and UNVANI of the rows in V_CARIKART that belong to the given firm, in
        /// a table named "CARIKART".
        /// </summary>
        public DataTable FirmaCariListesi(long pFirmaId, string kurumKod)
        {
            string sorgu = $@"SELECT ID, KODU, UNVANI FROM V_CARIKART WHERE FIRMAID={SqlVtIslem.SqlKolonEkle(pFirmaId)}";
            DataTable dt = VtIslem.ExecuteReader(sorgu, kurumKod);
            dt.TableName = "CARIKART";
            return dt;
        }
    }
}
