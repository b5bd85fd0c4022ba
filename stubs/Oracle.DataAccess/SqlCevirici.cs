// Stands in for the Oracle SQL and PL/SQL parser: rewrites the Oracle constructs that MariaDB's ORACLE sql_mode
// does not accept into their MariaDB form (shared/SQL.md section 1). Every rule works outside string literals
// and comments, which are masked first and put back at the end.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Oracle.DataAccess.Client
{
    internal static class SqlCevirici
    {
        const RegexOptions I = RegexOptions.IgnoreCase;
        const string Ic = @"\((?:[^()]|\((?:[^()]|\([^()]*\))*\))*\)"; // parentheses nested up to three deep

        public static string Cevir(string sql, IList<OracleParameter> prm, out List<OracleParameter> donen)
        {
            var lit = new List<string>();
            string s = Maskele(sql ?? "", lit);
            donen = Returning(ref s, prm);
            s = InsertAll(s);
            s = Delete(s);
            s = With(s);
            s = Lock(s);
            s = Kayit(s);
            s = Rx(s, @"\bSELECT\s+(\w+(?:\s*,\s*\w+)*)\s+INTO\s+(\w+(?:\s*,\s*\w+)*)\s+FROM\s+([\w.$#]+)(?=\s+WHERE\b|\s*;)", m =>
                Liste(m.Groups[1].Value).Intersect(Liste(m.Groups[2].Value)).Any()
                    ? "SELECT " + Regex.Replace(m.Groups[1].Value, @"\w+", "K.$0") + " INTO " + m.Groups[2].Value + " FROM " + m.Groups[3].Value + " K"
                    : m.Value);
            s = Rx(s, @"\bRAWTOHEX\s*\(\s*UTL_RAW\s*\.\s*CAST_TO_RAW\s*\(\s*DBMS_OBFUSCATION_TOOLKIT\s*\.\s*MD5\s*\(\s*INPUT_STRING\s*=>\s*([^()]+?)\s*\)\s*\)\s*\)",
                m => "UPPER(MD5(" + m.Groups[1].Value + "))");
            s = Rx(s, @"(?<=^|[^\w""@:])(SQL(?![\w""])|MOD(?![\w""]|\s*\())", m => "\"" + m.Value.ToUpperInvariant() + "\"");
            s = Ddl(s);
            s = Baglar(s, prm, donen);
            return Regex.Replace(s, "[\u0001\u0003](\\d+)\u0002", m => lit[int.Parse(m.Groups[1].Value)]);
        }

        static string Rx(string s, string desen, MatchEvaluator f) => Regex.Replace(s, desen, f, I);
        static IEnumerable<string> Liste(string s) => s.Split(',').Select(x => x.Trim().ToUpperInvariant());

        /// <summary>String literals become \u0001n\u0002, comments \u0003n\u0002.</summary>
        static string Maskele(string s, List<string> lit)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length;)
            {
                int son = -1;
                char isaret = '\u0001';
                if (s[i] == '\'')
                {
                    son = i + 1;
                    while (son < s.Length && (s[son] != '\'' || (son + 1 < s.Length && s[son + 1] == '\''))) son += s[son] == '\'' ? 2 : 1;
                    son = Math.Min(son + 1, s.Length);
                }
                else if (string.CompareOrdinal(s, i, "--", 0, 2) == 0 || string.CompareOrdinal(s, i, "/*", 0, 2) == 0)
                {
                    isaret = '\u0003';
                    bool satir = s[i] == '-';
                    son = s.IndexOf(satir ? "\n" : "*/", i + 2, StringComparison.Ordinal);
                    son = son < 0 ? s.Length : son + (satir ? 0 : 2);
                }
                if (son < 0) { sb.Append(s[i++]); continue; }
                sb.Append(isaret).Append(lit.Count).Append('\u0002');
                lit.Add(s.Substring(i, son - i));
                i = son;
            }
            return sb.ToString();
        }

        /// <summary>INSERT ... RETURNING cols INTO :a,:b: the INTO part goes, the row returned fills the parameters.</summary>
        static List<OracleParameter> Returning(ref string s, IList<OracleParameter> prm)
        {
            var donen = new List<OracleParameter>();
            s = Rx(s, @"\b(RETURNING\s+.+?)\s+INTO\s+(:\w+(?:\s*,\s*:\w+)*)", m =>
            {
                foreach (Match b in Regex.Matches(m.Groups[2].Value, @"\w+"))
                    donen.AddRange(prm.Where(p => p.ParameterName.Equals(b.Value, StringComparison.OrdinalIgnoreCase)).Take(1));
                return m.Groups[1].Value;
            });
            return donen;
        }

        /// <summary>INSERT ALL INTO t(c) VALUES(..) ... SELECT * FROM dual: one multi-row INSERT when every INTO
        /// names the same table and columns, else one INSERT per INTO.</summary>
        static string InsertAll(string s) => Rx(s, @"\bINSERT\s+ALL\s+((?:INTO\s+[\w.$#]+\s*\([^()]*\)\s*VALUES\s*" + Ic + @"\s*)+)SELECT\s[^;]*?\bFROM\s+DUAL\b", m =>
        {
            var into = Regex.Matches(m.Groups[1].Value, @"INTO\s+([\w.$#]+\s*\([^()]*\))\s*VALUES\s*(" + Ic + ")", I).Cast<Match>().ToList();
            string Hedef(Match x) => Regex.Replace(x.Groups[1].Value, @"\s", "").ToUpperInvariant();
            if (into.All(x => Hedef(x) == Hedef(into[0])))
                return "INSERT INTO " + into[0].Groups[1].Value + " VALUES " + string.Join(",", into.Select(x => x.Groups[2].Value));
            return string.Join("; ", into.Select(x => "INSERT INTO " + x.Groups[1].Value + " VALUES " + x.Groups[2].Value));
        });

        /// <summary>DELETE t [alias] without FROM. An alias with a WHERE becomes DELETE "a" FROM t "a"; an alias
        /// without WHERE (e.g. a COMMIT read as alias) is dropped.</summary>
        static string Delete(string s) => Rx(s, @"(?<!\bON\s+)\bDELETE\s+(?!FROM\b|ON\b)([\w.$#]+)(?:\s+(?!WHERE\b)([A-Za-z_]\w*))?(?=\s*(?:(WHERE\b)|;|$))", m =>
            m.Groups[2].Success && m.Groups[3].Success
                ? "DELETE \"" + m.Groups[2].Value + "\" FROM " + m.Groups[1].Value + " \"" + m.Groups[2].Value + "\""
                : "DELETE FROM " + m.Groups[1].Value);

        /// <summary>WITH -> WITH RECURSIVE when a CTE reads itself; its anchor's literal columns get wide types.</summary>
        static string With(string s)
        {
            foreach (Match w in Regex.Matches(s, @"\bWITH\s+", I).Cast<Match>().Reverse())
            {
                var duzelt = new List<(int bas, int uz, string yeni)>();
                int i = w.Index + w.Length;
                bool ozyineli = false;
                Match cte;
                while ((cte = new Regex(@"\G\s*([A-Za-z_]\w*)\s*(?:\([^()]*\))?\s*AS\s*\(", I).Match(s, i)).Success)
                {
                    int bas = cte.Index + cte.Length, son = Kapanis(s, bas - 1);
                    if (son < 0) break;
                    string govde = s.Substring(bas, son - bas), ad = Regex.Escape(cte.Groups[1].Value);
                    if (Regex.IsMatch(govde, @"\bUNION\b", I) && Regex.IsMatch(govde, @"(?:\bFROM|\bJOIN|,)\s*" + ad + @"\b", I))
                    {
                        ozyineli = true;
                        duzelt.Add((bas, govde.Length, Capa(govde)));
                    }
                    var virgul = new Regex(@"\G\s*,", I).Match(s, son + 1);
                    if (!virgul.Success) break;
                    i = virgul.Index + virgul.Length;
                }
                duzelt.Reverse();
                foreach (var d in duzelt) s = s.Remove(d.bas, d.uz).Insert(d.bas, d.yeni);
                if (ozyineli) s = s.Insert(w.Index + 4, " RECURSIVE");
            }
            return s;
        }

        static int Kapanis(string s, int ac)
        {
            for (int i = ac, d = 0; i < s.Length; i++)
                if (s[i] == '(') d++;
                else if (s[i] == ')' && --d == 0) return i;
            return -1;
        }

        /// <summary>Index of the first match of r at parenthesis depth 0, or -1.</summary>
        static int UstSeviye(string s, int bas, string desen)
        {
            var r = new Regex(@"\G" + desen, I);
            for (int i = bas, d = 0; i < s.Length; i++)
            {
                if (s[i] == '(') d++;
                else if (s[i] == ')') d--;
                else if (d == 0 && (i == 0 || !char.IsLetterOrDigit(s[i - 1])) && r.IsMatch(s, i)) return i;
            }
            return -1;
        }

        /// <summary>Anchor select list: numeric literal -> CAST(n AS DECIMAL(38,10)); string literal or ||
        /// expression -> CAST(x AS VARCHAR(4000)); an alias stays after the CAST.</summary>
        static string Capa(string govde)
        {
            var sec = Regex.Match(govde, @"^\s*SELECT\s+(?:DISTINCT\s+)?", I);
            int son = UstSeviye(govde, sec.Length, @"FROM\b");
            int birlik = UstSeviye(govde, 0, @"UNION\b");
            if (!sec.Success || son < 0 || (birlik >= 0 && birlik < son)) return govde;
            var ogeler = new List<string>();
            for (int i = sec.Length, d = 0, b = i; i <= son; i++)
            {
                if (i == son || (d == 0 && govde[i] == ',')) { ogeler.Add(govde.Substring(b, i - b)); b = i + 1; }
                else if (govde[i] == '(') d++;
                else if (govde[i] == ')') d--;
            }
            var yeni = ogeler.Select(o =>
            {
                string ic = o.Trim(), takma = "", tur = null;
                var t = Regex.Match(ic, @"^(.*?[^|+\-*/(,\s])\s+(?:AS\s+)?([A-Za-z_]\w*)$", I | RegexOptions.Singleline);
                if (t.Success) { ic = t.Groups[1].Value; takma = " " + t.Groups[2].Value; }
                if (Regex.IsMatch(ic, @"^-?\d+(\.\d+)?$")) tur = "DECIMAL(38,10)";
                else if (ic.Contains('\u0001') || ic.Contains("||")) tur = "VARCHAR(4000)";
                if (tur == null) return o;
                int bas = o.Length - o.TrimStart().Length;
                return o.Substring(0, bas) + "CAST(" + ic + " AS " + tur + ")" + takma + o.Substring(bas + o.Trim().Length);
            });
            return govde.Substring(0, sec.Length) + string.Join(",", yeni) + govde.Substring(son);
        }

        /// <summary>LOCK TABLE t IN ... MODE [WAIT n|NOWAIT]; inside a block -> GET_LOCK, released before the final END (OracleCommand frees it when the block fails).</summary>
        static string Lock(string s)
        {
            if (!Regex.IsMatch(s, @"\bBEGIN\b", I)) return s;
            var tablolar = new List<string>();
            s = Rx(s, @"\bLOCK\s+TABLE\s+([\w.$#]+)\s+IN\s+[\w\s]+?\s+MODE(?:\s+(NOWAIT)|\s+WAIT\s+(\d+))?\s*;", m =>
            {
                string t = m.Groups[1].Value, ad = "CONCAT(DATABASE(),'." + t + "')";
                tablolar.Add(ad);
                string bekle = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[2].Success ? "0" : "-1";
                return "IF GET_LOCK(" + ad + "," + bekle + ")=0 THEN SIGNAL SQLSTATE 'HY000' SET MESSAGE_TEXT='LOCK TABLE " + t + ": timeout'; END IF;";
            });
            if (tablolar.Count == 0) return s;
            var son = Regex.Match(s, @"\bEND\s*;?\s*$", I);
            return son.Success ? s.Insert(son.Index, string.Concat(tablolar.Select(t => "DO RELEASE_LOCK(" + t + "); "))) : s;
        }

        /// <summary>TYPE r IS RECORD (f ...); v r;  ->  v ROW(f ...);</summary>
        static string Kayit(string s)
        {
            foreach (Match m in Regex.Matches(s, @"\bTYPE\s+(\w+)\s+IS\s+RECORD\s*(" + Ic + @")\s*;", I).Cast<Match>().Reverse())
            {
                s = s.Remove(m.Index, m.Length);
                s = Regex.Replace(s, @"\b(\w+)\s+" + m.Groups[1].Value + @"\s*;", "$1 ROW" + m.Groups[2].Value + ";", I);
            }
            return s;
        }

        /// <summary>Types MariaDB lacks, constraint states, trigger REFERENCING.</summary>
        static string Ddl(string s)
        {
            s = Rx(s, @"\b(N?VARCHAR2|N?CHAR)\s*\(\s*(\d+)\s*(?:BYTE|CHAR)\s*\)", m => m.Groups[1].Value + "(" + m.Groups[2].Value + ")");
            s = Rx(s, @"\bNVARCHAR2\b|\bUROWID\b", m => "VARCHAR2");
            s = Rx(s, @"\bNCHAR(?=\s*\()", m => "CHAR");
            s = Rx(s, @"\bNCLOB\b", m => "CLOB");
            s = Rx(s, @"\bTIMESTAMP\s*(?:\(\s*(\d+)\s*\))?(\s*WITH\s+(?:LOCAL\s+)?TIME\s+ZONE\b)?", m =>
                m.Groups[1].Success || m.Groups[2].Success
                    ? "DATETIME(" + Math.Min(6, m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 6) + ")" : m.Value);
            s = Rx(s, @"\bFLOAT\s*\(\s*(\d+)\s*\)", m => int.Parse(m.Groups[1].Value) > 53 ? "DOUBLE" : m.Value);
            // InnoDB matches a foreign key only between DECIMALs of one precision (Oracle compares NUMBER values),
            // so integer ids of 10 to 17 digits take the 18 of the ids they point at.
            s = Rx(s, @"\bNUMBER\s*\(\s*1[0-7]\s*\)", m => "NUMBER(18)");
            s = Rx(s, @"\bENABLE\s+(?:NO)?VALIDATE\b", m => "");
            return Rx(s, @"\bREFERENCING(?:\s+(?:NEW|OLD|PARENT)\s+AS\s+\w+)+", m => "");
        }

        /// <summary>:X -> @X for an input parameter; an Output/InputOutput one is the session variable @p_X
        /// (":X :=" becomes "SET @p_X ="). Names that are no parameter (:NEW, :OLD) stay.</summary>
        static string Baglar(string s, IList<OracleParameter> prm, List<OracleParameter> donen) =>
            Regex.Replace(s, @"(?<![\w:@]):(\w+)(\s*:=)?", m =>
            {
                var p = prm.FirstOrDefault(x => !donen.Contains(x) && x.ParameterName.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (p == null) return m.Value;
                if (p.Direction == ParameterDirection.Input) return "@" + p.ParameterName + m.Groups[2].Value;
                return m.Groups[2].Success ? "SET @p_" + p.ParameterName + " =" : "@p_" + p.ParameterName;
            });
    }
}
