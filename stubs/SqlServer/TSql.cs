// Stand-in for SQL Server: rewrites the T-SQL that the program sends into SQLite's dialect.
// Only the forms the program's SQL uses are handled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer.StandIn
{
    public static class TSql
    {
        private static readonly string[] StringFunctions = { "left", "right" };

        public static string Rewrite(string sql)
        {
            sql = OutsideLiterals(sql, s => Regex.Replace(s, @"\b\w+\.dbo\.", ""));
            Match exec = Regex.Match(sql, @"^\s*exec\s+(\w+)\s*(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
            {
                return Procedure(exec.Groups[1].Value, exec.Groups[2].Value);
            }
            sql = Unpadded(sql);
            sql = Concat(sql);
            sql = OutsideLiterals(sql, s =>
            {
                s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
                // length counts trailing spaces, whereas SQL Server's LEN leaves them out.
                s = Regex.Replace(s, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
                // This gives text accurate to the second, while getdate gives a datetime value
                // with milliseconds.
                s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
                return Regex.Replace(s, @"\b(n?varchar)\s*\(\s*max\s*\)", "text", RegexOptions.IgnoreCase);
            });
            sql = Calls(sql, "convert", a =>
            {
                Match m = Regex.Match(a[0], @"^\s*(n?varchar|n?char)\s*\(\s*(\d+)\s*\)\s*$", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    return "substr(" + a[1] + ",1," + m.Groups[2].Value + ")";
                }
                if (a.Count > 2 && a[2].Trim() == "23")
                {
                    return "substr(" + a[1] + ",1,10)";
                }
                string type = a[0].Trim().ToLowerInvariant();
                if (type.StartsWith("varchar") || type.StartsWith("nvarchar") || type == "text")
                {
                    return "cast(" + a[1] + " as text)";
                }
                if (type.Contains("int"))
                {
                    return "cast(" + a[1] + " as integer)";
                }
                // Any other target type, such as datetime or decimal, leaves the expression
                // unchanged, while SQL Server converts it.
                return a[1];
            });
            sql = Calls(sql, "left", a => "substr(" + a[0] + ",1," + a[1] + ")");
            sql = Calls(sql, "right", a => "substr(" + a[0] + ",-(" + a[1] + "))");
            sql = Calls(sql, "year", a => "cast(strftime('%Y'," + a[0] + ") as integer)");
            sql = Calls(sql, "month", a => "cast(strftime('%m'," + a[0] + ") as integer)");
            sql = Calls(sql, "fun_pub_loadimg", a => "(select imgbase from sj_photo_img where yhid=" + a[0] + " and dyb=" + a[1] + " and dybid=" + a[2] + " and zt=0)");
            sql = Calls(sql, "fun_pub_getdqmc", a => "(select coalesce(nullif(cun,''),nullif(xiang,''),nullif(xian,''),nullif(shi,''),sheng) from dm_xtgl_xzdq where dqid=substr((" + a[0] + ")||'000000000000',1,12) and zt=0 limit 1)");
            sql = Top(sql);
            sql = DistinctNames(sql);
            return Dates(sql);
        }

        /// <summary>A date literal written by DateTime.ToString() (M/d/yyyy or yyyy/M/d) becomes 'yyyy-MM-dd HH:mm:ss', as SQL Server reads it.</summary>
        private static string Dates(string sql)
        {
            Regex date = new Regex(@"'(?:(\d{1,2})/(\d{1,2})/(\d{4})|(\d{4})/(\d{1,2})/(\d{1,2})) (\d{1,2}):(\d{2}):(\d{2})( [AP]M)?'");
            return date.Replace(sql, m =>
            {
                if (InLiteral(sql, m.Index)) return m.Value;
                int y = int.Parse(m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
                int mo = int.Parse(m.Groups[3].Success ? m.Groups[1].Value : m.Groups[5].Value);
                int d = int.Parse(m.Groups[3].Success ? m.Groups[2].Value : m.Groups[6].Value);
                int h = int.Parse(m.Groups[7].Value);
                if (m.Groups[10].Success) h = h % 12 + (m.Groups[10].Value == " PM" ? 12 : 0);
                return string.Format("'{0:0000}-{1:00}-{2:00} {3:00}:{4}:{5}'", y, mo, d, h, m.Groups[8].Value, m.Groups[9].Value);
            });
        }

        /// <summary>
        /// exec name 'a',b,...: the procedure's body is db/name.sql (SQLite SQL); its first line names
        /// the parameters in order (@p1, @p2, ...), which are replaced by the arguments.
        /// </summary>
        private static string Procedure(string name, string args)
        {
            string[] body = File.ReadAllLines(ProcedureFile(name));
            // Arguments are matched by position only, so a named argument such as @a=1 is
            // substituted as that whole text, whereas SQL Server binds it by name.
            List<string> values = args.Length == 0 ? new List<string>() : Args("(" + args + ")", 0, args.Length + 1);
            MatchCollection names = Regex.Matches(body[0], @"@\w+");
            string sql = string.Join("\n", body.Skip(1));
            for (int i = names.Count - 1; i >= 0; i--)
            {
                // A missing argument becomes null, whereas SQL Server uses the parameter's
                // declared default or reports that the parameter was not supplied.
                string value = i < values.Count ? values[i].Trim() : "null";
                sql = OutsideLiterals(sql, s => Regex.Replace(s, names[i].Value + @"\b", value.Replace("$", "$$")));
            }
            return sql;
        }

        private static string ProcedureFile(string name)
        {
            for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar)))
            {
                string file = Path.Combine(dir, "db", name + ".sql");
                if (File.Exists(file)) return file;
            }
            throw new FileNotFoundException("no procedure " + name);
        }

        /// <summary>
        /// SQL Server ignores trailing spaces when comparing strings: x = 'a ' becomes x = 'a' (not the values of an update's set).
        /// </summary>
        private static string Unpadded(string sql)
        {
            // Only a literal after the operator is trimmed, so a column value with trailing spaces
            // still compares unequal here, unlike in SQL Server.
            return Regex.Replace(sql, @"(!=|<>|=)(\s*)'([^']*?) +'", m => InLiteral(sql, m.Index) || InSet(sql, m.Index) ? m.Value : m.Groups[1].Value + m.Groups[2].Value + "'" + m.Groups[3].Value + "'");
        }

        private static bool InSet(string sql, int pos)
        {
            MatchCollection words = Regex.Matches(Regex.Replace(sql.Substring(0, pos), "'(?:[^']|'')*'", "''"), @"\b(set|where|on|when|and|or|having)\b", RegexOptions.IgnoreCase);
            return words.Count > 0 && words[words.Count - 1].Value.ToLowerInvariant() == "set";
        }

        /// <summary>Applies f to the parts of sql outside string literals.</summary>
        private static string OutsideLiterals(string sql, Func<string, string> f)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                int q = sql.IndexOf('\'', i);
                if (q < 0)
                {
                    sb.Append(f(sql.Substring(i)));
                    break;
                }
                sb.Append(f(sql.Substring(i, q - i)));
                int end = LiteralEnd(sql, q);
                sb.Append(sql, q, end - q);
                i = end;
            }
            return sb.ToString();
        }

        /// <summary>Index just past the literal that starts at q.</summary>
        private static int LiteralEnd(string sql, int q)
        {
            int j = q + 1;
            while (j < sql.Length)
            {
                if (sql[j] == '\'')
                {
                    if (j + 1 < sql.Length && sql[j + 1] == '\'')
                    {
                        j += 2;
                        continue;
                    }
                    return j + 1;
                }
                j++;
            }
            return sql.Length;
        }

        /// <summary>Index of the parenthesis that closes the one at open, skipping literals.</summary>
        private static int Close(string sql, int open)
        {
            int depth = 0;
            for (int j = open; j < sql.Length; j++)
            {
                char c = sql[j];
                if (c == '\'')
                {
                    j = LiteralEnd(sql, j) - 1;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth == 0)
                {
                    return j;
                }
            }
            return sql.Length - 1;
        }

        /// <summary>Top-level comma-separated arguments of the call whose parenthesis opens at open.</summary>
        private static List<string> Args(string sql, int open, int close)
        {
            List<string> args = new List<string>();
            int start = open + 1, depth = 0;
            for (int j = open + 1; j < close; j++)
            {
                char c = sql[j];
                if (c == '\'')
                {
                    j = LiteralEnd(sql, j) - 1;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    args.Add(sql.Substring(start, j - start));
                    start = j + 1;
                }
            }
            args.Add(sql.Substring(start, close - start));
            return args;
        }

        /// <summary>Replaces each call name(...) outside literals, innermost arguments first.</summary>
        private static string Calls(string sql, string name, Func<List<string>, string> f)
        {
            Regex call = new Regex(@"\b" + name + @"\s*\(", RegexOptions.IgnoreCase);
            int from = 0;
            while (true)
            {
                Match m = Next(sql, call, from);
                if (m == null)
                {
                    return sql;
                }
                int open = m.Index + m.Length - 1, close = Close(sql, open);
                List<string> args = Args(sql, open, close).Select(a => Calls(a, name, f)).ToList();
                string repl = f(args);
                sql = sql.Substring(0, m.Index) + repl + sql.Substring(close + 1);
                from = m.Index + repl.Length;
            }
        }

        /// <summary>The next match of re at or after from that is outside literals and not part of a longer name.</summary>
        private static Match Next(string sql, Regex re, int from)
        {
            for (Match m = re.Match(sql, from); m.Success; m = m.NextMatch())
            {
                if (!InLiteral(sql, m.Index) && (m.Index == 0 || (sql[m.Index - 1] != '.' && sql[m.Index - 1] != '_')))
                {
                    return m;
                }
            }
            return null;
        }

        private static bool InLiteral(string sql, int pos)
        {
            for (int j = 0; j < pos; j++)
            {
                if (sql[j] == '\'')
                {
                    j = LiteralEnd(sql, j) - 1;
                    if (j >= pos)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>'+' beside a string literal or a string function becomes '||'.</summary>
        private static string Concat(string sql)
        {
            StringBuilder sb = new StringBuilder(sql);
            for (int j = 0; j < sql.Length; j++)
            {
                if (sql[j] == '\'')
                {
                    j = LiteralEnd(sql, j) - 1;
                }
                else if (sql[j] == '+' && (StringBefore(sql, j) || StringAfter(sql, j)))
                {
                    int at = j + (sb.Length - sql.Length);
                    sb[at] = '|';
                    sb.Insert(at, "|");
                }
            }
            return sb.ToString();
        }

        private static bool StringBefore(string sql, int plus)
        {
            int k = plus - 1;
            while (k >= 0 && char.IsWhiteSpace(sql[k])) k--;
            if (k < 0) return false;
            if (sql[k] == '\'') return true;
            if (sql[k] != ')') return false;
            for (int open = k - 1; open >= 0; open--)
            {
                if (sql[open] == '(' && Close(sql, open) == k)
                {
                    return StringCall(sql, open, k);
                }
            }
            return false;
        }

        private static bool StringAfter(string sql, int plus)
        {
            int k = plus + 1;
            while (k < sql.Length && char.IsWhiteSpace(sql[k])) k++;
            if (k >= sql.Length) return false;
            if (sql[k] == '\'') return true;
            Match m = Regex.Match(sql.Substring(k), @"^\w+\s*\(");
            return m.Success && StringCall(sql, k + m.Length - 1, Close(sql, k + m.Length - 1));
        }

        /// <summary>Whether the call whose parenthesis opens at open gives a string.</summary>
        private static bool StringCall(string sql, int open, int close)
        {
            Match name = Regex.Match(sql.Substring(0, open), @"(\w+)\s*$");
            if (!name.Success) return false;
            string fn = name.Groups[1].Value.ToLowerInvariant();
            List<string> args = Args(sql, open, close);
            if (fn == "isnull" || fn == "ifnull") return args[args.Count - 1].Trim().StartsWith("'");
            if (fn == "convert") return Regex.IsMatch(args[0], @"^\s*n?(var)?char", RegexOptions.IgnoreCase);
            if (fn == "cast") return Regex.IsMatch(args[0], @"\bas\s+n?(var)?char", RegexOptions.IgnoreCase);
            return StringFunctions.Contains(fn);
        }

        /// <summary>select top N / top(N) becomes a limit at the end of that select.</summary>
        private static string Top(string sql)
        {
            Regex top = new Regex(@"\bselect\s+top\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
            while (true)
            {
                Match m = Next(sql, top, 0);
                if (m == null) return sql;
                int end = sql.Length;
                for (int open = m.Index - 1; open >= 0; open--)
                {
                    if (sql[open] == '(' && !InLiteral(sql, open) && Close(sql, open) > m.Index)
                    {
                        end = Close(sql, open);
                        break;
                    }
                }
                string body = sql.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd().TrimEnd(';');
                sql = sql.Substring(0, m.Index) + "select " + body + " limit " + m.Groups[1].Value + sql.Substring(end);
            }
        }
        /// <summary>
        /// In SQL Server an order by of a select distinct names its output columns; SQLite may read such a name
        /// as a column of another joined table, so a plain qualified column of the list gets its name as alias.
        /// </summary>
        private static string DistinctNames(string sql)
        {
            Regex distinct = new Regex(@"\bselect\s+distinct\s", RegexOptions.IgnoreCase);
            Match m = Next(sql, distinct, 0);
            if (m == null) return sql;
            int start = m.Index + m.Length, end = -1, depth = 0;
            for (int j = start; j < sql.Length && end < 0; j++)
            {
                char c = sql[j];
                if (c == '\'') j = LiteralEnd(sql, j) - 1;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && Regex.IsMatch(sql.Substring(j), @"^\sfrom\s", RegexOptions.IgnoreCase)) end = j;
            }
            if (end < 0) return sql;
            string list = "(" + sql.Substring(start, end - start) + ")";
            IEnumerable<string> items = Args(list, 0, list.Length - 1).Select(a => Regex.Replace(a, @"^(\s*\w+\.(\w+))\s*$", "$1 as $2"));
            return sql.Substring(0, start) + string.Join(",", items) + sql.Substring(end);
        }
    }
}
