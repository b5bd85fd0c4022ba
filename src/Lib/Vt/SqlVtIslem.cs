using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValleLio.Lib.Vt
{
    /// <summary>
    /// Turns values into SQL literals for statements built as text.
    /// </summary>
    public static class SqlVtIslem
    {
        /// <summary>
        /// null and DBNull give NULL, a string is quoted with its quotes doubled, a date gives
        /// TO_DATE('dd/MM/yyyy HH:mm:ss','DD/MM/YYYY HH24:MI:SS'), a bool 1 or 0 and a number its
        /// invariant-culture text.
        /// </summary>
        public static string SqlKolonEkle(this object deger)
        {
            switch (deger)
            {
                case null:
                case DBNull _:
                    return "NULL";
                case string s:
                    return "'" + s.Replace("'", "''") + "'";
                case DateTime d:
                    return "TO_DATE('" + d.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "','DD/MM/YYYY HH24:MI:SS')";
                case bool b:
                    return b ? "1" : "0";
                case IFormattable f:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return SqlKolonEkle(deger.ToString());
            }
        }

        /// <summary>The SET list of an UPDATE: "KEY = literal, KEY = literal".</summary>
        public static string GetUpdate(Dictionary<string, object> dic)
        {
            return string.Join(", ", dic.Select(k => k.Key + " = " + k.Value.SqlKolonEkle()));
        }

        /// <summary>Log text of a record, as VtIslem.VtLog writes it: "KEY = value@KEY = value".</summary>
        public static string GetLog(Dictionary<string, object> dic)
        {
            return string.Join("@", dic.Select(k => string.Format("{0} = {1}", k.Key, k.Value)));
        }
    }
}
