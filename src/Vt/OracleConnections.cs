/*
 * Builds Oracle connection strings from the settings read by CIslem.LinaConfig, and wraps one
 * connection plus a text command bound to it. The parameterless VtBaglantiString uses the
 * configured user and sets Enlist=false. The kurumKod overload uses the institution code as the
 * user id, with the configured password. The constructor only prepares the connection and the
 * command. Open and Close check the connection state first, so a repeated call does nothing.
 */
using Oracle.DataAccess.Client;
using System;
using System.Data;


namespace ValleLio.WS.Vt
{
    [Serializable]
    public class OracleConnections
    {
        private OracleConnection _conn;
        private OracleCommand _cmdIslem;

       

        /// <summary>
        /// The configuration is read again on every call. Enlist=false keeps the connection out of
        /// any ambient System.Transactions transaction.
        /// </summary>
        public static string VtBaglantiString()
        {
            CIslem.LinaConfig galvarexConfig = new CIslem.LinaConfig();
            galvarexConfig.LinaConfigOku();

            return "Data Source=(DESCRIPTION=" +
                            "(ADDRESS=(PROTOCOL=TCP) (HOST=" + galvarexConfig.Host + ") (PORT=" + galvarexConfig.Port + "))(CONNECT_DATA=(SERVICE_NAME=" + galvarexConfig.ServiceName + ")));" +
                            "Enlist=false;" +
                            "User Id=" + galvarexConfig.User + ";" +
                            "Password=" + galvarexConfig.Password + ";";
        }

        /// <summary>
        /// Uses the same host, port and service as the default string but logs in as kurumKod; the
        /// builder assembles the key/value pairs.
        /// </summary>
        public static string VtBaglantiString(string kurumKod)
        {
            CIslem.LinaConfig galvarexConfig = new CIslem.LinaConfig();
            galvarexConfig.LinaConfigOku();

            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();
            builder.DataSource = "(DESCRIPTION=" +
                            "(ADDRESS=(PROTOCOL=TCP) (HOST=" + galvarexConfig.Host + ") (PORT=" + galvarexConfig.Port + "))(CONNECT_DATA=(SERVICE_NAME=" + galvarexConfig.ServiceName + ")))";
            builder.UserID = kurumKod;
            builder.Password = galvarexConfig.Password;
            return builder.ConnectionString;
        }

        /// <summary>
        /// The connection is configured but not opened; callers must call Open before running
        /// CmdIslem.
        /// </summary>
        public OracleConnections()
        {
            Conn = new OracleConnection();
            Conn.ConnectionString = VtBaglantiString();
            CmdIslem = new OracleCommand();
            CmdIslem.Connection = Conn;
            CmdIslem.CommandType = CommandType.Text;
        }

        public OracleConnection Conn
        {
            get { return _conn; }
            set
            {
                if (_conn != value)
                {
                    _conn = value;
                }
            }
        }

        public OracleCommand CmdIslem
        {
            get { return _cmdIslem; }
            set
            {
                if (_cmdIslem != value)
                {
                    _cmdIslem = value;
                }
            }
        }

        public void Close()
        {
            if (Conn.State == ConnectionState.Open)
            {
                Conn.Close();
            }
        }

        /// <summary>
        /// Opens only from the Closed state; any other state, such as Open, is left unchanged.
        /// </summary>
        public void Open()
        {
            if (Conn.State == ConnectionState.Closed)
            {
                Conn.Open();
            }
        }
    }
}
