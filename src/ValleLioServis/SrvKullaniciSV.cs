/*
 * Serves user operations over WCF. These include login checks, module lists, favourites, themes,
 * passwords, pictures, account plans, language data and the saving of a user together with their
 * permissions. Every method except KullaniciDogrula validates the incoming request with
 * IstekKontrol first. SifreDegistir does so only when a user id is present. Most methods then
 * forward to KullaniciIslemleriCI, passing the request's KurumKod to select the institution's
 * database. KullaniciYetkiYaz does its own SQL work: it saves the user, then rewrites that user's
 * rows in SERVISKULLANICIYETKILERI.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using ValleLio.WS.Vt;
using Lina.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    /// <summary>
    /// PerCall creates a new instance for every call. The class holds no fields, so nothing carries
    /// over between requests.
    /// </summary>
    [ServiceBehavior( InstanceContextMode = InstanceContextMode.PerCall)]
    public class SrvKullaniciSV: ISrvKullaniciSV 
    {

        /// <summary>
        /// Runs with no IstekKontrol call, because it checks the credentials carried in the user
        /// object.
        /// </summary>
        public KullaniciBilgileriCL KullaniciDogrula(KullaniciBilgileriCL user) 
        {
            return KullaniciIslemleriCI.KullaniciDogrula(user);
        }

        public KullaniciModulType KullaniciModulleriVs(KullaniciModulType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // Returns a new KullaniciModulType holding only the table, not the incoming object.
            KullaniciModulType model = new KullaniciModulType { Table = KullaniciIslemleriCI.KullaniciModulleri(gType) };
            return model;
        }

        public List<KullaniciCL> KullaniciList(ServisIstek servisKontrol)
        {
            ServisIstekIslemCI.IstekKontrol(servisKontrol);
            return KullaniciIslemleriCI.KullaniciList(servisKontrol.KurumKod);
        }

        public KullaniciYetkilerim KullaniciGetir(KullaniciYetkilerimGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            return KullaniciIslemleriCI.KullaniciGetir(gType.KullaniciBilgisi, gType.Istek.KurumKod);
        }

        public List<FavouritesCL> FavouritesList(ServisIstek istek)
        {
            ServisIstekIslemCI.IstekKontrol(istek);
            return KullaniciIslemleriCI.Favouriteses(istek);
        }

        public void AddFavourites(FavouritesGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            KullaniciIslemleriCI.AddFavourites(gType);
        }

        public void DeleteFavourites(FavouritesGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            KullaniciIslemleriCI.DeleteFavourites(gType);
        }

        public void UpdateFavourites(FavouritesListGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            KullaniciIslemleriCI.UpdateFavourites(gType);
        }

        /// <summary>
        /// Steps run in a fixed order. First the user is saved to get an id. Then the optional Sql
        /// is run, the allowed addresses are written, and all of the user's permission rows are
        /// deleted. Finally each DataYetki row is inserted or updated. If the saved id is 0 or
        /// negative, every step after the save is skipped and that id is returned.
        /// </summary>
        public long KullaniciYetkiYaz(KullaniciYetkileriDegisiklikGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            long kullaniciId = KullaniciIslemleriCI.KullaniciYaz(gType.Kullanici,gType.Istek);
            if (kullaniciId > 0 )
            {
                
                       
                // Sql must not be null, because Trim is called on it. An empty or whitespace-only
                // string skips the step.
                if (gType.Sql.Trim() != "")
                {
                    // The placeholder is replaced as plain text. With an id of 42, every
                    // ":KULLANICIID" in the statement becomes "42" before it runs.
                    KullaniciIslemleriCI.YetkiYaz(gType.Sql.Replace(":KULLANICIID", kullaniciId.ToString()), gType.Istek.KurumKod);
                }
                
                if (gType.IzinAdreses != null)
                {
                    // Only a new user (ID 0) has the fresh id stamped onto every address item. For
                    // an existing user, the items keep whatever KullaniciId they already carry.
                    if (gType.Kullanici.ID == 0)
                    {
                        foreach (ServisKullaniciIzinAdresCL item in gType.IzinAdreses)
                        {
                            item.KullaniciId = kullaniciId;
                        }
                    }
                    KullaniciIslemleriCI.KullaniciIzinAdresYaz(gType.IzinAdreses, gType.Istek.KurumKod);
                }
                // The delete runs after the Sql step, so the loop starts with no rows for this
                // user in this table. The lookup below can then find a row only when DataYetki
                // repeats a TURID/YETKIID pair. In that case the later row's YETKI and YETKI1
                // values overwrite the earlier ones.
                VtIslem.ExecuteNonQuery("Delete From SERVISKULLANICIYETKILERI WHERE KULLANICIID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(kullaniciId), gType.Istek.KurumKod);

                foreach (DataRow item in gType.DataYetki.Rows)
                {

                    int turId = ObjeDonustur.LinaInt(item["TURID"]);
                    long yetkiId = ObjeDonustur.LinaLong(item["YETKIID"]);
                    // YETKI and YETKI1 are read as int and widened to long, so values beyond the
                    // int range do not survive this conversion.
                    long yetki = ObjeDonustur.LinaInt(item["YETKI"]);
                    long yetki1 = ObjeDonustur.LinaInt(item["YETKI1"]);


                    // Looks up the row by the (user, type, permission) triple. The code treats a
                    // result of 0 as meaning no row exists.
                    long kId = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(
                     @"SELECT ID FROM SERVISKULLANICIYETKILERI 
                         WHERE KULLANICIID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(kullaniciId) + @"
                               AND TURID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(turId) + @"
                               AND YETKIID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetkiId), gType.Istek.KurumKod));

                    if (kId == 0)
                    {
                        new LinaIdReturn();
                        // Passes the table name, the ID column with value 0 and the
                        // IdArttirKeySabit mode. It then passes the user/type/permission triple
                        // and the permission values. Both audit pairs are set to the requesting
                        // user and the request's SistemTarih.
                        VtIslem.VtLinaId(
                            "SERVISKULLANICIYETKILERI",
                            new LinaColumn { ColAd = "ID", ColValue = 0 },
                            GalvarexIdIslemTuru.IdArttirKeySabit,
                            new List<LinaColumn>{
                            new LinaColumn{ColAd="KULLANICIID",ColValue=kullaniciId },
                            new LinaColumn{ColAd="TURID",ColValue=turId},
                            new LinaColumn{ColAd="YETKIID",ColValue=yetkiId}
                        }
                            , new List<LinaColumn>{
                            new LinaColumn{ColAd="YETKI",ColValue=yetki },
                            new LinaColumn{ColAd="YETKI1",ColValue=yetki1},
                            new LinaColumn{ColAd="ILKKAYITKULLANICIID",ColValue=gType.Istek.KullaniciId},
                            new LinaColumn{ColAd="ILKKAYITTARIHI",ColValue=gType.Istek.SistemTarih },
                            new LinaColumn{ColAd="SONKAYITKULLANICIID",ColValue=gType.Istek.KullaniciId},
                            new LinaColumn{ColAd="SONKAYITTARIHI",ColValue=gType.Istek.SistemTarih}
                        }
                            , gType.Istek.KurumKod);
                    }
                    // An update changes only YETKI and YETKI1. The audit columns keep the values
                    // from the insert.
                    if (kId > 0)
                    {
                        VtIslem.ExecuteNonQuery(
                            @"UPDATE SERVISKULLANICIYETKILERI SET
                               YETKI = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetki) + @",
                               YETKI1 = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetki1) + @"
                             WHERE ID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(kId), gType.Istek.KurumKod);
                    }
                }
            }
            // The saved id is returned even when it is 0 or negative, so callers must check it
            // themselves.
            return kullaniciId;
        }

        

        public void TemaKaydet(FavouritesGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            // FormId is cast explicitly to short. In the default unchecked context, values outside
            // the short range are truncated to their low 16 bits.
            KullaniciIslemleriCI.TemaKaydet(gType.Istek.KullaniciId, (short)gType.FormId, gType.Istek.KurumKod);
        }

        public short TemaCek(ServisIstek servisKontrol)
        {
            ServisIstekIslemCI.IstekKontrol(servisKontrol);
            return KullaniciIslemleriCI.TemaCek(servisKontrol.KullaniciId, servisKontrol.KurumKod);
        }

        public int SifreDegistir(KullaniciISlemleriType gType)
        {
            // A request whose KullaniciId is 0 skips IstekKontrol entirely. Validation applies
            // only when a user id is supplied.
            if (gType.Istek.KullaniciId != 0)
            {
                ServisIstekIslemCI.IstekKontrol(gType.Istek);
            }
            return KullaniciIslemleriCI.SifreDegistir(gType);
        }

        public int ResimYukle(ServisIstek link, byte[] resim)
        {
            ServisIstekIslemCI.IstekKontrol(link);
            return KullaniciIslemleriCI.ResimYukle(link, resim);
        }

        public byte[] ResimCek(ServisIstek link)
        {
            ServisIstekIslemCI.IstekKontrol(link);
            return KullaniciIslemleriCI.ResimCek(link);
        }

        public DataSet HesapPlaniListesi(PrmHesapPlaniTanitimiType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            return new HesapPlaniTanitimiCI().Liste(pType.HesapTanitimi,pType.Istek.KurumKod); ;
        }

        public DataSet DilDestegi(KullaniciISlemleriType pType)
        {
            ServisIstekIslemCI.IstekKontrol(pType.Istek);
            // pType is used only for validation, since DilDestegi takes no arguments.
            return KullaniciIslemleriCI.DilDestegi();
        }
    }
}
