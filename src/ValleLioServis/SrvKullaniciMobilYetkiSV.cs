/*
 * Loads and saves a user's mobile menu permissions. SabitYukleme and KullaniciKayitOku read data
 * into result.Data, which the caller must have in place on a new ServisKullaniciMobilYetkiType
 * before tables are added to it. Kayit does all of its writes inside one TransactionScope: if any
 * permission is granted it prunes stale menu and permission rows and saves menus, user and
 * permissions in that order; otherwise it deletes the user's mobile rows. On any failure it
 * returns at once with IslemSonuc set to true and a message, and Complete is called only when
 * every step has succeeded.
 */
using ValleLio.Lib.CInterface;
using ValleLio.Lib.CLib;
using ValleLio.Lib.Vt;
using ValleLio.WS.CIslem;
using ValleLio.WS.Vt;
using System;
using System.Data;
using System.ServiceModel;
using System.Transactions;

namespace ValleLio.WS.ValleLioServis
{
    public class SrvKullaniciMobilYetkiSV : ISrvKullaniciMobilYetkiSV
    {
        public ServisKullaniciMobilYetkiType SabitYukleme(ServisKullaniciMobilYetkiType pType)
        {
            ServisKullaniciMobilYetkiType result = new ServisKullaniciMobilYetkiType();
            ServisIstekIslemCI.IstekKontrol(pType.ServisKontrol);
            DataTable tTable;

            // The user table is added first and the menu table second, so callers find them at
            // Tables[0] and Tables[1].
            tTable = (new KullaniciMobilCI()).KullaniciTable(pType.ServisKontrol.KurumKod);
            result.Data.Tables.Add(tTable);

            tTable = (new KullaniciMobilCI()).MobilMenuTable(pType.ServisKontrol.KurumKod);
            result.Data.Tables.Add(tTable);
            return result;
        }



        public ServisKullaniciMobilYetkiType KullaniciKayitOku(ServisKullaniciMobilYetkiType pType)
        {
            ServisKullaniciMobilYetkiType result = new ServisKullaniciMobilYetkiType();
            ServisIstekIslemCI.IstekKontrol(pType.ServisKontrol);

            // The user record goes into MobKullaniciClib and that user's permission rows are added
            // as a table to result.Data.
            result.MobKullaniciClib = (new KullaniciMobilCI()).OkuKey(pType.KullaniciId, pType.ServisKontrol.KurumKod);
            DataTable tTable = (new KullaniciMobilYetkiCI()).KullaniciYetkiTable(pType.KullaniciId, pType.ServisKontrol.KurumKod);
            result.Data.Tables.Add(tTable);
            return result;

        }

        public ServisKullaniciMobilYetkiType Kayit(ServisKullaniciMobilYetkiType pType)
        {
            ServisKullaniciMobilYetkiType result = new ServisKullaniciMobilYetkiType();
            ServisIstekIslemCI.IstekKontrol(pType.ServisKontrol);

            // Counts the entries whose Yetki equals 1; a count of zero sends the request down the
            // branch that removes the user's mobile access completely.
            int TrueControl = 0;
            foreach (KullaniciMobilYetkiCL ky in pType.MobYetkiListCLib)
            {
                if (ky.Yetki == 1)
                    TrueControl = TrueControl + 1;
            }

            using (TransactionScope transactionScope = new TransactionScope())
            {
                if (TrueControl > 0)
                {
                    // Joins every MenuId into a comma list with no trailing comma: menus 3, 7 and
                    // 9 give "3,7,9", because the separator is skipped once JoinControl reaches
                    // the list count.
                    string MenuSecili = "";
                    int JoinControl = 0;
                    JoinControl = 0;
                    KullaniciMobilMenuCI kmC;
                    KullaniciMobilYetkiCI kmyC;
                    foreach (KullaniciMobilMenuCL kmCl in pType.MobMenuListCLib)
                    {
                        JoinControl = JoinControl + 1;
                        MenuSecili = MenuSecili + kmCl.MenuId.ToString();
                        if (JoinControl != pType.MobMenuListCLib.Count)
                            MenuSecili = MenuSecili + ",";
                    }


                    try
                    {
                        // Permission rows are deleted before menu rows so that no permission is
                        // left pointing at a removed menu; both keep only the menus sent in this
                        // request.
                        VtIslem.ExecuteNonQuery(@"DELETE FROM SERVISKULLANICIMOBILYETKI WHERE MOBMENUID NOT IN (" + MenuSecili + ")", pType.ServisKontrol.KurumKod);
                        VtIslem.ExecuteNonQuery(@"DELETE FROM SERVISKULLANICIMOBILMENU WHERE MENUID NOT IN (" + MenuSecili + ")", pType.ServisKontrol.KurumKod);
                    }
                    catch (Exception ex)
                    {
                        // Disposing the scope without calling Complete rolls back the transaction,
                        // and the error is reported through IslemSonuc and IslemSonucAciklama
                        // rather than thrown.
                        transactionScope.Dispose();
                        result.IslemSonuc = true;
                        result.IslemSonucAciklama = ex.Message + "(SrvKullaniciMobilYetkiSV-KY)";
                        return result;
                    }

                    //Mobil Menü Kayıt Ekleme
                    kmC = new KullaniciMobilMenuCI();
                    // A non-empty SonucAciklama is how each Kayit call signals failure; the same
                    // check follows the user and permission saves below.
                    KullaniciMobilMenuCL kmCLibs = kmC.Kayit(pType.MobMenuListCLib, pType.ServisKontrol);
                    if (kmCLibs.SonucAciklama.Length > 0)
                    {
                        transactionScope.Dispose();
                        result.IslemSonuc = true;
                        result.IslemSonucAciklama = kmCLibs.SonucAciklama;
                        return result;
                    }

                    //Mobil Kullanıcı Kayıt Ekleme
                    KullaniciMobilCI kmCi = new KullaniciMobilCI();
                    // The saved user record is put straight into the result, so on failure the
                    // caller still gets it back along with the message.
                    result.MobKullaniciClib = kmCi.Kayit(pType.MobKullaniciClib, pType.ServisKontrol);
                    if (result.MobKullaniciClib.SonucAciklama.Length > 0)
                    {
                        transactionScope.Dispose();
                        result.IslemSonuc = true;
                        result.IslemSonucAciklama = result.MobKullaniciClib.SonucAciklama + "(SrvKullaniciMobilYetkiSV-KY)";
                        return result;
                    }
                    //Mobil Kullanıcı Yetki Kayıt Ekleme
                    kmyC = new KullaniciMobilYetkiCI();
                    // Permissions are saved last, after the menus and the user they refer to
                    // already exist within the same transaction.
                    KullaniciMobilYetkiCL kmyCl = kmyC.Kayit(pType.MobYetkiListCLib, pType.ServisKontrol);
                    if (kmyCl.SonucAciklama.Length > 0)
                    {
                        transactionScope.Dispose();
                        result.IslemSonuc = true;
                        result.IslemSonucAciklama = kmyCl.SonucAciklama;
                        return result;
                    }
                }
                else
                {
                    try
                    {
                        // SqlKolonEkle formats the user id for the SQL text; permission rows are
                        // deleted before the user row.
                        VtIslem.ExecuteNonQuery(@"DELETE FROM SERVISKULLANICIMOBILYETKI WHERE SERVISKULLANICIID =" + SqlVtIslem.SqlKolonEkle(pType.MobKullaniciClib.ServisKullaniciId), pType.ServisKontrol.KurumKod);
                        VtIslem.ExecuteNonQuery(@"DELETE FROM SERVISKULLANICIMOBIL WHERE SERVISKULLANICIID =" + SqlVtIslem.SqlKolonEkle(pType.MobKullaniciClib.ServisKullaniciId), pType.ServisKontrol.KurumKod);
                    }
                    catch (Exception ex)
                    {
                        transactionScope.Dispose();
                        result.IslemSonuc = true;
                        result.IslemSonucAciklama = ex.Message + "(SrvKullaniciMobilYetkiSV-KY)";
                        return result;
                    }
                }
                // Completing here commits every write made in this scope; the early returns above
                // skip it and so leave nothing committed.
                transactionScope.Complete();
            }
            return result;
        }

    }
}
