/*
 * Serves role lists, role details, permission choices, role saving and permission deletion over
 * WCF. One instance serves every call, and the class keeps no fields. Every method first validates
 * the request with IstekKontrol, then uses RolIslemCI with the request's KurumKod. RolYetkiYaz
 * follows the same shape as saving a user's permissions, with role columns in place of user
 * columns. It saves the role and runs the optional SQL with :GRUPID replaced. It then deletes and
 * rebuilds that role's rows in SERVISGRUPYETKILERI from DataYetki.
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
using System.Linq;
using System.ServiceModel;

namespace ValleLio.WS.ValleLioServis
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SrvRolSV:ISrvRolSV
    {
        public List<RolCL> Roller(ServisIstek servisKontrol)
        {
            ServisIstekIslemCI.IstekKontrol(servisKontrol);
            List<RolCL> liste = RolIslemCI.Roller(servisKontrol.KurumKod);
            return liste;
        }

        public RolYetkilerimCL RolGetir(RolYetkilerimGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            RolYetkilerimCL model = RolIslemCI.RolGetir(gType.RolBilgisi, gType.Istek.KurumKod);
            return model;
        }

        public List<RolYetkiSecCL> YetkiSecimListesi(RolYetkiSecGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            List<RolYetkiSecCL> liste = RolIslemCI.YetkiSecimListesi(gType.RolId, gType.Istek.KurumKod);
            return liste;
        }
        

        /// <summary>
        /// Unlike the user version, there is no check on the returned role id. The SQL step, the
        /// delete and the rebuild run for whatever value RolYaz returns.
        /// </summary>
        public int RolYetkiYaz(RolYetkileriDegisiklikGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            int rolId = RolIslemCI.RolYaz(gType.Rol, gType.Istek.KurumKod);
            // Sql must not be null, because Trim is called on it. Blank text skips the step.
            if (gType.Sql.Trim() != "")
            {
                // With a role id of 7, every ":GRUPID" in the statement becomes "7" before it
                // runs.
                RolIslemCI.YetkiYaz(gType.Sql.Replace(":GRUPID", rolId.ToString()), gType.Istek.KurumKod);
            }
            // The delete runs after the Sql step, so the loop starts with no rows for this role. A
            // match below arises only from a TURID/YETKIID pair that repeats in DataYetki, and the
            // later row then overwrites the earlier one.
            VtIslem.ExecuteNonQuery("Delete From SERVISGRUPYETKILERI WHERE GRUPID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(rolId), gType.Istek.KurumKod);

            foreach (DataRow item in gType.DataYetki.Rows)
            {

                int turId = ObjeDonustur.LinaInt(item["TURID"]);
                long yetkiId = ObjeDonustur.LinaLong(item["YETKIID"]);
                long yetki = ObjeDonustur.LinaInt(item["YETKI"]);
                long yetki1 = ObjeDonustur.LinaInt(item["YETKI1"]);


                // The (role, type, permission) triple identifies a row, and a result of 0 is taken
                // to mean no row exists.
                long kId = ObjeDonustur.LinaLong(VtIslem.ExecuteScalar(
                 @"SELECT ID FROM SERVISGRUPYETKILERI 
                         WHERE GRUPID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(rolId) + @"
                               AND TURID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(turId) + @"
                               AND YETKIID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetkiId), gType.Istek.KurumKod));

                // An insert stamps both audit pairs with the requesting user and the request's
                // SistemTarih.
                if (kId == 0)
                {
                    new LinaIdReturn();
                    VtIslem.VtLinaId(
                        "SERVISGRUPYETKILERI",
                        new LinaColumn { ColAd = "ID", ColValue = 0 },
                        GalvarexIdIslemTuru.IdArttirKeySabit,
                        new List<LinaColumn>{
                            new LinaColumn{ColAd="GRUPID",ColValue=rolId },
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
                // An update changes only YETKI and YETKI1, and leaves the audit columns as they
                // were.
                if (kId > 0)
                {
                    VtIslem.ExecuteNonQuery(
                        @"UPDATE SERVISGRUPYETKILERI SET
                               YETKI = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetki) + @",
                               YETKI1 = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetki1) + @"
                             WHERE ID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(kId), gType.Istek.KurumKod);
                }
            }

            return rolId;
        }

        public void YetkiSil(RolYetkilerimGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);
            RolIslemCI.YetkiSil(gType.RolBilgisi, gType.Istek.KurumKod);
        }
    }
}
