using Lina.Common;
using ValleLio.WS.Vt;
using Oracle.DataAccess.Client;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Inferred from SrvMusteriSV and the support module's form RapMusteriHesapHareket
    /// (ModulObje): the institution is a customer in YONETICI.MUSTERI (LISANSKODU = kurumKod, as
    /// KullaniciIslemleriCI.KullaniciDogrula reads it) and its account is the contract instalments
    /// in YONETICI.TAH_SOZLESMEHESAP.
    /// </summary>
    public class MusteriCI
    {
        /// <summary>
        /// The calling institution's instalments by due date. The customer is always the caller's
        /// own (kurumKod), so another customer's account cannot be asked for; musteri is not read.
        /// </summary>
        public DataTable MusteriHesapHareketleri(object musteri, string kurumKod)
        {
            DataTable dt = VtIslem.ExecuteReader(@"SELECT S.VADETARIHI, S.TOPLAM, S.TAHSILATTURU
                                            FROM TAH_SOZLESMEHESAP S JOIN MUSTERI M ON S.MUSTERIID = M.ID
                                            WHERE M.LISANSKODU = :LISANSKODU
                                            ORDER BY S.VADETARIHI", new List<OracleParameter> { new OracleParameter("LISANSKODU", kurumKod) }, "YONETICI");
            dt.TableName = "MUSTERIHESAPHAREKETLERI";
            return dt;
        }

        /// <summary>
        /// musteriListesi holds licence codes (a string list or one comma-separated string). The
        /// payment number is the customers' YONETICI.MUSTERI IDs, each six digits, in ID order;
        /// empty when none of the codes is a customer.
        /// </summary>
        public string OdemeNumarasiUret(object musteriListesi)
        {
            List<string> kodlar = (musteriListesi is string s ? s.Split(',') : ((IEnumerable)musteriListesi ?? new object[0]).Cast<object>())
                .Select(k => ObjeDonustur.LinaString(k).Trim()).Where(k => k.Length > 0).Distinct().ToList();
            if (kodlar.Count == 0) return "";
            List<OracleParameter> param = kodlar.Select((k, i) => new OracleParameter("KOD" + i, k)).ToList();
            DataTable dt = VtIslem.ExecuteReader("SELECT ID FROM MUSTERI WHERE LISANSKODU IN (" + string.Join(",", param.Select(p => ":" + p.ParameterName)) + ") ORDER BY ID",
                param, "YONETICI");
            return string.Concat(dt.Rows.Cast<DataRow>().Select(r => ObjeDonustur.LinaLong(r["ID"]).ToString("000000")));
        }
    }
}
