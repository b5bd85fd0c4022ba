/*
 * The numeric and date converters first ask Bos whether the value is empty, and only otherwise
 * hand it to Convert. An empty cell therefore never throws, but a malformed one still does. The Db
 * forms forward to the same methods.
 */
using System;
using System.Globalization;

namespace Lina.Common
{
    /// <summary>
    /// Conversions of database and request values, callable as ObjeDonustur.LinaInt(x) or
    /// x.LinaInt(). null, DBNull and a blank string give 0, "" or null.
    /// </summary>
    public static class ObjeDonustur
    {
        private static bool Bos(object o)
        {
            // Whitespace counts as empty, so Bos("  ") is true and LinaInt("  ") gives 0 rather
            // than a FormatException.
            return o == null || o is DBNull || (o is string s && s.Trim() == "");
        }

        public static int LinaInt(this object o)
        {
            // A non-blank value goes through Convert with the invariant culture. For example, "12"
            // gives 12, "1.5" throws FormatException, and a double 2.5 rounds to even, giving 2.
            return Bos(o) ? 0 : Convert.ToInt32(o, CultureInfo.InvariantCulture);
        }

        public static long LinaLong(this object o)
        {
            return Bos(o) ? 0 : Convert.ToInt64(o, CultureInfo.InvariantCulture);
        }

        public static short LinaShort(this object o)
        {
            return Bos(o) ? (short)0 : Convert.ToInt16(o, CultureInfo.InvariantCulture);
        }

        public static decimal LinaDecimal(this object o)
        {
            return Bos(o) ? 0 : Convert.ToDecimal(o, CultureInfo.InvariantCulture);
        }

        public static string LinaString(this object o)
        {
            // Does not use Bos, so a blank string comes back unchanged and any other object comes
            // back as its ToString text.
            return o == null || o is DBNull ? "" : o.ToString();
        }

        public static DateTime? LinaDate(this object o)
        {
            // No culture is passed here, so a date string is parsed with the current culture.
            return Bos(o) ? (DateTime?)null : Convert.ToDateTime(o);
        }

        public static bool LinaIsDate(object o)
        {
            return o is DateTime || (o is string s && DateTime.TryParse(s, out _));
        }

        // The Db forms read DataRow cells; DBNull is handled by the forms above.
        public static int LinaDbInt(object o) => LinaInt(o);
        public static long LinaDbLong(object o) => LinaLong(o);
        public static short LinaDbShort(object o) => LinaShort(o);
        public static string LinaDbString(object o) => LinaString(o);
        public static DateTime? LinaDbDate(object o) => LinaDate(o);
    }
}
