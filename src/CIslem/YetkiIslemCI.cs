/*
 * Answers permission questions by calling a database function with a user id, an object type
 * number and an object id, and counts a result of 1 as granted. ModulYetki, MenuYetki, FormYetki
 * and ButonYetki fix the type number at 1, 2, 3 and 4; GalvarexYetki takes it from the caller, and
 * KayitButonYetki calls a separate function for record buttons.
 */
using Lina.Common;
using ValleLio.Lib.GalvarexNesne;
using ValleLio.WS.Vt;

namespace ValleLio.WS.CIslem
{
    public static class YetkiIslemCI
    {
        /// <summary>
        /// Any other result, including whatever LinaDbInt makes of a null, counts as denied.
        /// </summary>
        public static bool GalvarexYetki(long kullaniciId, int nesneTur, long nesneId,string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("Select FN_SERVISKULLANICIYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, nesneTur, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }

        public static bool ModulYetki(long kullaniciId, long nesneId, string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("Select FN_SERVISKULLANICIYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, 1, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }

        public static bool MenuYetki(long kullaniciId, long nesneId, string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("Select FN_SERVISKULLANICIYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, 2, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }

        public static bool FormYetki(long kullaniciId, long nesneId, string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("Select FN_SERVISKULLANICIYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, 3, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }

        public static bool ButonYetki(long kullaniciId, long nesneId, string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("Select FN_SERVISKULLANICIYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, 4, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }

        /// <summary>
        /// The button kind goes to FN_SERVISKULLANICIKYTBTNYETKI as its short enum value in place
        /// of an object type number.
        /// </summary>
        public static bool KayitButonYetki(long kullaniciId, ButonYetkiTur butonTur, long nesneId, string kurumKod)
        {
            object sonuc = VtIslem.ExecuteScalar(string.Format("SELECT FN_SERVISKULLANICIKYTBTNYETKI({0},{1},{2}) Yetki from DUAL", kullaniciId, (short)butonTur, nesneId), kurumKod);
            return ObjeDonustur.LinaDbInt(sonuc) == 1;
        }
    }
}
