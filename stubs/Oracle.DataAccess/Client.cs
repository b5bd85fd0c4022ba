// Stands in for Oracle's ODP.NET client (Oracle.DataAccess.Client): only the members src calls. Every
// statement goes to MariaDB through MySqlConnector after the rewrites in SqlCevirici.cs (shared/SQL.md).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType { Blob, Clob, Date, Decimal, Int32, Int64, Long, NVarchar2, Varchar2 }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource { get => Oku("Data Source"); set => this["Data Source"] = value; }
        public string UserID { get => Oku("User Id"); set => this["User Id"] = value; }
        public string Password { get => Oku("Password"); set => this["Password"] = value; }
        internal string Oku(string key) => TryGetValue(key, out var v) ? Convert.ToString(v) : "";
    }

    /// <summary>An Oracle user is a MariaDB user with a database of the same name; HOST and PORT of the
    /// Data Source descriptor name the server.</summary>
    public sealed class OracleConnection : IDisposable
    {
        internal MySqlConnection Baglanti;
        public OracleConnection() { }
        public OracleConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
        public ConnectionState State => Baglanti?.State ?? ConnectionState.Closed;

        public void Open()
        {
            if (Baglanti == null) Baglanti = new MySqlConnection(MariaDbBaglanti(ConnectionString));
            Baglanti.Open();
        }

        public void Close() => Baglanti?.Close();
        public void Dispose() { Baglanti?.Dispose(); Baglanti = null; }
        public OracleCommand CreateCommand() => new OracleCommand { Connection = this };

        static string MariaDbBaglanti(string oracle)
        {
            var b = new OracleConnectionStringBuilder { ConnectionString = oracle };
            string Tanim(string ad) => Regex.Match(b.DataSource, @"\b" + ad + @"\s*=\s*([^)\s]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            return new MySqlConnectionStringBuilder
            {
                Server = Tanim("HOST"),
                Port = uint.Parse(Tanim("PORT")),
                UserID = b.UserID,
                Password = b.Password,
                Database = b.UserID,
                AllowUserVariables = true,
                NoBackslashEscapes = true,
                CharacterSet = "utf8mb4",
                // ODP.NET enlists in the ambient TransactionScope unless the connection string says Enlist=false.
                AutoEnlist = !b.Oku("Enlist").Equals("false", StringComparison.OrdinalIgnoreCase),
                GuidFormat = MySqlGuidFormat.None,
                UseXaTransactions = false,
            }.ConnectionString;
        }
    }

    public sealed class OracleParameter
    {
        string _ad;
        public OracleParameter(string name, object value) { ParameterName = name; Value = value; }
        public OracleParameter(string name, OracleDbType type) { ParameterName = name; OracleDbType = type; }
        public OracleParameter(string name, OracleDbType type, object value, ParameterDirection direction)
            : this(name, type) { Value = value; Direction = direction; }
        public OracleParameter(string name, OracleDbType type, int size, object value, ParameterDirection direction)
            : this(name, type, value, direction) { Size = size; }

        /// <summary>A leading colon is dropped (":TARIH" binds :TARIH).</summary>
        public string ParameterName { get => _ad; set => _ad = value?.TrimStart(':'); }
        /// <summary>
        /// OracleDbType and Size are never read in this stub, so a value is bound by its .NET type
        /// alone. ODP.NET uses both to choose the bind type and to size output values.
        /// </summary>
        public OracleDbType OracleDbType { get; set; }
        public int Size { get; set; }
        public object Value { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    }

    public sealed class OracleParameterCollection : List<OracleParameter>
    {
        public new OracleParameter Add(OracleParameter p) { base.Add(p); return p; }
        public OracleParameter Add(string name, object value) => Add(new OracleParameter(name, value));
        public OracleParameter Add(string name, OracleDbType type) => Add(new OracleParameter(name, type));
        public OracleParameter Add(string name, OracleDbType type, ParameterDirection direction) =>
            Add(new OracleParameter(name, type) { Direction = direction });
        public OracleParameter this[string name] =>
            Find(p => string.Equals(p.ParameterName, name.TrimStart(':'), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Binds always by name. Output and InputOutput parameters live in session variables @p_X on the
    /// same connection: SET before, SELECT after; RETURNING ... INTO parameters are read from the result row.</summary>
    public sealed class OracleCommand : IDisposable
    {
        List<OracleParameter> _cikis, _donen;
        public OracleConnection Connection { get; set; }
        /// <summary>
        /// This is never read in this stub, so CommandText always runs as SQL text. ODP.NET calls
        /// the named procedure when this is StoredProcedure.
        /// </summary>
        public CommandType CommandType { get; set; } = CommandType.Text;
        public string CommandText { get; set; }
        /// <summary>
        /// This is never read in this stub, which binds every parameter by name. ODP.NET binds by
        /// position unless this is true.
        /// </summary>
        public bool BindByName { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();
        /// <summary>
        /// Dispose does nothing in this stub, whereas ODP.NET's OracleCommand releases its
        /// resources.
        /// </summary>
        public void Dispose() { }

        public int ExecuteNonQuery() => Calistir(c =>
        {
            if (_donen.Count == 0) return c.ExecuteNonQuery();
            using (var r = c.ExecuteReader())
            {
                if (r.Read()) for (int i = 0; i < _donen.Count; i++) _donen[i].Value = r.GetValue(i);
                // Returns 1 whether or not a row was read, unlike ODP.NET, which returns the
                // number of rows the statement affected.
                return 1;
            }
        });

        public object ExecuteScalar() => Calistir(c => c.ExecuteScalar());

        public OracleDataReader ExecuteReader() => new OracleDataReader(Hazirla().ExecuteReader());

        T Calistir<T>(Func<MySqlCommand, T> f)
        {
            using (var c = Hazirla())
            {
                T sonuc;
                try { sonuc = f(c); }
                catch (MySqlException) when (c.CommandText.Contains("DO RELEASE_LOCK("))
                {
                    // Oracle ends a block's table locks with the session's transaction, so a failed block frees them too.
                    using (var birak = Komut("DO RELEASE_ALL_LOCKS()")) birak.ExecuteNonQuery();
                    throw;
                }
                if (_cikis.Count > 0)
                    using (var oku = Komut("SELECT " + string.Join(",", _cikis.Select(p => "@p_" + p.ParameterName))))
                    using (var r = oku.ExecuteReader())
                        if (r.Read()) for (int i = 0; i < _cikis.Count; i++) _cikis[i].Value = r.GetValue(i);
                return sonuc;
            }
        }

        MySqlCommand Hazirla()
        {
            string sql = SqlCevirici.Cevir(CommandText, Parameters, out _donen);
            _cikis = Parameters.Where(p => p.Direction != ParameterDirection.Input && !_donen.Contains(p)).ToList();
            if (_cikis.Count > 0)
                using (var set = Komut("SET " + string.Join(",", _cikis.Select((p, i) => "@p_" + p.ParameterName + "=@v" + i))))
                {
                    for (int i = 0; i < _cikis.Count; i++)
                        set.Parameters.AddWithValue("@v" + i, _cikis[i].Direction == ParameterDirection.Output ? DBNull.Value : _cikis[i].Value ?? DBNull.Value);
                    set.ExecuteNonQuery();
                }
            var c = Komut(sql);
            foreach (var p in Parameters.Where(p => p.Direction == ParameterDirection.Input))
                c.Parameters.AddWithValue("@" + p.ParameterName, p.Value ?? DBNull.Value);
            return c;
        }

        MySqlCommand Komut(string sql) => new MySqlCommand(sql, Connection.Baglanti);
    }

    /// <summary>Reports no key columns, so DataTable.Load builds no primary key and merges no rows.</summary>
    public sealed class OracleDataReader : DbDataReader
    {
        readonly MySqlDataReader r;
        internal OracleDataReader(MySqlDataReader reader) { r = reader; }

        public override DataTable GetSchemaTable()
        {
            var t = r.GetSchemaTable();
            if (t != null)
                foreach (DataRow row in t.Rows)
                {
                    row["IsKey"] = false;
                    row["IsUnique"] = false;
                    row["AllowDBNull"] = true;
                }
            return t;
        }

        public override void Close() => r.Close();
        protected override void Dispose(bool disposing) { if (disposing) r.Dispose(); base.Dispose(disposing); }
        public override object this[int i] => r[i];
        public override object this[string name] => r[name];
        public override int Depth => r.Depth;
        public override int FieldCount => r.FieldCount;
        public override bool HasRows => r.HasRows;
        public override bool IsClosed => r.IsClosed;
        public override int RecordsAffected => r.RecordsAffected;
        public override bool GetBoolean(int i) => r.GetBoolean(i);
        public override byte GetByte(int i) => r.GetByte(i);
        public override long GetBytes(int i, long o, byte[] b, int bo, int n) => r.GetBytes(i, o, b, bo, n);
        public override char GetChar(int i) => r.GetChar(i);
        public override long GetChars(int i, long o, char[] b, int bo, int n) => r.GetChars(i, o, b, bo, n);
        public override string GetDataTypeName(int i) => r.GetDataTypeName(i);
        public override DateTime GetDateTime(int i) => r.GetDateTime(i);
        public override decimal GetDecimal(int i) => r.GetDecimal(i);
        public override double GetDouble(int i) => r.GetDouble(i);
        public override System.Collections.IEnumerator GetEnumerator() => new DbEnumerator(this);
        public override Type GetFieldType(int i) => r.GetFieldType(i);
        public override float GetFloat(int i) => r.GetFloat(i);
        public override Guid GetGuid(int i) => r.GetGuid(i);
        public override short GetInt16(int i) => r.GetInt16(i);
        public override int GetInt32(int i) => r.GetInt32(i);
        public override long GetInt64(int i) => r.GetInt64(i);
        public override string GetName(int i) => r.GetName(i);
        public override int GetOrdinal(string name) => r.GetOrdinal(name);
        public override string GetString(int i) => r.GetString(i);
        public override object GetValue(int i) => r.GetValue(i);
        public override int GetValues(object[] values) => r.GetValues(values);
        public override bool IsDBNull(int i) => r.IsDBNull(i);
        public override bool NextResult() => r.NextResult();
        public override bool Read() => r.Read();
    }
}
