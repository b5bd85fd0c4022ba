/*
 * Opens an Oracle connection on each call, choosing the default or an institution-specific
 * connection string from OracleConnections. It exposes the connection and a text command bound to
 * it as public fields.
 */
using Oracle.DataAccess.Client;
using System;
using System.Data;

namespace ValleLio.WS.Vt
{
    public class VtBaglan
    {
        public OracleConnection Conn = new OracleConnection(); // Ana Veritabanı OracleConnection
        public OracleCommand CmdIslem = new OracleCommand();
        public string ConnetionString = "";
        /// <summary>
        /// Each call replaces Conn and CmdIslem with new objects. kurumKod must not be null,
        /// because its Length is read.
        /// </summary>
        public void Open(string kurumKod = "")
        {
       

            if (kurumKod.Length == 0)
            {
                ConnetionString = OracleConnections.VtBaglantiString();
            }
            else
            {
                ConnetionString = OracleConnections.VtBaglantiString(kurumKod);
            }

            Conn = new OracleConnection(ConnetionString);
            CmdIslem = new OracleCommand();
            {
                if (!Conn.State.Equals(ConnectionState.Open))
                {
                    Conn.Open();
                }

                Conn.CreateCommand();
                CmdIslem.Connection = Conn;
                CmdIslem.CommandType = CommandType.Text;
            }
        }

        /// <summary>
        /// Does nothing unless the connection is open; otherwise it disposes the command and the
        /// connection.
        /// </summary>
        public void Close()
        {
            if (Conn.State.Equals(ConnectionState.Open))
            {
                CmdIslem.Dispose();
                Conn.Dispose();
                Conn.Close();
            }
        }
    }
}
