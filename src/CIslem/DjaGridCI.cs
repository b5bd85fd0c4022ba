/*
 * Stores, lists, updates and deletes file attachments in the DJASAYFA table, each keyed by a belge
 * id and a type string. Adding a file takes two steps. VtIslem.VtLinaId first inserts a row
 * holding only the first-record user and time and returns its new ID. An UPDATE then fills the
 * remaining columns, with the file bytes bound as a Blob parameter. Every write is followed by a
 * Log entry carrying the request's LinaNesneId, link number and description, and the private
 * single-row KayitOku turns the new ID into the short record that Ekle returns.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using Lina.Common;

using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;
using ValleLio.Lib.Vt;
using System.ServiceModel.Channels;
using Oracle.DataAccess.Client;

namespace ValleLio.WS.CIslem
{
    public class DjaGridCI
    {
        #region Belge
        /// <summary>
        /// gType.Belge.Icerik must be non-null, because its Length is read while the parameters are
        /// built, and that happens after the ID row has already been inserted. The returned object
        /// holds only ID, DOSYAADI and TARIH, not the content.
        /// </summary>
        internal static DjaBelgeCL Ekle(DjaBelgeType gType)
        {
            // VtLinaId inserts a DJASAYFA row with only the first-record user and the local
            // DateTime.Now, and hands back the generated key through PkValue. The UPDATE below
            // completes that same row.
            long id = VtIslem.VtLinaId("DJASAYFA", new LinaColumn() { ColAd = "ID" }, GalvarexIdIslemTuru.IdArttirKeyYok, null, new List<LinaColumn>
                {
                    new LinaColumn(){ColAd="ILKKAYITKULLANICIID",ColValue=gType.Istek.KullaniciId},
                    new LinaColumn(){ColAd="ILKKAYITTARIHI",ColValue=DateTime.Now}
                },"").PkValue;
            #region sql
            // Only the numeric id from VtLinaId is written into the text. All other values are
            // bound as Oracle parameters, which lets the byte array travel as a Blob. Both TARIH
            // and ILKKAYITTARIHI are overwritten with the database SYSDATE.
            string sql = $@"UPDATE DJASAYFA
                                            SET    BELGEID             = :BELGEID,
                                                   TIP                 = :TIP,
                                                   DOSYAADI            = :DOSYAADI,
                                                   UZANTI              = :UZANTI,
                                                   TARIH               =  SYSDATE,
                                                   BOYUT               = :BOYUT,
                                                   ICERIK              = :ICERIK,
                                                   ACIKLAMA            = :ACIKLAMA,
                                                   ILKKAYITKULLANICIID = :ILKKAYITKULLANICIID,
                                                   ILKKAYITTARIHI      =  SYSDATE,
                                                   LINKID              = :LINKID
                                            WHERE  ID                  = {id} ";
            List<OracleParameter> lstParam = new List<OracleParameter>()
            {
                new OracleParameter("BELGEID", OracleDbType.Int64){ Value = gType.Belge.BelgeId }, 
                new OracleParameter("TIP", OracleDbType.NVarchar2){ Value = gType.Belge.Tip },
                new OracleParameter("DOSYAADI", OracleDbType.NVarchar2){ Value = gType.Belge.DosyaAdi },
                new OracleParameter("UZANTI", OracleDbType.NVarchar2){ Value = gType.Belge.Uzanti },
                new OracleParameter("BOYUT", OracleDbType.Int64){Value=gType.Belge.Icerik.Length},
                new OracleParameter("ICERIK", OracleDbType.Blob){Value=gType.Belge.Icerik },
                new OracleParameter("ACIKLAMA", OracleDbType.NVarchar2){ Value = gType.Belge.Aciklama },
                new OracleParameter("ILKKAYITKULLANICIID", OracleDbType.Int64){ Value =gType.Istek.KullaniciId }, 
                new OracleParameter("LINKID", OracleDbType.Int64){ Value = gType.Istek.LinkNo },
            };
            #endregion
            VtIslem.ExecuteNonQuery(sql, lstParam, "");
            // TabloKayitId is the request's LinaNesneId, not the DJASAYFA id just created.
            new Log()
            {
                Islem = VtIslemTur.Insert,
                Tablo = "DJASAYFA",
                TabloKayitId = gType.Istek.LinaNesneId,
                LinkId = gType.Istek.LinkNo,
                VeriSonrakiKayit = gType.Belge.Aciklama,
            }.LogYaz("");
            // The row is re-read so that the returned TARIH is the SYSDATE value the database
            // assigned.
            return KayitOku(id);
        }
        /// <summary>
        /// Expects the row to exist. If no row has this ID, Rows[0] throws.
        /// </summary>
        static DjaBelgeCL KayitOku(long id)
        {
            DataTable tablo = VtIslem.ExecuteReader($@"SELECT ID,DOSYAADI,TARIH FROM DJASAYFA WHERE ID = {id}", "");
            return new DjaBelgeCL()
            {
                Id = tablo.Rows[0]["ID"].LinaLong(),
                DosyaAdi = tablo.Rows[0]["DOSYAADI"].ToString(),
                Tarih = tablo.Rows[0]["TARIH"].LinaDate(),
            };
        }
        /// <summary>
        /// Returns every attachment for one belge id and type, oldest ID first, including the full
        /// content, or an empty list when nothing matches. The "as byte[]" cast yields null when
        /// ICERIK is DBNull.
        /// </summary>
        internal static List<DjaBelgeCL> KayitOku(long belgeId, string tip)
        {
            DataTable tablo = VtIslem.ExecuteReader($@"SELECT ID,DOSYAADI,UZANTI,TARIH,ICERIK,ACIKLAMA FROM DJASAYFA
                                            WHERE BELGEID = {belgeId} AND TIP = {SqlVtIslem.SqlKolonEkle(tip)}
                                            ORDER BY ID", "");
            List<DjaBelgeCL> gList = new List<DjaBelgeCL>();
            foreach (DataRow item in tablo.Rows)
            {
                var belge = new DjaBelgeCL()
                {
                    Id = item["ID"].LinaLong(),
                    DosyaAdi = item["DOSYAADI"].ToString(),
                    Uzanti = item["UZANTI"].ToString(),
                    Tarih = item["TARIH"].LinaDate(),
                    Icerik = (item["ICERIK"]) as byte[],
                    Aciklama = item["ACIKLAMA"].ToString(),
                };
                gList.Add(belge);
            }
            return gList;
        }
        /// <summary>
        /// Changes only ACIKLAMA and the last-record user, time and link; the file name and content
        /// stay as they are. If no row has this Id, nothing is updated, but the log entry is still
        /// written.
        /// </summary>
        internal static void Guncelle(DjaBelgeType gType)
        {
            VtIslem.ExecuteNonQuery(@"UPDATE DJASAYFA 
                                            SET ACIKLAMA = " + SqlVtIslem.SqlKolonEkle(gType.Belge.Aciklama) + @",
                                            SONKAYITKULLANICIID = " + gType.Istek.KullaniciId + @",
                                            SONKAYITTARIHI = SYSDATE,
                                            LINKID = " + gType.Istek.LinkNo + @" 
                                          WHERE ID = " + gType.Belge.Id, "");
            new Log()
            {
                Islem = VtIslemTur.Update,
                Tablo = "DJASAYFA",
                TabloKayitId = gType.Istek.LinaNesneId,
                LinkId = gType.Istek.LinkNo,
                VeriSonrakiKayit = gType.Belge.Aciklama,
            }.LogYaz("");
        }
        /// <summary>
        /// The logged VeriOncekiKayit is the description the caller passed in, not a value read
        /// from the row before deletion.
        /// </summary>
        internal static void KayitSil(DjaBelgeType gType)
        {
            VtIslem.ExecuteNonQuery($@"DELETE DJASAYFA WHERE ID = {gType.Belge.Id}", "");
            new Log()
            {
                Islem = VtIslemTur.Delete,
                Tablo = "DJASAYFA",
                TabloKayitId = gType.Istek.LinaNesneId,
                LinkId = gType.Istek.LinkNo,
                VeriOncekiKayit = gType.Belge.Aciklama,
            }.LogYaz("");
        }
        #endregion
    }
}
