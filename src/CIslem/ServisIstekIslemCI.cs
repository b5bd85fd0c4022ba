/*
 * Checks a service request against replay and tampering before it is handled. IstekKontrol first
 * stores the request's HashCode in SERVISISTEK under an exclusive table lock and learns whether
 * that hash was already there. For a new hash it sets the server's licence code, recomputes the
 * hash and requires it to match the one that arrived. Outside the DEMO institution code it also
 * requires the request's MacId to match the one stored for the user. Every failed check ends in an
 * exception.
 */
using System;

using ValleLio.Lib.CIstek;
using ValleLio.Lib.CLib;
using ValleLio.WS.CIslem;
using ValleLio.WS.Vt;

using Lina.Common;
using Oracle.DataAccess.Client;

namespace ValleLio.WS.CIslem
{
    public class ServisIstekIslemCI
    {
        public static void IstekKontrol(ServisIstek servis)
        {
            // The exclusive lock serializes the count and insert, so two concurrent requests with
            // the same hash cannot both see zero; WAIT 3 bounds the wait for the lock. HVAR
            // returns the count seen before the insert, and the new ID is MAX(ID)+1, giving 1 on
            // an empty table.
            string strsql =
                @"BEGIN
                            LOCK TABLE SERVISISTEK IN EXCLUSIVE MODE WAIT 3;
                            SELECT COUNT(*) INTO :HVAR FROM SERVISISTEK WHERE HASHCODE = :MYHASHCODE;
                            IF(:HVAR = 0) THEN
                             INSERT INTO SERVISISTEK (ID,HASHCODE)
                             VALUES 
                             (
                             (SELECT NVL(MAX(ID),0) +1 FROM SERVISISTEK),
                             :MYHASHCODE
                             );
                            END IF;
                            COMMIT;
                            END;";

            VtBaglan vt = new VtBaglan();
            vt.Open(servis.KurumKod);
            vt.CmdIslem.CommandType = System.Data.CommandType.Text;
            vt.CmdIslem.CommandText = strsql;
            // BindByName matches the named placeholders to parameters by name; MYHASHCODE is used
            // twice in the block.
            vt.CmdIslem.BindByName = true;

            OracleParameter prmMyHashCode = new OracleParameter("MYHASHCODE", OracleDbType.Varchar2, 256, servis.HashCode, System.Data.ParameterDirection.Input);
            vt.CmdIslem.Parameters.Add(prmMyHashCode);

            // InputOutput lets the value selected INTO :HVAR inside the block come back in
            // prmHvar.Value after execution.
            OracleParameter prmHvar = new OracleParameter("HVAR", OracleDbType.Int32, 3, 0, System.Data.ParameterDirection.InputOutput);
            vt.CmdIslem.Parameters.Add(prmHvar);

            try
            {
                vt.CmdIslem.ExecuteNonQuery();
            }
            finally
            {
                // The connection is closed even when the block throws, for example when the lock
                // is not obtained within the wait.
                vt.Close();
            }

            // Zero means the hash was new and has now been stored; it stays stored even if the
            // comparison below fails.
            if (ObjeDonustur.LinaInt(prmHvar.Value) == 0)
            {
                string tmpHashCode = servis.HashCode;

                servis.KurumLisans = CommonCI.LisansKodu;
                servis.GetDestekHashCode();

                if (tmpHashCode != servis.HashCode)
                {
                    throw new Exception("HashCode hatası!");
                }
            }
            else
            {
                throw new Exception("Bu istek daha önce işlem görmüş!");
            }

            if (servis.KurumKod != "DEMO")
            {
                KullaniciCL cl = KullaniciIslemleriCI.OkuId(servis.KullaniciId, servis.KurumKod);
                // An empty stored MACID skips the comparison; otherwise the request's MacId must
                // equal it.
                if ((cl.MACID != servis.MacId) && (cl.MACID != ""))
                {
                    throw new Exception(
                    "Hay aksi!\r\nBu kullanıcı başka bir bilgisayarda oturum açtı\r\nİşleminizi gerçekleştiremiyorum.\r\n\r\nPrograma yeni giriş yapıp işleminizi devam ettirebilirsiniz...!");
                }
            }
        }

    }
}
