/*
 * Turns a value into SQL literal text: null, DBNull and the null-date default give null, booleans
 * give 1 or 0, and strings, chars and Guids give a quoted string with each quote doubled.
 */
using System;
using System.Globalization;

namespace JDBGeneral
{
    /// <summary>
    /// 值转 SQL 字面量
    /// </summary>
    public static class SqlValue
    {
        public static string Literal(object v)
        {
            if (v == null || v == DBNull.Value)
            {
                return "null";
            }
            if (v is DateTime)
            {
                DateTime d = (DateTime)v;
                return d == eroStandComm.DefaultValue.DefaultValueForNullDate ? "null" : "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            }
            if (v is bool)
            {
                return (bool)v ? "1" : "0";
            }
            if (v is string || v is char || v is Guid)
            {
                return "'" + v.ToString().Replace("'", "''") + "'";
            }
            // Numbers and other values use the invariant culture, so 1.5m gives 1.5 whatever the
            // server's locale.
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
