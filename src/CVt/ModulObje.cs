/*
 * Builds a fixed, serializable description of one module's menu and form tree. The nested ModObje
 * inherits from GalvarexNesneleri and does all its work in its constructor. The constructor sets
 * the module's version, its id and its order number, then fills Nesneler with a flat list of
 * nodes. Each node points to its parent through ParentId, so the hierarchy exists only in those
 * links and not in the list's order. Consumers that rebuild the tree must match ParentId to Id
 * across the whole list.
 */
using System;
using System.Collections.Generic;

namespace ValleLio.WS.CVt
{
    /// <summary>
    /// The outer class has no members of its own and only holds the nested ModObje type.
    /// </summary>
    [Serializable]
    public class ModulObje
    {
        /// <summary>
        /// All state comes from the base class's properties. The constructor below sets them, so a
        /// new instance is complete without any further calls.
        /// </summary>
        [Serializable]
        public class ModObje : ValleLio.Lib.GalvarexNesne.GalvarexNesneleri
        {
            public ModObje()
            {
                Versiyon = "1.0";
                // ModulId equals the root node's Id, and the top-level entries below use the same
                // value as their ParentId. Changing one without the other detaches the tree from
                // its module.
                ModulId = 999;
                SiraNo = 900;

                // Nodes of type SubMenu group other nodes, while Form nodes are leaves that carry
                // a TurDetayKod. Every child Id begins with the digits 999. Ids must stay unique
                // for the ParentId links to be unambiguous. For example, "mKullaniciIslem"
                // (9991313452453) has parent 9991313452393 ("Yetkilendirmeler"), which has parent
                // 999, the root. The root in turn has parent 0.
                Nesneler = new List<ValleLio.Lib.GalvarexNesne.GalvarexNesneCL> {
                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL//Destek
                        {
                            // This root node is the only entry with ParentId 0 and the only one of
                            // type Modul.
                            Id=999
                            ,ParentId=0
                            ,TurId=Lib.GalvarexNesne.NesneTur.Modul
                            ,Ad="ValleLio"
                            ,Aciklama="Linasoft Destek",
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL//Yetkilendirmeler
                        {
                            Id=9991313452393,
                            ParentId=999,
                            TurId=Lib.GalvarexNesne.NesneTur.SubMenu,
                            Ad="Yetkilendirmeler",
                            Aciklama="Yetkilendirmeler"
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL//Kullanıcı İşlemleri
                        {
                            Id=9991313452453,
                            ParentId=9991313452393,
                            TurId=Lib.GalvarexNesne.NesneTur.SubMenu,
                            Ad="mKullaniciIslem",
                            Aciklama="Kullanıcı İşlemleri"
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL//Roller
                        {
                            Id=9991314953793,
                            ParentId=9991313452393,
                            TurId=Lib.GalvarexNesne.NesneTur.SubMenu,
                            Ad="mRoller",
                            Aciklama="Roller"
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL//Kullanıcı Firma Yetkilendirme
                        {
                            Id=9991698548560,
                            ParentId=9991313452393,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="FrmKulFirmaYetkilendirme",
                            Aciklama="Kullanıcı Firma Yetkilendirme",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.Genel
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Mobil Kullanıcı Yetkilendir
                        {
                            Id=9992312603871,
                            ParentId=9991313452393,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="FrmMobilKullaniciYetki",
                            Aciklama="Mobil Kullanıcı Yetkilendirme",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.Genel
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Teknik İşlemler
                        {
                            Id=9991313452392,
                            ParentId=999,
                            TurId=Lib.GalvarexNesne.NesneTur.SubMenu,
                            Ad="TeknikIslemler",
                            Aciklama="Teknik İşlemler"
                        },

                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Veri Tabanı Güncelle
                        {
                            Id=9991313452454,
                            ParentId=9991313452392,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="FrmGuncelle",
                            Aciklama="Linasoft Servis Veri Tabanı Güncelle",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.GalvarexVtOlustur
                        },


                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Rapor Müşteri Hesap Hareketleri
                        {
                            Id=9991625160311,
                            ParentId=999,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="RapMusteriHesapHareket",
                            Aciklama="Müşteri Hesap Hareketleri",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.Genel
                        },
                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Data Aktar
                        {
                            Id=9991625160312,
                            ParentId=999,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="FrmDataAktar",
                            Aciklama="Yedekleme İşlemleri",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.Genel
                        },
                        new ValleLio.Lib.GalvarexNesne.GalvarexNesneCL //Kullanıcı Kayıt Bilgileri
                        {
                            Id=9991313452395,
                            ParentId=999,
                            TurId=Lib.GalvarexNesne.NesneTur.Form,
                            Ad="RapKullaniciLog",
                            Aciklama="Kullanıcı Kayıt Bilgileri",
                            TurDetayKod=ValleLio.Lib.GalvarexNesne.FormTipi.Genel
                        }

            };

            }

        }
    }
}
