/*
 * Holds small value types used by the database helpers, and a logger that appends one row to
 * SERVISVERIISLEM per call.
 */
using System.Data;


namespace ValleLio.WS.Vt
{
    public class LinaIdReturn
    {
        public long PkValue { get; set; }
        public object UiValue { get; set; }
    }
    /// <summary>
    /// Pairs a column name with a value; the value is an object, so a number or a string can be
    /// passed, as the LinaId example does.
    /// </summary>
    public class LinaColumn
    {
        private string _colAd;
        public string ColAd { get => _colAd; set => _colAd = value; }

        private object _colValue;
        public object ColValue { get => _colValue; set => _colValue = value; }
    }
    #region Log Tanýmlarý
    public class VtLogIslem : OracleConnections
    {
        public void LogYaz(Log log)
        {
            var command = Conn.CreateCommand();
            Conn.Open();

            // The exclusive lock keeps another session from inserting between the MAX(ID) read and
            // this insert, so the computed key cannot collide; an empty table yields ID 1, and a
            // highest ID of 41 yields 42.
            string sql = @"BEGIN LOCK TABLE SERVISVERIISLEM IN EXCLUSIVE MODE;
                                         INSERT INTO SERVISVERIISLEM(ID,LINKID,GalvarexNESNEID,ISLEM,TABLO,TABLOKAYITID,VERIONCEKI,VERISONRAKI)
                                         VALUES ((SELECT COALESCE(MAX(ID),0) + 1 FROM SERVISVERIISLEM),:LINKID,:NESNEID,:ISLEM,:TABLO,:TABLOKAYITID,:VERIONCEKI,:VERISONRAKI); END;";

            command.CommandType = CommandType.Text;
            command.CommandText = sql;
            // Parameters bind by name, so their order below need not match the SQL.
            command.BindByName = true;
            // Null fields are sent as DBNull so the column gets NULL, while Islem is always sent
            // as its integer value.
            command.Parameters.Add("LINKID", (object)log.LinkId ?? System.DBNull.Value);
            command.Parameters.Add("NESNEID", (object)log.GalvarexNesneId ?? System.DBNull.Value);
            command.Parameters.Add("ISLEM", (int)log.Islem);
            command.Parameters.Add("TABLO", (object)log.Tablo ?? System.DBNull.Value);
            command.Parameters.Add("TABLOKAYITID", (object)log.TabloKayitId ?? System.DBNull.Value);
            command.Parameters.Add("VERIONCEKI", (object)log.VeriOncekiKayit ?? System.DBNull.Value);
            command.Parameters.Add("VERISONRAKI", (object)log.VeriSonrakiKayit ?? System.DBNull.Value);
            try
            {
                command.ExecuteNonQuery();

            }
            catch (System.Exception ex)
            {
                // A failure surfaces as a new exception whose message is a fixed prefix plus the
                // database message.
                throw new System.Exception("Log Oluşturmada Hata!" + System.Environment.NewLine + ex.Message);

            }
            finally
            {
                // The connection is closed whether or not the insert succeeded.
                Conn.Close();
            }
        }
    }

    #endregion
}
