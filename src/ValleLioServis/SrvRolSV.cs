using ValleLio.Lib.CInterface;
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using ValleLio.WS.Vt;
using Galvarex.Common;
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
        

        public int RolYetkiYaz(RolYetkileriDegisiklikGType gType)
        {
            ServisIstekIslemCI.IstekKontrol(gType.Istek);

            int rolId = RolIslemCI.RolYaz(gType.Rol, gType.Istek.KurumKod);
            if (gType.Sql.Trim() != "")
            {
                RolIslemCI.YetkiYaz(gType.Sql.Replace(":GRUPID", rolId.ToString()), gType.Istek.KurumKod);
            }
            VtIslem.ExecuteNonQuery("Delete From SERVISGRUPYETKILERI WHERE GRUPID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(rolId), gType.Istek.KurumKod);

            foreach (DataRow item in gType.DataYetki.Rows)
            {

                int turId = ObjeDonustur.GalvarexInt(item["TURID"]);
                long yetkiId = ObjeDonustur.GalvarexLong(item["YETKIID"]);
                long yetki = ObjeDonustur.GalvarexInt(item["YETKI"]);
                long yetki1 = ObjeDonustur.GalvarexInt(item["YETKI1"]);


                long kId = ObjeDonustur.GalvarexLong(VtIslem.ExecuteScalar(
                 @"SELECT ID FROM SERVISGRUPYETKILERI 
                         WHERE GRUPID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(rolId) + @"
                               AND TURID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(turId) + @"
                               AND YETKIID = " + Lib.Vt.SqlVtIslem.SqlKolonEkle(yetkiId), gType.Istek.KurumKod));

                if (kId == 0)
                {
                    new GalvarexIdReturn();
                    VtIslem.VtGalvarexId(
                        "SERVISGRUPYETKILERI",
                        new GalvarexColumn { ColAd = "ID", ColValue = 0 },
                        GalvarexIdIslemTuru.IdArttirKeySabit,
                        new List<GalvarexColumn>{
                            new GalvarexColumn{ColAd="GRUPID",ColValue=rolId },
                            new GalvarexColumn{ColAd="TURID",ColValue=turId},
                            new GalvarexColumn{ColAd="YETKIID",ColValue=yetkiId}
                        }
                        , new List<GalvarexColumn>{
                            new GalvarexColumn{ColAd="YETKI",ColValue=yetki },
                            new GalvarexColumn{ColAd="YETKI1",ColValue=yetki1},
                            new GalvarexColumn{ColAd="ILKKAYITKULLANICIID",ColValue=gType.Istek.KullaniciId},
                            new GalvarexColumn{ColAd="ILKKAYITTARIHI",ColValue=gType.Istek.SistemTarih },
                            new GalvarexColumn{ColAd="SONKAYITKULLANICIID",ColValue=gType.Istek.KullaniciId},
                            new GalvarexColumn{ColAd="SONKAYITTARIHI",ColValue=gType.Istek.SistemTarih}
                        }
                        , gType.Istek.KurumKod);
                }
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
