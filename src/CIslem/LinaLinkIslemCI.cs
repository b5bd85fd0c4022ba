/*
 * Creates and checks service links: SERVISLINK rows that tie a user, time, IP and MAC id together,
 * inside the database chosen by the kurum code. LinkUret inserts a link, may copy the MAC id onto
 * the user, and then returns the result of LinkOku(Link). That overload re-reads the link joined
 * with its user and rejects an unknown link, a wrong password or a locked account, in that order.
 * LinkOku(long, string) maps the same query but skips the password and lock checks. LinkKontrol
 * builds on the checking overload and also requires the stored user id and code to match the
 * caller's values.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;
using Lina.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace ValleLio.WS.CIslem
{
    public class LinaLinkIslemCI
    {
        /// <summary>
        /// link.Tarih must have a value, because .Value throws otherwise. The SERVISLINK row is
        /// written before LinkOku checks the password, so a wrong KullaniciSifre throws only after
        /// the insert.
        /// </summary>
        public Link LinkUret(Link link)
        {
            link.LinkNo = VtIslem.VtLinaId("SERVISLINK", new LinaColumn() { ColAd = "ID", ColValue = 0 }, GalvarexIdIslemTuru.IdArttirKeyYok, null, new List<LinaColumn>()
            {
                new LinaColumn(){ColAd="KULLANICIID",ColValue=link.KullaniciId},
                new LinaColumn(){ColAd="TARIH",ColValue=link.Tarih.Value},
                new LinaColumn(){ColAd="IPADRES",ColValue=link.IpNo},
                new LinaColumn(){ColAd="MACID",ColValue=link.MacId}
            }, link.KurumKod).PkValue;

            // For any other key, the user's MACID is overwritten with this link's MAC id.
            if (link.LinkNo != 571)//güncellemede link numarası sabit olduğu için direkt yazmadım.
            {
                VtIslem.ExecuteNonQuery(@"Update SERVISKULLANICI SET MACID = " + SqlVtIslem.SqlKolonEkle(link.MacId) + @"
                            WHERE ID = " + SqlVtIslem.SqlKolonEkle(link.KullaniciId), link.KurumKod);
            }
            return LinkOku(link);
        }
        public Link LinkOku(Link link)
        {
            string sifre = null;
            int hesapKili = 0;
            // The LEFT JOIN keeps the link even when no user matches. In that case the user
            // columns come back null, and NVL turns KILITLI into 0.
            string sql = string.Format(@"SELECT L.ID,L.KULLANICIID,L.TARIH,L.IPADRES,L.MACID,L.SISTEMTARIHI,
                                K.ADI,K.KODU,NVL(K.KILITLI,0) KILITLI,K.SIFRE,K.PROGRAMYETKISI
                                FROM SERVISLINK L
                                LEFT JOIN SERVISKULLANICI K ON L.KULLANICIID = K.ID
                                WHERE L.ID = {0}", SqlVtIslem.SqlKolonEkle(link.LinkNo));
            DataTable tablo = null;
            tablo = VtIslem.ExecuteReader(sql, link.KurumKod);
            if (tablo != null && tablo.Rows.Count > 0)
            {
                link.LinkNo = tablo.Rows[0]["ID"].LinaLong();
                link.KullaniciId = tablo.Rows[0]["KULLANICIID"].LinaLong();
                sifre = tablo.Rows[0]["SIFRE"].LinaString();
                hesapKili = tablo.Rows[0]["KILITLI"].LinaInt();
                link.KullaniciAdi = tablo.Rows[0]["ADI"].LinaString();
                link.KullaniciKodu = tablo.Rows[0]["KODU"].LinaString();
                link.Tarih = tablo.Rows[0]["TARIH"].LinaDate();
                link.IpNo = tablo.Rows[0]["IPADRES"].LinaString();
                link.MacId = tablo.Rows[0]["MACID"].LinaString();
                link.SistemTarih = tablo.Rows[0]["SISTEMTARIHI"].LinaDate();

                // Both cache settings are applied only when the key exists. TimeSpan.Parse reads
                // "00:30:00" as 30 minutes and throws FormatException on a malformed value.
                if (ConfigurationSettings.AppSettings["YetkiOnbellek"] != null)
                {
                    link.YetkiOnbellek = ConfigurationSettings.AppSettings["YetkiOnbellek"].LinaShort();
                }
                if (ConfigurationSettings.AppSettings["YetkiOnbellekSuresi"] != null)
                {
                    link.YetkiOnbellekSuresi = TimeSpan.Parse(ConfigurationSettings.AppSettings["YetkiOnbellekSuresi"]);
                }
                // Program permission is granted only when PROGRAMYETKISI equals exactly 1.
                link.KullaniciProgramYetkisi = tablo.Rows[0]["PROGRAMYETKISI"].LinaInt() == 1;
            }
            else
            {
                throw new Exception("Link Numarası Hatalı!");
            }
            // The password is checked before the lock, so a locked user with a wrong password gets
            // the password error. The comparison is exact string equality with the stored SIFRE.
            if (link.KullaniciSifre != sifre)
            {
                throw new Exception("Kullanıcı Şifresi Hatalı!");
            }
            if (hesapKili == 1)
            {
                throw new Exception("Kullanıcı devre dışı bırakılmış");
            }
            return link;
        }
        /// <summary>
        /// Builds a fresh Link from the same query, but neither reads SIFRE nor checks a password
        /// or a lock. It throws only when the link number is not found.
        /// </summary>
        public Link LinkOku(long linkNo, string kurumKod)
        {
            Link link = new Link();
            string sql = string.Format(@"SELECT L.ID,L.KULLANICIID,L.TARIH,L.IPADRES,L.MACID,L.SISTEMTARIHI,
                                K.ADI,K.KODU,NVL(K.KILITLI,0) KILITLI,K.SIFRE,K.PROGRAMYETKISI
                                FROM SERVISLINK L
                                LEFT JOIN SERVISKULLANICI K ON L.KULLANICIID = K.ID
                                WHERE L.ID = {0}", SqlVtIslem.SqlKolonEkle(linkNo));
            DataTable tablo = null;
            tablo = VtIslem.ExecuteReader(sql, kurumKod);
            if (tablo != null && tablo.Rows.Count > 0)
            {
                link.LinkNo = tablo.Rows[0]["ID"].LinaLong();
                link.KullaniciId = tablo.Rows[0]["KULLANICIID"].LinaLong();
                link.KullaniciAdi = tablo.Rows[0]["ADI"].LinaString();
                link.KullaniciKodu = tablo.Rows[0]["KODU"].LinaString();
                link.Tarih = tablo.Rows[0]["TARIH"].LinaDate();
                link.IpNo = tablo.Rows[0]["IPADRES"].LinaString();
                link.MacId = tablo.Rows[0]["MACID"].LinaString();
                link.SistemTarih = tablo.Rows[0]["SISTEMTARIHI"].LinaDate();

                if (ConfigurationSettings.AppSettings["YetkiOnbellek"] != null)
                {
                    link.YetkiOnbellek = ConfigurationSettings.AppSettings["YetkiOnbellek"].LinaShort();
                }
                if (ConfigurationSettings.AppSettings["YetkiOnbellekSuresi"] != null)
                {
                    link.YetkiOnbellekSuresi = TimeSpan.Parse(ConfigurationSettings.AppSettings["YetkiOnbellekSuresi"]);
                }
                link.KullaniciProgramYetkisi = tablo.Rows[0]["PROGRAMYETKISI"].LinaInt() == 1;
            }
            else
            {
                throw new Exception("Link Numarası Hatalı!");
            }
            return link;
        }
        /// <summary>
        /// Returns normally only when LinkOku's link, password and lock checks pass and the stored
        /// user id and user code both equal the given values; otherwise it throws.
        /// </summary>
        public void LinkKontrol(long linkId, long kullaniciId, string kullaniciKod, string kullaniciSifre)
        {
            Link link = new Link() { LinkNo = linkId, KullaniciSifre = kullaniciSifre };
            link = LinkOku(link);
            if (link.KullaniciId != kullaniciId)
            {
                throw new Exception("Kullanıcı kodu hatalı!");
            }
            else if (link.KullaniciKodu != kullaniciKod)
            {
                throw new Exception("Kullanıcı Adı Hatalı!");
            }
        }

    }
}
