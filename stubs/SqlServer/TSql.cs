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
        private static readonly string[] StringFunctions = { "left", "right", "substring", "ltrim", "rtrim", "replace", "upper", "lower" };

        public static string Rewrite(string sql)
        {
            Match exec = Regex.Match(sql, @"^\s*exec(?:ute)?\s+(?:\w+\.dbo\.)?(\w+)(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
            {
                return Procedure(exec.Groups[1].Value, exec.Groups[2].Value);
            }
            sql = OutsideLiterals(sql, s => Regex.Replace(s, @"\b\w+\.dbo\.", ""));
            sql = Concat(sql);
            sql = OutsideLiterals(sql, s =>
            {
                s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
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
                string type = a[0].Trim().ToLowerInvariant();
                if (type.StartsWith("varchar") || type.StartsWith("nvarchar") || type == "text")
                {
                    return "cast(" + a[1] + " as text)";
                }
                if (type.Contains("int"))
                {
                    return "cast(" + a[1] + " as integer)";
                }
                if (type.StartsWith("decimal") || type.StartsWith("numeric") || type == "float")
                {
                    return "cast(" + a[1] + " as real)";
                }
                return a[1];
            });
            sql = Calls(sql, "left", a => "substr(" + a[0] + ",1," + a[1] + ")");
            sql = Calls(sql, "right", a => "substr(" + a[0] + ",-(" + a[1] + "))");
            sql = Calls(sql, "year", a => "cast(strftime('%Y'," + a[0] + ") as integer)");
            sql = Calls(sql, "month", a => "cast(strftime('%m'," + a[0] + ") as integer)");
            sql = Calls(sql, "fun_pub_getdqmc", a => "(select coalesce(nullif(cun,''),nullif(xiang,''),nullif(xian,''),nullif(shi,''),sheng) from dm_xtgl_xzdq where dqid=substr((" + a[0] + ")||'000000000000',1,12) limit 1)");
            sql = Calls(sql, "fun_pub_loadimg", a => "(select imgbase from sj_photo_img where yhid=" + a[0] + " and dyb=" + a[1] + " and dybid=" + a[2] + " and zt=0)");
            sql = Top(sql);
            return sql;
        }

        /// <summary>
        /// exec of a procedure: runs db/NAME.sql (SQLite SQL), whose line "-- params: @a, @b" names
        /// the parameters that the call's arguments fill in order.
        /// </summary>
        private static string Procedure(string name, string args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "db", name + ".sql")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            if (dir == null)
            {
                throw new InvalidOperationException("no procedure " + name);
            }
            string body = File.ReadAllText(Path.Combine(dir, "db", name + ".sql"));
            string call = "(" + args + ")";
            List<string> values = args.Trim().Length == 0 ? new List<string>() : Args(call, 0, call.Length - 1);
            string[] names = Regex.Match(body, @"--\s*params:(.*)").Groups[1].Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            body = Regex.Replace(body, @"^\s*--.*$", "", RegexOptions.Multiline);
            for (int i = 0; i < names.Length; i++)
            {
                string v = i < values.Count ? values[i].Trim() : "null";
                body = OutsideLiterals(body, s => Regex.Replace(s, Regex.Escape(names[i]) + @"\b", v.Replace("$", "$$")));
            }
            return body;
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
    }
}
