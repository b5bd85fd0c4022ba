using Lina.Common;
using ValleLio.WS.Vt;
using Oracle.DataAccess.Client;
using System.Collections.Generic;
using System.Data;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Inferred from PrmFirmaTanitimiSV (a string shown to the office's user) and the overdue
    /// instalment check of KullaniciIslemleriCI.KullaniciDogrula: the message warns of the
    /// institution's overdue unpaid instalments in YONETICI.TAH_SOZLESMEHESAP (TOPLAM > 0,
    /// TAHSILATTURU = 0, VADETARIHI past); empty when there are none. The message is the
    /// institution's, the same for each of its users.
    /// </summary>
    public class OfisYonetimiCI
    {
        public string OfisYonetimiMesajKontrol(long kullaniciId, string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader(@"SELECT COUNT(*) ADET, SUM(S.TOPLAM) TOPLAM, MIN(S.VADETARIHI) ILKVADE
                                            FROM TAH_SOZLESMEHESAP S JOIN MUSTERI M ON S.MUSTERIID = M.ID
                                            WHERE M.LISANSKODU = :LISANSKODU AND S.TOPLAM > 0 AND S.TAHSILATTURU = 0 AND S.VADETARIHI < SYSDATE",
                                            new List<OracleParameter> { new OracleParameter("LISANSKODU", kurumKod) }, "YONETICI");
            int adet = ObjeDonustur.LinaInt(dt.Rows[0]["ADET"]);
            if (adet == 0) return "";
            return string.Format("Vadesi geçmiş {0} adet ödemeniz bulunmaktadır. Toplam: {1:N2}, ilk vade: {2:dd.MM.yyyy}",
                adet, ObjeDonustur.LinaDecimal(dt.Rows[0]["TOPLAM"]), ObjeDonustur.LinaDate(dt.Rows[0]["ILKVADE"]));
        }
    }
}
