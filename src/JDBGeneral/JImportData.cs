/*
 * Supplies a process-wide key generator and a row_number paging query built on DbHelper.
 */
using System;
using System.Data;
using System.Threading;

namespace JDBGeneral
{
    public static class JImportData
    {
        /// <summary>
        /// Shared counter for GetTableid, advanced atomically so concurrent callers get distinct
        /// values.
        /// </summary>
        private static long _seq;

        /// <summary>
        /// 新记录主键: 单位号 + 时间 + 序号
        /// </summary>
        public static string GetTableid(string dwid)
        {
            // The suffix is the counter modulo 100000 padded to five digits, so counter 7 and
            // counter 100007 both give 00007; two calls in the same second with the same dwid
            // collide when their counters differ by a multiple of 100000.
            return dwid + DateTime.Now.ToString("yyMMddHHmmss") + (Interlocked.Increment(ref _seq) % 100000).ToString("00000");
        }

        /// <summary>
        /// 分页查询: fields 与 where 为分页过程的动态 SQL(单引号成对); 表0 为当页数据, 表1 为总数
        /// </summary>
        public static DataSet JGetDataSet(string key, string tables, string fields, int rowStart, int rowEnd, string sort, string order, string where)
        {
            // Doubled single quotes in fields and where are collapsed to one; tables, sort and
            // order are used as given.
            string f = fields.Replace("''", "'");
            string w = (where ?? "").Replace("''", "'");
            // With no sort, rows are ordered by key and order is ignored.
            string orderBy = string.IsNullOrEmpty(sort) ? key : sort + " " + order;
            // rowStart and rowEnd are inclusive 1-based positions, e.g. 11 and 20 return the
            // second page of ten, and each row also carries rownum_. w follows where 1=1, so it
            // must be empty or start with and.
            DataSet ds = DbHelper.Query("select * from (select row_number() over(order by " + orderBy + ") as rownum_, " + f + " from " + tables + " where 1=1 " + w + ") t where rownum_ between " + rowStart + " and " + rowEnd + " order by rownum_");
            // Copy detaches the count table from its own DataSet, since a DataTable can belong to
            // only one DataSet.
            DataTable total = DbHelper.Query("select count(*) from " + tables + " where 1=1 " + w).Tables[0].Copy();
            // Both Fill calls name their table Table, and adding a second table with the same name
            // would throw.
            total.TableName = "Table1";
            ds.Tables.Add(total);
            return ds;
        }
    }
}
