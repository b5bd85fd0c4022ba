/*
 * Saves a batch of mobile menu items, each with an UPDATE-or-INSERT keyed on the MENUID the client
 * sends. The key is not generated here: an inserted row keeps the client's MENUID. The loop stops
 * at the first exception. Items written before it are not undone in this method, and the caller
 * gets back only the message.
 */
using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.Vt;
using Oracle.DataAccess.Client;
using System;
using System.Collections.Generic;

namespace ValleLio.WS.CIslem
{
    /// <summary>
    /// Mobile menu items (SERVISKULLANICIMOBILMENU), keyed by the MENUID the client sends.
    /// </summary>
    public class KullaniciMobilMenuCI
    {
        /// <summary>
        /// Updates each menu by MENUID or adds it; SonucAciklama carries the first error, empty on success.
        /// </summary>
        public KullaniciMobilMenuCL Kayit(List<KullaniciMobilMenuCL> list, ServisIstek istek)
        {
            // sonuc only carries the result text; the saved items are not returned.
            KullaniciMobilMenuCL sonuc = new KullaniciMobilMenuCL();
            try
            {
                // An empty list runs no statements and returns an empty message. A null list
                // throws inside the try, and that error is reported through SonucAciklama.
                foreach (KullaniciMobilMenuCL menu in list)
                {
                    // The local function captures the current menu, so each call builds this
                    // item's parameters afresh for the UPDATE or the INSERT.
                    List<OracleParameter> Param() => new List<OracleParameter>
                    {
                        new OracleParameter("PARENTID", menu.ParentId),
                        new OracleParameter("MODULID", menu.ModulId),
                        new OracleParameter("MODULTIPI", menu.ModulTipi),
                        new OracleParameter("MENUSIRA", menu.MenuSira),
                        new OracleParameter("MENUADI", menu.MenuAdi),
                        new OracleParameter("MENUPAGEADI", menu.MenuPageAdi),
                        new OracleParameter("MENUTIPI", menu.MenuTipi),
                        new OracleParameter("KULLANICIID", istek.KullaniciId),
                        new OracleParameter("LINKID", istek.LinkNo),
                        new OracleParameter("MENUID", menu.MenuId)
                    };
                    // Every data column is overwritten and the last-save stamp is set. A count of
                    // 0 means no row has this MENUID, so the INSERT below runs.
                    if (VtIslem.ExecuteNonQuery(@"UPDATE SERVISKULLANICIMOBILMENU SET PARENTID = :PARENTID, MODULID = :MODULID, MODULTIPI = :MODULTIPI,
                                            MENUSIRA = :MENUSIRA, MENUADI = :MENUADI, MENUPAGEADI = :MENUPAGEADI, MENUTIPI = :MENUTIPI,
                                            SONKAYITKULLANICIID = :KULLANICIID, SONKAYITTARIHI = SYSDATE, LINKID = :LINKID
                                            WHERE MENUID = :MENUID", Param(), istek.KurumKod) == 0)
                    {
                        // The insert sets the first-save user and time; the last-save columns are
                        // left to later updates.
                        VtIslem.ExecuteNonQuery(@"INSERT INTO SERVISKULLANICIMOBILMENU (PARENTID, MODULID, MODULTIPI, MENUSIRA, MENUADI, MENUPAGEADI, MENUTIPI,
                                            ILKKAYITKULLANICIID, ILKKAYITTARIHI, LINKID, MENUID)
                                            VALUES (:PARENTID, :MODULID, :MODULTIPI, :MENUSIRA, :MENUADI, :MENUPAGEADI, :MENUTIPI,
                                            :KULLANICIID, SYSDATE, :LINKID, :MENUID)", Param(), istek.KurumKod);
                    }
                }
            }
            catch (Exception ex)
            {
                // Items after the failing one are never attempted.
                sonuc.SonucAciklama = ex.Message;
            }
            return sonuc;
        }
    }
}
