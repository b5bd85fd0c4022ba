/*
 * Wraps Oracle access for the service. Each public Execute method opens its own VtBaglan with the
 * given kurumKod, sets CmdIslem's text and parameters, runs it and closes the connection. On
 * failure it first writes the statement, with parameter values when there are any, to
 * SERVISSQLHATALOG over a fresh connection, then rethrows. Built on these are a next-working-day
 * calculation from SBTTATIL and fixed holidays, a keyed insert run as one PL/SQL block (VtLinaId),
 * and code that brings a table, a trigger, a view, a function or a procedure into line with a
 * VtObje description. The schema calls collect DDL errors into a returned text instead of
 * throwing. No state is kept in fields; everything lives in locals of each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Oracle.DataAccess.Client;
using Lina;
using Lina.Common;
using ValleLio.Lib.Vt;
using ValleLio.Lib.CLib;
using ValleLio.Lib;

namespace ValleLio.WS.Vt
{
    /// <summary>
    /// Has no fields. The static Execute methods, VtLinaId and the working-day helpers need no
    /// instance; VtObjeOlustur and its existence checks do.
    /// </summary>
    public class VtIslem
    {
        /// <summary>
        /// Stores a SQL text in SERVISSQL under a new ID of MAX(ID)+1, which is 1 on an empty table
        /// because NVL turns the missing maximum into 0. The ID is read back through the RETURNING
        /// clause into the output parameter. The result is 0 when the insert or the read-back
        /// fails, because the exception is caught and id keeps its start value. Pairs with
        /// SqlCumleUpdate, which stamps the same row.
        /// </summary>
        private long SqlCumle(String sql)
        {
            long id = 0;
            String sqlInsert = @"INSERT INTO SERVISSQL (ID, SQL) 
                                            VALUES (
                                            (SELECT NVL(MAX(ID),0 )+ 1 FROM SERVISSQL),
                                            :sql_param) RETURNING ID INTO :id_param";

            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open("");

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sqlInsert;
            vtBaglan.CmdIslem.Parameters.Clear();
            // Bound as a CLOB, so the stored text is not held to a VARCHAR2 size.
            vtBaglan.CmdIslem.Parameters.Add("sql_param", OracleDbType.Clob).Value = sql;
            // Receives the ID from RETURNING ... INTO; its Value is read only after
            // ExecuteNonQuery has succeeded.
            vtBaglan.CmdIslem.Parameters.Add("id_param", OracleDbType.Decimal, ParameterDirection.Output);
            try
            {
                vtBaglan.CmdIslem.ExecuteNonQuery();
                id = vtBaglan.CmdIslem.Parameters["id_param"].Value.LinaLong();
            }
            catch (Exception ex)
            {

            }
            vtBaglan.Close();
            return id;
        }

        /// <summary>
        /// Sets BITISTARIH to the database's SYSDATE on the SERVISSQL row with this ID, the row
        /// SqlCumle created. The ID is put into the text through SqlKolonEkle instead of a bind.
        /// Errors are swallowed, so a missing row or a failed update gives the caller no sign.
        /// </summary>
        private void SqlCumleUpdate(long id)
        {
            String sql = @"UPDATE SERVISSQL SET BITISTARIH=SYSDATE WHERE ID=" + id.SqlKolonEkle();
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open("");

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;

            try
            {
                vtBaglan.CmdIslem.ExecuteNonQuery();
            }
            catch (Exception ex)
            {

            }
            vtBaglan.Close();
        }
        #region ExecuteNonQuery

        /// <summary>
        /// Reports failure as a value instead of an exception. It returns null on success;
        /// otherwise it logs the statement and returns the exception message followed by a newline.
        /// Callers can only detect success by testing for null.
        /// </summary>
        public static String ExecuteNonQueryWithException(string sql, string kurumKod)
        {


            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;
            try
            {
                vtBaglan.CmdIslem.ExecuteNonQuery();


            }
            catch (Exception ex)
            {
                // Closed first; SqlHataLogla logs over a separate connection that it opens itself.
                vtBaglan.Close();
                SqlHataLogla(sql, ex.Message);
                return String.Format("{0}{1}", ex.Message, Environment.NewLine);


            }
            vtBaglan.Close();
            return null;

        }
        /// <summary>
        /// Runs text with no binds on the connection chosen by kurumKod, which defaults to empty,
        /// and returns the count from ExecuteNonQuery. On failure the statement is logged and the
        /// exception rethrown, so callers still see the error after it has been recorded.
        /// </summary>
        public static int ExecuteNonQuery(String sql, String kurumKod = "")
        {


            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;
            int res = -1;
            try
            {
                res = vtBaglan.CmdIslem.ExecuteNonQuery();


            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                SqlHataLogla(sql, ex.Message);
                throw ex;


            }
            vtBaglan.Close();
            return res;

        }


        /// <summary>
        /// Same flow, with the caller's OracleParameter objects added as they are to CmdIslem.
        /// Unlike the reader and scalar overloads, BindByName is not set here, so binding follows
        /// whatever mode VtBaglan's command starts with. On failure the logged text includes every
        /// parameter's name and value through GetSqlWithParameters.
        /// </summary>
        public static int ExecuteNonQuery(String sql, List<OracleParameter> parameters, String kurumKod = "")
        {
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;

            foreach (OracleParameter ss in parameters)
            {
                vtBaglan.CmdIslem.Parameters.Add(ss);
            }
            int a = -1;

            try
            {
                a = vtBaglan.CmdIslem.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                SqlHataLogla(GetSqlWithParameters(sql, parameters), ex.Message);
                throw ex;
            }

            vtBaglan.Close();
            return a;

        }
        #endregion

        #region ExecuteReader
        /// <summary>
        /// Loads every row of the query into a new DataTable and closes the connection. It then
        /// loosens the column settings through TableKontrol, so callers can edit rows and leave
        /// cells empty.
        /// </summary>
        public static DataTable ExecuteReader(String sql, String kurumKod = "")
        {
            DataTable dt = new DataTable();
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;

            try
            {
                // dt.Load consumes the whole reader before Close runs, because the table must be
                // filled while the connection is still open.
                OracleDataReader rd = vtBaglan.CmdIslem.ExecuteReader();
                dt.Load(rd);
            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                SqlHataLogla(sql, ex.Message);
                throw ex;
            }

            vtBaglan.Close();
            TableKontrol(ref dt);
            return dt;
        }

        /// <summary>
        /// Makes every loaded column writable and nullable. DataTable.Load carries read-only and
        /// not-null flags over from the query's schema, and those would make later edits, or added
        /// rows with blanks, throw. DateTime columns get Unspecified mode, so their values are kept
        /// and serialized without a local or UTC kind.
        /// </summary>
        private static void TableKontrol(ref DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ReadOnly)
                {
                    dc.ReadOnly = false;
                }
                if (!dc.AllowDBNull)
                {
                    dc.AllowDBNull = true;
                }
                if (dc.DataType == typeof(DateTime))
                {
                    dc.DateTimeMode = DataSetDateTime.Unspecified;
                }
            }
        }
        /// <summary>
        /// Parameterised ExecuteReader. BindByName matches each OracleParameter to the placeholder
        /// of the same name, so the list order need not follow the SQL, and one parameter can serve
        /// a name that appears more than once.
        /// </summary>
        public static DataTable ExecuteReader(String sql, List<OracleParameter> parameters, String kurumKod = "")
        {


            DataTable dt = new DataTable();
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;
            vtBaglan.CmdIslem.BindByName = true;

            foreach (OracleParameter ss in parameters)
            {
                vtBaglan.CmdIslem.Parameters.Add(ss);
            }
            try
            {
                OracleDataReader rd = vtBaglan.CmdIslem.ExecuteReader();
                dt.Load(rd);
            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                SqlHataLogla(GetSqlWithParameters(sql, parameters), ex.Message);
                throw ex;
            }
            vtBaglan.Close();
            TableKontrol(ref dt);
            return dt;

        }
        #endregion

        #region ExecuteScalar
        /// <summary>
        /// Returns whatever ExecuteScalar gives for the first column of the first row. Callers
        /// convert it with helpers such as LinaLong, LinaInt or LinaDate. Errors are logged and
        /// rethrown.
        /// </summary>
        public static object ExecuteScalar(String sql, String kurumKod = "")
        {
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;
            object rd = null;
            try
            {
                rd = vtBaglan.CmdIslem.ExecuteScalar();
            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                SqlHataLogla(sql, ex.Message);
                throw ex;
            }

            vtBaglan.Close();
            return rd;
        }
        /// <summary>
        /// Parameterised ExecuteScalar. It binds by name like the parameterised ExecuteReader and
        /// logs the SQL with its parameter values on failure.
        /// </summary>
        public static object ExecuteScalar(String sql, List<OracleParameter> parameters, String kurumKod = "")
        {


            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;
            vtBaglan.CmdIslem.BindByName = true;

            foreach (OracleParameter ss in parameters)
            {
                vtBaglan.CmdIslem.Parameters.Add(ss);
            }
            object rd = null;
            try
            {
                rd = vtBaglan.CmdIslem.ExecuteScalar();
            }
            catch (Exception ex)
            {

                vtBaglan.Close();
                SqlHataLogla(GetSqlWithParameters(sql, parameters), ex.Message);
                throw ex;
            }

            vtBaglan.Close();
            return rd;
        }
        #endregion



        #region VtTarih
        /// <summary>
        /// Reads SYSDATE on the default connection (kurumKod ""), so the value follows the database
        /// server's clock, not the local machine's.
        /// </summary>
        public static DateTime? VtOracleTarih()
        {
            return ExecuteScalar("SELECT SYSDATE FROM DUAL").LinaDate();
        }

        #endregion

        #region LinaSabitler
        //calismaSaatleri dýþýnda tatil mi diye bakýyor
        private static DateTime? SbtTatilCheck(DateTime date)
        {
            // Looks for a SBTTATIL row whose BSLTARIH–BTSTARIH span covers the date and returns
            // that row's BTSTARIH, the end of the span, through LinaDate. LinaDateMesai treats a
            // result without a value as no holiday. Errors are not written to SERVISSQLHATALOG
            // here; the connection is closed and the exception rethrown unchanged.
            String sql = String.Format(@"SELECT BTSTARIH FROM SBTTATIL WHERE TO_DATE(:TARIH,'dd/mm/yyyy') BETWEEN TO_DATE(BSLTARIH,'dd/mm/yyyy') AND TO_DATE(BTSTARIH,'dd/mm/yyyy')");
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open("");

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sql;

            vtBaglan.CmdIslem.Parameters.Add(":TARIH", OracleDbType.Date).Value = date;
            object rd = null;
            try
            {
                rd = vtBaglan.CmdIslem.ExecuteScalar();
            }
            catch (Exception ex)
            {
                vtBaglan.Close();
                throw;
            }

            vtBaglan.Close();
            return rd.LinaDate();
        }
        /// <summary>
        /// Returns true only for five fixed month-day pairs, whatever the year: 1 January, 1 May,
        /// 19 May, 30 August and 29 October. For example, 2024-05-19 gives true and 2024-05-20
        /// gives false. Other days count as holidays only when SBTTATIL lists them.
        /// </summary>
        private static Boolean ResmiTatilCheck(DateTime date)
        {
            if (date.Month == 1 && date.Day == 1)
            {
                return true;
            }
            if (date.Month == 5 && (date.Day == 1 || date.Day == 19))
            {
                return true;
            }
            if (date.Month == 8 && date.Day == 30)
            {
                return true;
            }
            if (date.Month == 10 && date.Day == 29)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region VtMesai
        //Bu fonksiyon tatil,resmi tatil veya gelen tarihin pazar,cumartesi oluþ bakarak imesai tarihi baþlangýcýný belirliyor.
        public static DateTime LinaDateMesai(DateTime date)
        {
            // Steps forward recursively until a date passes three checks in this order. A SBTTATIL
            // span jumps to the day after the span ends, a fixed holiday moves one day, Saturday
            // moves two days and Sunday one. Each jump reruns every check on the new date and
            // costs one more database query. Example: Saturday 2022-10-29 matches the fixed
            // holiday and moves to Sunday 30, which moves to Monday 31; Monday 31 is returned if
            // SBTTATIL has no span covering it.
            DateTime? tatilDate = null;
            tatilDate = SbtTatilCheck(date);
            if (tatilDate.HasValue)
            {
                return LinaDateMesai(tatilDate.Value.AddDays(1));
            }

            // tatilDate differs from date only when ResmiTatilCheck matched, and the recursion
            // then restarts from the next day.
            tatilDate = ResmiTatilCheck(date) ? date.AddDays(1) : date;
            if (tatilDate != date)
            {
                return LinaDateMesai(tatilDate.Value);
            }

            // Here the date has passed both holiday checks, so only the weekend is left. Saturday
            // jumps straight to Monday, and Monday is still checked again for holidays.
            if (tatilDate.Value.DayOfWeek == DayOfWeek.Saturday)
            {
                return LinaDateMesai(tatilDate.Value.AddDays(2));
            }
            if (tatilDate.Value.DayOfWeek == DayOfWeek.Sunday)
            {
                return LinaDateMesai(tatilDate.Value.AddDays(1));
            }

            // The time of day is kept from the input, since only whole days are ever added.
            return tatilDate.Value;
        }
        #endregion

        #region VTLOG
        /// <summary>
        /// Appends one line per parameter to the SQL text for the error log. Example: "SELECT *
        /// FROM T WHERE ID = :ID" with ID = 5 becomes that text, then a newline, then "[ID] : [5]".
        /// A null Value prints as empty brackets.
        /// </summary>
        private static String GetSqlWithParameters(String sql, List<OracleParameter> parameters)
        {
            String returnSql = sql;
            foreach (OracleParameter ss in parameters)
            {
                returnSql += String.Format("{0}[{1}] : [{2}]", Environment.NewLine, ss.ParameterName, ss.Value);
            }
            return returnSql;
        }
        /// <summary>
        /// Writes the failing SQL and the error message as a new SERVISSQLHATALOG row with ID
        /// MAX(ID)+1. It uses its own connection with the default kurumKod, whichever connection
        /// the failure came from. An error from this insert is swallowed, so the caller goes on to
        /// rethrow or report its own exception.
        /// </summary>
        private static void SqlHataLogla(String sql, String hata)
        {
            String sqlInsert = @"INSERT INTO SERVISSQLHATALOG (ID, SQL, HATA) 
                                            VALUES (
                                            (SELECT NVL(MAX(ID),0 )+ 1 FROM SERVISSQLHATALOG),
                                            :sql_param,:hata_param)";
            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open("");

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sqlInsert;
            vtBaglan.CmdIslem.Parameters.Add("sql_param", OracleDbType.Clob).Value = sql;
            vtBaglan.CmdIslem.Parameters.Add("hata_param", OracleDbType.Varchar2).Value = hata;
            try
            {
                vtBaglan.CmdIslem.ExecuteNonQuery();
            }
            catch (Exception)
            {

            }


            vtBaglan.Close();
        }
        #endregion

        #region VtIDENTIFY
        /// <summary>
        /// Maps a value to the PL/SQL type used when declaring the last uIndex column's variable.
        /// Unknown types fall back to VARCHAR2(200), as strings do.
        /// </summary>
        private static String LinaDbType(Object o)
        {
            if (o is Int64)
            {
                return "NUMBER";
            }
            if (o is Int32)
            {
                return "NUMBER";
            }
            if (o is String)
            {
                return "VARCHAR2(200)";
            }
            if (o is DateTime)
            {
                return "DATE";
            }
            return "VARCHAR2(200)";
        }
        /// <summary>
        /// Builds and runs one PL/SQL anonymous block that first picks the primary key value by
        /// IslemTuru, and for IdArttirKeyArttir also the last uIndex column's value. It then
        /// inserts a row with the key, every uIndex column and every notNull column, all as named
        /// binds. The chosen key comes back through the InputOutput pk parameter. uIndex must be
        /// null or non-empty. IdArttirKeyArttir and IdArttirKeySabit also need it non-null, because
        /// they read its last element and build a WHERE from it. Any other IslemTuru runs the
        /// insert with the values as passed.
        /// </summary>
        public static LinaIdReturn VtLinaId(String tabloAd, LinaColumn pkAd, GalvarexIdIslemTuru IslemTuru, List<LinaColumn> uIndex, List<LinaColumn> notNull, String kurumKod = "")
        {
            // IDVAR holds a count or an existing key for the mode checks. It starts at 0, so an
            // unchanged value means nothing was found.
            String sqlSelect = @"DECLARE IDVAR NUMBER := 0; ";
            String sqlInsert = pkAd.ColAd + ",";
            String sqlInsertValue = ":" + pkAd.ColAd + ",";
            String sql = "";

            //varsa Uindex kolonlarý ayarlaniyor

            if (uIndex != null)
            {
                foreach (LinaColumn uIndexS in uIndex)
                {
                    sqlInsert = sqlInsert + uIndexS.ColAd + " ,";
                    sqlInsertValue = sqlInsertValue + ":" + uIndexS.ColAd + " ,";
                }
                // Declares a PL/SQL variable named after the last uIndex column plus an
                // underscore, typed from its value and set from its bind. Example: last column B
                // holding a long gives "B_ NUMBER := :B;". IdArttirKeyArttir later reuses B_ to
                // hold a row count.
                sqlSelect = sqlSelect + uIndex[uIndex.Count - 1].ColAd + String.Format("_ {1} := :{0};", uIndex[uIndex.Count - 1].ColAd, LinaDbType(uIndex[uIndex.Count - 1].ColValue));
            }

            //varsa Not Null kolonlarý ayarlaniyor
            if (notNull != null)
            {
                foreach (LinaColumn notNullS in notNull)
                {
                    // Every column name is followed by " ,", and the final separator is stripped
                    // only once, by the Substring calls when the INSERT is assembled.
                    sqlInsert = sqlInsert + notNullS.ColAd + " ,";
                    sqlInsertValue = sqlInsertValue + ":" + notNullS.ColAd + " ,";
                }
            }


            //count yapmak için kolon kontrolü
            sql = "";
            String sqlUIndex = "";
            if (uIndex != null)
            {
                // sql matches every uIndex column but the last, and sqlUIndex adds the last one.
                // Example: uIndex [A, B] gives sql " A = :A " and sqlUIndex " A = :A  AND B = :B".
                // With only [B], sql stays empty and sqlUIndex is "B = :B".
                for (int i = 0; i < uIndex.Count - 1; i++)
                {
                    if (sql.Length > 0)
                    {
                        sql += " AND ";
                    }
                    sql += String.Format(" {0} = :{0} ", uIndex[i].ColAd);
                }
                sqlUIndex = (sql.Length == 0 ? "" : sql + " AND ") + uIndex[uIndex.Count - 1].ColAd + " = :" + uIndex[uIndex.Count - 1].ColAd;

            }

            sqlSelect += " \n ";
            sqlSelect += "BEGIN ";
            sqlSelect += " \n ";

            // IdArttirKeyYok always assigns MAX(pk)+1 over the whole table and ignores the value passed
            // in.
            if (IslemTuru == GalvarexIdIslemTuru.IdArttirKeyYok)
            {
                sqlSelect += String.Format("SELECT NVL(MAX({0}),0) + 1 INTO :{0} FROM {1};", pkAd.ColAd, tabloAd);
                sqlSelect += " \n ";
            }
            else if (IslemTuru == GalvarexIdIslemTuru.IdSabitKeyYok)
            {
                // IdSabitKeyYok: if a row with the given key already exists, RETURN leaves the
                // block before the INSERT. Nothing is written, and the key comes back as it was
                // passed in.
                sqlSelect += String.Format("SELECT NVL(COUNT({0}),0) INTO IDVAR FROM {1} WHERE {0} = :{0};", pkAd.ColAd, tabloAd);
                sqlSelect += " \n ";
                sqlSelect += "IF(IDVAR <> 0 ) THEN";
                sqlSelect += " \n ";
                sqlSelect += "RETURN;";
                sqlSelect += " \n ";
                sqlSelect += "END IF;";
                sqlSelect += " \n ";
            }
            else if (IslemTuru == GalvarexIdIslemTuru.IdArttirKeyArttir)
            {
                // IdArttirKeyArttir: the key is always MAX+1 over the table. If a row already has
                // all the uIndex values, the last uIndex column is raised to one past its maximum
                // among rows sharing the other uIndex values. Example: with rows (A=1,B=1) and
                // (A=1,B=2), inserting A=1,B=1 makes B 3.
                sqlSelect += String.Format("SELECT NVL(MAX({0}),0) + 1 INTO :{0} FROM {1};", pkAd.ColAd, tabloAd);
                sqlSelect += " \n ";
                sqlSelect += String.Format("SELECT NVL(COUNT(*),0)  INTO {0}_ FROM {1} WHERE {2}; ", uIndex[uIndex.Count - 1].ColAd, tabloAd, sqlUIndex);
                sqlSelect += " \n ";
                sqlSelect += String.Format("IF({0}_ > 0 ) THEN", uIndex[uIndex.Count - 1].ColAd);
                sqlSelect += " \n ";
                // With a single uIndex column sql is empty, so the WHERE falls back to 1 = 1 and
                // the maximum is taken over the whole table.
                sqlSelect += String.Format("SELECT NVL(MAX({0}),0) + 1 INTO :{0} FROM {1} WHERE {2}; ", uIndex[uIndex.Count - 1].ColAd, tabloAd, (sql.Trim().Length == 0 ? "1 = 1" : sql));
                sqlSelect += " \n ";
                sqlSelect += "END IF;";
            }
            else if (IslemTuru == GalvarexIdIslemTuru.IdArttirKeySabit)
            {
                // IdArttirKeySabit: looks for the largest key among rows matching all uIndex
                // values. If none is found (0), a new key MAX+1 is taken and the insert goes
                // ahead. Otherwise the existing key is returned through the pk bind and RETURN
                // skips the insert, so the call acts as find-or-insert.
                sqlSelect += String.Format("SELECT NVL(MAX({0}),0)  INTO IDVAR FROM {1} WHERE {2}; ", pkAd.ColAd, tabloAd, sqlUIndex);
                sqlSelect += " \n ";
                sqlSelect += "IF(IDVAR = 0) THEN";
                sqlSelect += " \n ";
                sqlSelect += String.Format("SELECT NVL(MAX({0}),0) + 1 INTO :{0} FROM {1};", pkAd.ColAd, tabloAd);
                sqlSelect += " \n ";
                sqlSelect += String.Format("ELSE :{0} := IDVAR; ", pkAd.ColAd);
                sqlSelect += " \n ";
                sqlSelect += "RETURN;";
                sqlSelect += " \n ";
                sqlSelect += "END IF;";

            }
            sqlSelect += " \n ";
            // Drops the trailing comma. Example: "ID,A ,B ," becomes "ID,A ,B ", and with no
            // uIndex or notNull columns "ID," becomes "ID".
            sqlInsert = String.Format("INSERT INTO {0} ({1})", tabloAd, sqlInsert.Substring(0, sqlInsert.Length - 1));
            sqlInsert += " \n ";
            sqlInsert += "VALUES";
            sqlInsert += " \n ";
            sqlInsertValue = String.Format("({0});", sqlInsertValue.Substring(0, sqlInsertValue.Length - 1));
            sqlInsert += sqlInsertValue;
            sqlInsert += " \n ";
            sqlInsert += "END; ";
            // The full text reads DECLARE ... BEGIN, the mode step, INSERT INTO ... VALUES (...);
            // END; It runs as one command, so choosing the key and inserting happen in the same
            // database call.
            String sqlCompile = sqlSelect + sqlInsert;


            VtBaglan vtBaglan = new VtBaglan();
            vtBaglan.Open(kurumKod);

            vtBaglan.CmdIslem.CommandType = CommandType.Text;
            vtBaglan.CmdIslem.CommandText = sqlCompile;
            vtBaglan.CmdIslem.BindByName = true;

            // Bound InputOutput with the caller's value. Modes that never assign it insert, and
            // return, that value unchanged.
            OracleParameter oraclePk = new OracleParameter(pkAd.ColAd, OracleDbType.Long, 18, pkAd.ColValue, ParameterDirection.InputOutput);
            vtBaglan.CmdIslem.Parameters.Add(oraclePk);

            OracleParameter olUIndex = null;


            //UIndexler ParametreListesine ekleniyor
            if (uIndex != null)
            {
                for (int i = 0; i < uIndex.Count - 1; i++)
                {

                    // Every uIndex column but the last is a plain input bind found by name, with
                    // its Oracle type inferred from ColValue.
                    vtBaglan.CmdIslem.Parameters.Add(uIndex[i].ColAd, uIndex[i].ColValue);
                }
                // InputOutput because IdArttirKeyArttir may assign this column a new value inside
                // the block, and that value is read back for UiValue.
                olUIndex = new OracleParameter(uIndex[uIndex.Count - 1].ColAd, uIndex[uIndex.Count - 1].ColValue);
                olUIndex.Direction = ParameterDirection.InputOutput;
                vtBaglan.CmdIslem.Parameters.Add(olUIndex);
            }

            //NOT NULL kolonlar varsa Parametrelere ekliyoruz
            if (notNull != null)
            {
                for (int i = 0; i < notNull.Count; i++)
                {
                    vtBaglan.CmdIslem.Parameters.Add(notNull[i].ColAd, notNull[i].ColValue);
                }
            }

            // Reruns the whole block on any error and logs each failure with all bind values.
            // MAX+1 is recomputed on each run, so a key taken by a concurrent insert can succeed
            // on a later try. The exception is rethrown on the 201st failure, when j reaches 201,
            // so a lasting error is logged 201 times before it surfaces.
            int j = 0;
            while (true)
            {
                try
                {
                    vtBaglan.CmdIslem.ExecuteNonQuery();
                    break;
                }
                catch (Exception ex)
                {
                    List<OracleParameter> lstParameter = new List<OracleParameter>();
                    foreach (OracleParameter item in vtBaglan.CmdIslem.Parameters)
                    {
                        lstParameter.Add(item);
                    }

                    SqlHataLogla(GetSqlWithParameters(sqlCompile, lstParameter), ex.Message);
                    //Bir sekilde ID kaymasi oldugu icin böyle tedbir aldim.
                    j += 1;
                    if (j > 200)
                    {
                        vtBaglan.Close();
                        throw;
                    }
                }

            }



            vtBaglan.Close();
            // olUIndex is read only in IdArttirKeyArttir. In the other modes it may be null, and
            // UiValue is 0.
            return new LinaIdReturn() { PkValue = oraclePk.Value.LinaLong(), UiValue = (IslemTuru == GalvarexIdIslemTuru.IdArttirKeyArttir ? olUIndex.Value : 0) };
        }
        #endregion

        #region VtOBJE

        /// <summary>
        /// Counts USER_TABLES rows, the tables of the connected schema, with the trimmed,
        /// upper-cased name, which is how Oracle stores unquoted names. Returns true for one or
        /// more.
        /// </summary>
        public bool VtTabloVarmi(String tabloAdi, String kurumKod)
        {
            long sayi = ExecuteScalar(String.Format(@"SELECT NVL(COUNT(*),0) As ADET FROM USER_TABLES WHERE TABLE_NAME = {0}", tabloAdi.Trim().ToUpper().SqlKolonEkle()), kurumKod).LinaLong();
            return (sayi > 0);
        }
        /// <summary>
        /// Same check against USER_OBJECTS, so an object of any kind with that name counts.
        /// </summary>
        public bool VtObjeVarmi(String objeAdi, String kurumKod)
        {
            long sayi = ExecuteScalar(String.Format(@"SELECT NVL(COUNT(*),0) As ADET FROM USER_OBJECTS WHERE OBJECT_NAME = {0}", objeAdi.Trim().ToUpper().SqlKolonEkle()), kurumKod).LinaLong();
            return (sayi > 0);
        }

        /// <summary>
        /// Dispatches on vtObje.Tur. For Tablo it creates the table or adds missing columns, then
        /// the primary key, the indexes and the constraints; for Trigger, View, Fonksiyon and
        /// Procedure it runs the object's Sql. Each DDL error is caught and added to vtObjeKontrol
        /// through ObjeOlusturmaHataLog, and the method goes on to the next step. It returns null
        /// only when no step failed. Errors from the metadata queries themselves are not caught
        /// here.
        /// </summary>
        public String VtObjeOlustur(VtObje vtObje, String kurumKod)
        {
            String vtObjeKontrol = null;
            // Existing column names are read once, before any change, and the per-column checks
            // below test this table first. For a table that does not exist yet it is empty.
            DataTable dt = ExecuteReader(String.Format(@"SELECT COLUMN_NAME FROM user_tab_cols WHERE TABLE_NAME = {0}", vtObje.ObjeAd.Trim().ToUpper().SqlKolonEkle()), kurumKod);

            if (vtObje.Tur == VtObjeTur.Tablo)
            {
                if (!VtTabloVarmi(vtObje.ObjeAd, kurumKod))
                {
                    // The create script is split on ';' and each non-blank piece runs as its own
                    // statement. The script ends with ");", so the piece after the last ';' is
                    // only whitespace and is skipped.
                    String[] srs = TabloOlusturmaScript((VtTable)vtObje).Split(';');
                    foreach (String str in srs)
                    {
                        if (str.Trim() == "")
                        {
                            continue;
                        }



                        try
                        {
                            ExecuteNonQuery(str.Trim(), kurumKod);
                        }
                        catch (Exception ex)
                        {
                            ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtObje.ObjeAd);
                        }

                    }

                }
                else
                {
                    //ID kolonu varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).Id.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {

                        // A column missing from dt is looked up again in user_tab_cols through
                        // KolonKontrol, and it is added only when that also finds nothing.
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).Id.ColumnName, kurumKod))
                        {
                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).Id));

                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).Id.ColumnName);
                            }
                        }

                    }
                    // Each declared column is added by ALTER TABLE ADD when absent. Columns that
                    // exist are left as they are, even if their type or nullability differs from
                    // the definition.
                    foreach (VtKolon vtKolon in ((VtTable)vtObje).Kolonlar)
                    {

                        if (dt.Select("COLUMN_NAME = " + vtKolon.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                        {
                            if (!KolonKontrol(vtObje.ObjeAd, vtKolon.ColumnName, kurumKod))
                            {
                                String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(vtKolon));
                                try
                                {
                                    ExecuteNonQuery(sql, kurumKod);
                                }
                                catch (Exception ex)
                                {
                                    ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtKolon.ColumnName);
                                }
                            }
                        }
                    }

                    //IlkKayitKullanici kolonu varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).IlkKayitKullaniciId.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {
                        // The audit and link columns go through the same two-step check as the ID
                        // column.
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).IlkKayitKullaniciId.ColumnName, kurumKod))
                        {
                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).IlkKayitKullaniciId));
                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).IlkKayitKullaniciId.ColumnName);
                            }
                        }


                    }

                    //Ýlk kayýt tarihi varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).IlkKayitTarihi.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).IlkKayitTarihi.ColumnName, kurumKod))
                        {
                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).IlkKayitTarihi));
                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).IlkKayitTarihi.ColumnName);
                            }
                        }


                    }
                    //Son kayýt kullanýcý varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).SonKayitKullaniciId.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).SonKayitKullaniciId.ColumnName, kurumKod))
                        {

                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).SonKayitKullaniciId));
                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).SonKayitKullaniciId.ColumnName);
                            }
                        }
                    }

                    //Son kayit tarihi varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).SonKayitTarihi.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).SonKayitTarihi.ColumnName, kurumKod))
                        {
                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).SonKayitTarihi));
                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).SonKayitTarihi.ColumnName);
                            }
                        }


                    }
                    // Link varmý
                    if (dt.Select("COLUMN_NAME = " + ((VtTable)vtObje).LinkId.ColumnName.ToUpper().SqlKolonEkle()).Count() <= 0)
                    {
                        if (!KolonKontrol(vtObje.ObjeAd, ((VtTable)vtObje).LinkId.ColumnName, kurumKod))
                        {
                            String sql = String.Format("ALTER TABLE {0} ADD ({1})", vtObje.ObjeAd, KolonOlusturmaScript(((VtTable)vtObje).LinkId));
                            try
                            {
                                ExecuteNonQuery(sql, kurumKod);
                            }
                            catch (Exception ex)
                            {
                                ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, ((VtTable)vtObje).LinkId.ColumnName);
                            }
                        }
                    }

                }

                // Runs for new and existing tables alike. The key is named PK, then the table
                // name, then 1 (PKT1 for table T), and it is added only if USER_CONSTRAINTS has no
                // constraint of that name.
                if (!CheckConstraints(vtObje.ObjeAd, String.Format("PK{0}1", vtObje.ObjeAd), kurumKod))
                {
                    String pkScript = PkScript((VtTable)vtObje);
                    try
                    {
                        ExecuteNonQuery(pkScript, kurumKod);
                    }
                    catch (Exception ex)
                    {
                        ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, String.Format("PK{0}1", vtObje.ObjeAd));
                    }
                }
                foreach (VtIndexObject vtIndex in ((VtTable)vtObje).Indexler)
                {
                    //IK1 , UI2 gibi indexler
                    String indexName = (vtIndex.IndexTur == VtIndexTur.UNIQUE ? "UI" : "IK") + vtObje.ObjeAd + vtIndex.Sira.ToString();
                    // Stored on the index before IndexScript, which reads index.Ad for CREATE
                    // INDEX. Example: on table T, a unique index with Sira 2 becomes UIT2 and a
                    // plain one IKT2.
                    vtIndex.Ad = indexName;
                    if (!IndexKontrolu(vtObje.ObjeAd, indexName, kurumKod))
                    {

                        String sql = IndexScript(vtObje.ObjeAd, vtIndex);
                        try
                        {
                            ExecuteNonQuery(sql, kurumKod);
                        }
                        catch (Exception ex)
                        {

                            // The index's first column name labels the log entry.
                            ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtIndex.Kolonlar[0].ColumnName);
                        }
                    }

                }


                foreach (VtKisitlama vtKisitlama in ((VtTable)vtObje).Kisitlamalar)
                {
                    String kAd = "";
                    String sListeMesaj = "";
                    // Constraint names follow the same pattern: CH, UI or FK, then the table name,
                    // then Sira (for example FKT1). sListeMesaj only labels a possible log entry.
                    switch (vtKisitlama.Tur)
                    {
                        case VtKisitlamaTur.Check:
                            kAd = "CH" + vtObje.ObjeAd + vtKisitlama.Sira.ToString();
                            sListeMesaj = ((VtKisitlamaCheck)vtKisitlama).KisitlamaDurum;
                            break;
                        case VtKisitlamaTur.Unique:
                            kAd = "UI" + vtObje.ObjeAd + vtKisitlama.Sira.ToString();
                            sListeMesaj = ((VtKisitlamaUnique)vtKisitlama).TabloKolon.ColumnName;
                            break;
                        case VtKisitlamaTur.ForeignKey:
                            kAd = "FK" + vtObje.ObjeAd + vtKisitlama.Sira.ToString();

                            VtKisitlamaForeignKey vtKisitlamaFK = (VtKisitlamaForeignKey)vtKisitlama;
                            sListeMesaj = String.Format("{0},{1},{2}", vtKisitlamaFK.TabloKolon.ColumnName, vtKisitlamaFK.RefTablo, vtKisitlamaFK.RefKolon);
                            break;
                    }

                    // Set before KisitlamaScript, which writes kisitlama.Ad as the constraint
                    // name.
                    vtKisitlama.Ad = kAd;
                    if (!CheckConstraints(vtObje.ObjeAd, kAd, kurumKod))
                    {
                        String sqlKisitlama = KisitlamaScript(vtObje.ObjeAd, vtKisitlama);

                        try
                        {
                            ExecuteNonQuery(sqlKisitlama, kurumKod);
                        }
                        catch (Exception ex)
                        {
                            ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, sListeMesaj);
                        }

                    }

                }

                return vtObjeKontrol;
            }
            else if (vtObje.Tur == VtObjeTur.Trigger)
            {
                try
                {
                    // No existence check is made for these kinds, so every call runs the same Sql
                    // again and any error goes to the log.
                    ExecuteNonQuery(((VtTrigger)vtObje).Sql, kurumKod);

                }
                catch (Exception ex)
                {
                    ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtObje.ObjeAd);
                }
                return vtObjeKontrol;
            }
            else if (vtObje.Tur == VtObjeTur.View)
            {
                try
                {
                    ExecuteNonQuery(((VtView)vtObje).Sql, kurumKod);

                }
                catch (Exception ex)
                {
                    ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtObje.ObjeAd);
                }
                return vtObjeKontrol;
            }

            else if (vtObje.Tur == VtObjeTur.Fonksiyon)
            {

                try
                {
                    ExecuteNonQuery(((VtFunction)vtObje).Sql, kurumKod);

                }
                catch (Exception ex)
                {

                    ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtObje.ObjeAd);
                }
                return vtObjeKontrol;
            }
            else if (vtObje.Tur == VtObjeTur.Procedure)
            {
                try
                {
                    ExecuteNonQuery(((VtProcedure)vtObje).Sql, kurumKod);

                }
                catch (Exception ex)
                {

                    ObjeOlusturmaHataLog(ref vtObjeKontrol, vtObje.ObjeAd, ex, vtObje.ObjeAd);
                }

                return vtObjeKontrol;
            }

            return vtObjeKontrol;
        }

        /// <summary>
        /// Emits CREATE TABLE with the columns in a fixed order: Id, each Kolonlar entry,
        /// IlkKayitKullaniciId, IlkKayitTarihi, SonKayitKullaniciId, SonKayitTarihi, LinkId. Every
        /// definition but LinkId's is followed by a comma, and the text ends with ");", which the
        /// caller splits on. Keys, indexes and constraints are added afterwards by VtObjeOlustur.
        /// </summary>
        private String TabloOlusturmaScript(VtTable tablo)
        {
            String sql = String.Format(@"CREATE TABLE {0} {1} ( {1}", tablo.ObjeAd, Environment.NewLine);
            sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(tablo.Id), Environment.NewLine);
            foreach (VtKolon sVtKolon in tablo.Kolonlar)
            {
                sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(sVtKolon), Environment.NewLine);

            }
            sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(tablo.IlkKayitKullaniciId), Environment.NewLine);
            sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(tablo.IlkKayitTarihi), Environment.NewLine);
            sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(tablo.SonKayitKullaniciId), Environment.NewLine);
            sql += String.Format(@"{0} , {1} ", KolonOlusturmaScript(tablo.SonKayitTarihi), Environment.NewLine);
            sql += String.Format(@"{0}   {1} ", KolonOlusturmaScript(tablo.LinkId), Environment.NewLine);

            sql += String.Format(@" ); {0} ", Environment.NewLine);

            return sql;
        }
        /// <summary>
        /// Renders one column as its name, the type with its size, Default, and NULL or NOT NULL,
        /// separated by runs of spaces. Example: NUMBER with Precision 10, Scale 2, empty Default
        /// and NotNull true gives roughly "ID NUMBER(10,2) NOT NULL". Precision 0 gives plain
        /// NUMBER, and Scale 0 gives NUMBER(10). Default is placed verbatim between type and
        /// nullability. A Tur with no case returns "".
        /// </summary>
        private String KolonOlusturmaScript(VtKolon kolon)
        {
            String sql = "";
            String ss = "";
            switch (kolon.Tur)
            {
                case VeriTip.NUMBER:
                    VtKolonNumber vtKolon = (VtKolonNumber)kolon;

                    if (vtKolon.Precision > 0)
                    {
                        ss = "(" + vtKolon.Precision.ToString();
                        if (vtKolon.Scale > 0)
                        {
                            ss += "," + vtKolon.Scale.ToString();
                        }
                        ss += ")";
                    }
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "NUMBER", ss, vtKolon.Default, NullNotNull(vtKolon.NotNull));


                    break;
                case VeriTip.VARCHAR2:
                    VtKolonVarChar2 vtKolonVarChar2 = (VtKolonVarChar2)kolon;
                    ss = "(" + vtKolonVarChar2.Size.ToString();
                    // ByteChar's text is appended straight after the size, inside the parentheses.
                    if (vtKolonVarChar2.ByteChar != null)
                    {
                        ss += vtKolonVarChar2.ByteChar.ToString();
                    }
                    ss += ")";
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "VARCHAR2", ss, vtKolonVarChar2.Default, NullNotNull(vtKolonVarChar2.NotNull));
                    break;
                case VeriTip.CHAR:
                    VtKolonChar vtKolonChar = (VtKolonChar)kolon;
                    ss = "(" + vtKolonChar.Size.ToString();
                    if (vtKolonChar.ByteChar != null)
                    {
                        ss += vtKolonChar.ByteChar.ToString();
                    }
                    ss += ")";
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "CHAR", ss, vtKolonChar.Default, NullNotNull(vtKolonChar.NotNull));
                    break;
                case VeriTip.NCHAR:
                    VtKolonNChar vtKolonNChar = (VtKolonNChar)kolon;
                    ss = "(" + vtKolonNChar.Size.ToString() + ")";
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "NCHAR", ss, vtKolonNChar.Default, NullNotNull(vtKolonNChar.NotNull));
                    break;
                case VeriTip.NVARCHAR2:
                    VtKolonNVarChar2 vtKolonNVarChar2 = (VtKolonNVarChar2)kolon;
                    ss = "(" + vtKolonNVarChar2.Size.ToString() + ")";
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "NVARCHAR2", ss, vtKolonNVarChar2.Default, NullNotNull(vtKolonNVarChar2.NotNull));
                    break;
                case VeriTip.TIMESTAMP:
                    VtKolonTimestamp vtKolonTimestamp = (VtKolonTimestamp)kolon;
                    ss = "(" + vtKolonTimestamp.TimeStampTip.ToString() + ")";
                    String ss2 = "";
                    // TimeStampZone 1 adds WITH TIME ZONE, any larger value adds WITH LOCAL TIME
                    // ZONE, and 0 or less adds nothing. TimeStampTip goes in the parentheses after
                    // TIMESTAMP.
                    if (vtKolonTimestamp.TimeStampZone > 0)
                    {
                        ss2 = (vtKolonTimestamp.TimeStampZone == 1 ? "WITH TIME ZONE" : "WITH LOCAL TIME ZONE");
                    }
                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}     {5}", kolon.ColumnName, "TIMESTAMP", ss, ss2, vtKolonTimestamp.Default, NullNotNull(vtKolonTimestamp.NotNull));
                    break;
                case VeriTip.RAW:

                    VtKolonRaw vtKolonRaw = (VtKolonRaw)kolon;
                    ss = "(" + vtKolonRaw.Size.ToString() + ")";

                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "RAW", ss, vtKolonRaw.Default, NullNotNull(vtKolonRaw.NotNull));
                    break;
                case VeriTip.FLOAT:

                    VtKolonFloat vtKolonFloat = (VtKolonFloat)kolon;
                    ss = "(" + vtKolonFloat.Precision.ToString() + ")";

                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "FLOAT", ss, vtKolonFloat.Default, NullNotNull(vtKolonFloat.NotNull));
                    break;
                case VeriTip.UROWID:

                    VtKolonUrowId vtKolonUrowId = (VtKolonUrowId)kolon;
                    ss = "(" + vtKolonUrowId.Size.ToString() + ")";

                    sql = String.Format(@"{0}     {1}{2}      {3}     {4}", kolon.ColumnName, "UROWID", ss, vtKolonUrowId.Default, NullNotNull(vtKolonUrowId.NotNull));
                    break;

                case VeriTip.DATE:
                case VeriTip.LONG:
                case VeriTip.CLOB:
                case VeriTip.NCLOB:
                case VeriTip.BLOB:
                case VeriTip.TIMESTAMPZ:
                case VeriTip.TIMESTAMPLZ:
                case VeriTip.INTERVALDS:
                case VeriTip.INTERVALYM:
                case VeriTip.BINARYDOUBLE:
                case VeriTip.BINARYFLOAT:
                case VeriTip.ANYTYPE:
                case VeriTip.XMLTIP:
                    // These types take no size, so the name of the kolon.Tur enum member is
                    // written as the type word itself; VeriTip.DATE, for example, gives DATE.
                    sql = String.Format(@"{0}     {1}     {2}      {3}", kolon.ColumnName, kolon.Tur, kolon.Default, NullNotNull(kolon.NotNull));
                    break;

            }
            return sql;
        }

        private String NullNotNull(Boolean isNotNull)
        {
            if (!isNotNull)
            {
                return "NULL";
            }
            return "NOT NULL";
        }

        /// <summary>
        /// Builds ALTER TABLE ... ADD CONSTRAINT PK&lt;table&gt;1 PRIMARY KEY over Id when Id.PK is
        /// set, then every Kolonlar entry with PK set. virgul counts the names written so far, so
        /// commas go only between names. Returns "" when there are no other columns and Id is not a
        /// key column.
        /// </summary>
        private String PkScript(VtTable tablo)
        {
            if (tablo.Kolonlar.Count == 0 && !tablo.Id.PK)
            {
                return "";
            }
            String sql = String.Format(@"ALTER TABLE {0} {1} ADD CONSTRAINT PK{0}1 {1} PRIMARY KEY {1} ( ", tablo.ObjeAd, Environment.NewLine);
            short virgul = 0;
            if (tablo.Id.PK)
            {
                sql += tablo.Id.ColumnName;
                ++virgul;
            }

            foreach (VtKolon kolon in tablo.Kolonlar)
            {
                if (kolon.PK)
                {
                    if (virgul != 0)
                    {
                        sql += ", ";
                    }
                    sql += kolon.ColumnName;
                    ++virgul;
                }
            }

            sql += String.Format(@" ) {0}   ENABLE VALIDATE {0}", Environment.NewLine);
            return sql;
        }

        /// <summary>
        /// Example: a UNIQUE index named UIT1 over A and B on T gives "CREATE UNIQUE INDEX UIT1 ON
        /// T (A, B )". A non-unique index leaves a blank where UNIQUE would go.
        /// </summary>
        private String IndexScript(String tabloAd, VtIndexObject index)
        {
            String sql = String.Format(@"CREATE {0} INDEX {1} ON {2} {3} (", (index.IndexTur == VtIndexTur.UNIQUE ? "UNIQUE" : ""), index.Ad, tabloAd, Environment.NewLine);
            int j = 0;
            foreach (VtKolon kolon in index.Kolonlar)
            {
                if (j != 0)
                {
                    sql += ", ";
                }
                sql += kolon.ColumnName;
                ++j;
            }
            sql += " )";
            sql += Environment.NewLine;
            return sql;
        }

        /// <summary>
        /// Any Tur that is neither Check nor Unique is treated as a foreign key and cast to
        /// VtKisitlamaForeignKey. Check writes KisitlamaDurum verbatim as the condition. Every
        /// script ends with ENABLE VALIDATE, so rows already in the table are checked when the
        /// constraint is added.
        /// </summary>
        private String KisitlamaScript(String tabloAd, VtKisitlama kisitlama)
        {
            String sql = String.Format(@"ALTER TABLE {0} ADD {2} CONSTRAINT {1} {2}", tabloAd, kisitlama.Ad, Environment.NewLine);
            if (kisitlama.Tur == VtKisitlamaTur.Check)
            {
                sql += String.Format(@"CHECK ( {0} )", ((VtKisitlamaCheck)kisitlama).KisitlamaDurum);
            }
            else if (kisitlama.Tur == VtKisitlamaTur.Unique)
            {
                sql += String.Format(@"UNIQUE ( {0} )", ((VtKisitlamaUnique)kisitlama).TabloKolon.ColumnName);
            }
            else
            {
                VtKisitlamaForeignKey vtKisitlamaFK = ((VtKisitlamaForeignKey)kisitlama);
                sql += String.Format(@"FOREIGN KEY ( {0} ) {3} REFERENCES {1} ( {2} {3})", vtKisitlamaFK.TabloKolon.ColumnName, vtKisitlamaFK.RefTablo, vtKisitlamaFK.RefKolon, Environment.NewLine);
            }
            sql += String.Format(@"ENABLE {0} VALIDATE {0}", Environment.NewLine);
            return sql;
        }

        /// <summary>
        /// Appends one entry per failure to the caller's text. Example: the first failure gives
        /// "[T] Hata = [COL] : &lt;message&gt; ," and a newline, and later ones append " [T] Hata =
        /// [COL2] : &lt;message&gt; , " and a newline. A null log means nothing has failed yet,
        /// which is why VtObjeOlustur returns null on full success.
        /// </summary>
        private void ObjeOlusturmaHataLog(ref String log, String objeAd, Exception ex, String nesneAd)
        {
            if (log == null)
            {
                log = String.Format("[{0}] Hata = [{3}] : {1} ,{2}", objeAd, ex.Message, Environment.NewLine, nesneAd);
            }
            else
            {
                log = String.Format("{0} [{1}] Hata = [{4}] : {2} , {3}", log, objeAd, ex.Message, Environment.NewLine, nesneAd);
            }
        }

        /// <summary>
        /// Counts user_tab_cols rows for the table and column. Names are compared exactly as
        /// passed, with no upper-casing here, so they must match the case the dictionary stores.
        /// </summary>
        public Boolean KolonKontrol(String tabloAd, String kolonAd, String kurumKod)
        {
            String sqlKolon = String.Format(@"SELECT COUNT(*) AS S FROM user_tab_cols
                                                    WHERE TABLE_NAME = {0} AND COLUMN_NAME = {1} ", tabloAd.SqlKolonEkle(), kolonAd.SqlKolonEkle());

            return ExecuteScalar(sqlKolon, kurumKod).LinaInt() != 0;
        }
        /// <summary>
        /// Same count on USER_CONSTRAINTS by constraint name. It is used for the primary key and
        /// for CH, UI and FK constraints alike.
        /// </summary>
        public Boolean CheckConstraints(String tabloAd, String pkAd, String kurumKod)
        {
            String sqlPK = String.Format(@"SELECT COUNT(*) AS S FROM USER_CONSTRAINTS
                                                    WHERE TABLE_NAME = {0} AND CONSTRAINT_NAME = {1} ", tabloAd.SqlKolonEkle(), pkAd.SqlKolonEkle());

            return ExecuteScalar(sqlPK, kurumKod).LinaInt() != 0;
        }
        /// <summary>
        /// Same count on user_indexes by index name.
        /// </summary>
        public Boolean IndexKontrolu(String tabloAd, String iAd, String kurumKod)
        {
            String sqlIndex = String.Format(@"SELECT COUNT(*) AS S FROM user_indexes
                                                    WHERE TABLE_NAME = {0} AND INDEX_NAME = {1} ", tabloAd.SqlKolonEkle(), iAd.SqlKolonEkle());

            return ExecuteScalar(sqlIndex, kurumKod).LinaInt() != 0;
        }
        /// <summary>
        /// Builds a short text from the object's public properties. Null values and class-typed
        /// values other than strings are skipped, as are values equal to their type's default. The
        /// rest are joined as "Name = value" with "@" between them. Example: Id = 5, Ad = "X",
        /// Tutar = 0 gives "Id = 5@Ad = X".
        /// </summary>
        public static String VtLog(Object o)
        {
            Type type = o.GetType();
            String logYazisi = "";
            PropertyInfo[] lstPropertyInfo = type.GetProperties();
            foreach (PropertyInfo pi in lstPropertyInfo)
            {
                Object value = pi.GetValue(o, null);
                if (value == null)
                {
                    continue;
                };
                if (value.GetType() == typeof(String) || value.GetType().IsClass == false)
                { }
                else
                {
                    continue;
                }
                // For value types Activator.CreateInstance yields the zero value, such as 0, false
                // or DateTime.MinValue, so unset values drop out. A nullable property holding a
                // value arrives boxed as its underlying type and is compared the same way.
                object defaultValue = (value.GetType() == typeof(String) ? "" : Activator.CreateInstance(value.GetType()));
                if (!Object.Equals(value, defaultValue))
                {
                    String ss = "";
                    if (logYazisi.Length > 0)
                    {
                        ss = "@";
                    }
                    logYazisi += ss;
                    logYazisi += String.Format("{0} = {1}", pi.Name, value);
                }
            }
            return logYazisi;
        }
        #endregion

    }
}
