/*
 * Gathers the schema objects the service needs and turns them into one returned string for a given
 * kurumKod. GetVtOlustur walks GetVtHazirla in list order and hands each VtObje to
 * VtIslem.VtObjeOlustur. It then runs four fixed statements through
 * VtIslem.ExecuteNonQueryWithException: the SbtServisLinaNesneTur script, the ModObje insert, and
 * the VtVarsayilanKullanici and VtVarsayilanParametre inserts. The text each call returns is
 * appended in that order.
 */
using ValleLio.Lib.Vt;
using ValleLio.WS.Vt;
using System.Collections.Generic;

namespace ValleLio.WS.CVt
{
    public class VtOlustur : IVtOlustur
    {
        /// <summary>
        /// Expression-bodied, so every read builds a new list and calls LinaVtObje on each entry
        /// again. VtServisKullanici comes first, ahead of the tables whose foreign keys name
        /// SERVISKULLANICI.
        /// </summary>
        public List<VtObje> GetVtHazirla => new List<VtObje>()
        {
            new VtServisKullanici().LinaVtObje(),
            new VtServisLinaNesneTur().LinaVtObje(),
            new VtServisLinaNesne().LinaVtObje(),
            new VtServisSqlHataLog().LinaVtObje(),
            new VtServisKullaniciMobil().LinaVtObje(),
            new VtServisKullaniciMobilMenu().LinaVtObje(),
            new VtServisKullaniciMobilYetki().LinaVtObje(),
            new VtMUH_TANITIM_KDVORANI().LinaVtObje(),
            new VtMUH_TANITIM_FIRMA().LinaVtObje(),
            new VtMUH_TANITIM_PLAN().LinaVtObje(),
            new VtServisGrupAd().LinaVtObje(),
            new VtServisGrupYetkileri().LinaVtObje(),
            new VtServisKullaniciYetkileri().LinaVtObje(),
            new VtServisLink().LinaVtObje(),
            new VtServisVeriIslem().LinaVtObje(),
            new VtServisIstek().LinaVtObje(),
            new VtServisSikKullanilanlar().LinaVtObje(),
            new VtServisKullaniciIzinAdres().LinaVtObje(),
            new VtServisParametre().LinaVtObje(),
            new VtServisModulKontrol().LinaVtObje(),
            new VtKUL_DIGER_YETKI().LinaVtObje(),
            new VtFnServisKullaniciYetki().LinaVtObje(),
            new VtFnServisKullaniciKytBtnYetki().LinaVtObje(),
            new VtFnServisLinaNesneFullAd().LinaVtObje(),
            new VtFnYetkiSiraNo().LinaVtObje(),
            new VtFnSifrele().LinaVtObje(),
            new VtViewServisLinaNesne().LinaVtObje(),
            new VtDjaSayfa().LinaVtObje(),
            new VtViewHesapPlani().LinaVtObje()
        };
        public string GetVtOlustur(string kurumKod)
        {
            // Starts as null. C# string concatenation treats null as empty, so the first += leaves
            // only the first object's text.
            string Script = null;
            VtIslem vtIslem = new VtIslem();
            foreach (VtObje objeler in GetVtHazirla)
            {
                Script += vtIslem.VtObjeOlustur(objeler, kurumKod);
            }
            // The cast goes through object, so it compiles for any return type. At run time it
            // throws InvalidCastException unless LinaVtObje actually returns a VtScript. These
            // four statements run only after the loop has handled every listed object.
            Script += VtIslem.ExecuteNonQueryWithException(((VtScript)(object)new SbtServisLinaNesneTur().LinaVtObje()).Sql, kurumKod);
            Script += VtIslem.ExecuteNonQueryWithException(new ModulObje.ModObje().SqlInsert, kurumKod);
            Script += VtIslem.ExecuteNonQueryWithException(new VtVarsayilanKullanici().Insertsql(), kurumKod);
            Script += VtIslem.ExecuteNonQueryWithException(new VtVarsayilanParametre().Insertsql(), kurumKod);
            return Script;
        }
    }
}
