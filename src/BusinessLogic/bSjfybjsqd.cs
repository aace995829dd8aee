/*
 * Keeps one active request sheet per yhid, dyb, dybid and sqlx, with its item rows, and hands it
 * to callers as a JObject carrying an mxList array. SqdLoad reads the header with zt=0 and its
 * items with zt=0. SqdInit returns what SqdLoad finds; if it finds nothing, SqdInit writes a
 * numbered header and the template's items in one transaction and reads them back. SqdSave and
 * SqdPrint both begin with SqdInit, so either call creates a missing sheet. SqdSave then updates
 * or appends items, while SqdPrint only filters them in memory. All SQL is built as text, with
 * each value passed through SqlValue.Literal.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using DataModels;
using JDBGeneral;
using Newtonsoft.Json.Linq;

namespace BusinessLogic
{
    /// <summary>
    /// 申请单: 按模板为一次检查(dyb/dybid)开具, 项目在 sj_fybj_sqd_mx
    /// </summary>
    public class bSjfybjsqd
    {
        /// <summary>
        /// 取此检查已开的申请单; 没有则按模板开具(模板项目全部选中)
        /// </summary>
        public static JObject SqdInit(loginCzy czy, string sqlx, string grid, string daid, string dyb, string dybid, DateTime jdrq, string mkid, dm_xtgl_fybj_sqd mb)
        {
            // An existing active sheet is returned as it is, and mb and jdrq are then not used.
            JObject sqd = SqdLoad(czy.yhid, dyb, dybid, sqlx);
            if (sqd != null)
            {
                return sqd;
            }
            string sqdid = JImportData.GetTableid(czy.dwid);
            string djlsh = mkid + DateTime.Now.ToString("yyMMdd");
            object max = DbHelper.GetSingle("select MAX(CONVERT(bigint,sqdh)) from " + DbHelper._FN + ".dbo.sj_fybj_sqd where sqdh like " + SqlValue.Literal(djlsh + "%"));
            // Sheet numbers are prefix plus four digits, where the prefix is mkid followed by
            // today's yyMMdd. For prefix P, the first number is P0001. If the highest stored
            // number is P0041, read as a bigint, the next is P0042.
            string sqdh = max == null ? djlsh + "0001" : (Convert.ToInt64(max) + 1).ToString();
            ArrayList sqlList = new ArrayList();
            sqlList.Add("insert into " + DbHelper._FN + ".dbo.sj_fybj_sqd(yhid,sqdid,sqdh,dwid,mkid,mbid,mc,sqlx,grid,daid,dyb,dybid,jdrq,sqys,sqysid,sqrq,zt,last_modified) values("
                + string.Join(",", new object[] { czy.yhid, sqdid, sqdh, czy.dwid, mkid, mb.sqdid, mb.mc, sqlx, grid, daid, dyb, dybid, jdrq, czy.xm, czy.ryid, DateTime.Now, 0, DateTime.Now }.Select(SqlValue.Literal)) + ")");
            // Template names split on both the ASCII and the full-width comma, and empty pieces
            // are dropped. For example, "A,B，" gives two items with xh and zh 1 and 2, both
            // selected.
            string[] xmmc = (mb.xmmc ?? "").Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < xmmc.Length; i++)
            {
                sqlList.Add(MxAddSql(czy, sqdid, sqdh, i + 1, xmmc[i], i + 1, true));
            }
            // The header and its items go through one ExecuteSqlTran call. The reload then gives
            // the caller the stored rows, including each new mxid.
            DbHelper.ExecuteSqlTran(sqlList);
            return SqdLoad(czy.yhid, dyb, dybid, sqlx);
        }

        /// <summary>
        /// 保存申请单项目 mxList [{xmmc, xz, zh}]: 已有项目改选中与分组, 新项目加在后面
        /// </summary>
        public static JObject SqdSave(loginCzy czy, string sqlx, string grid, string daid, string dyb, string dybid, DateTime jdrq, string mkid, dm_xtgl_fybj_sqd mb, JArray mxList)
        {
            // Because this goes through SqdInit, saving to an inspection that has no sheet yet
            // first inserts the template items and only then applies mxList.
            JObject sqd = SqdInit(czy, sqlx, grid, daid, dyb, dybid, jdrq, mkid, mb);
            JArray mx = (JArray)sqd["mxList"];
            ArrayList sqlList = new ArrayList();
            // New items number on from the count of loaded items. With 3 loaded items and 2 new
            // names, the new items get xh 4 and 5.
            int xh = mx.Count;
            foreach (JObject item in mxList)
            {
                JToken old = null;
                foreach (JToken m in mx)
                {
                    // The loop does not stop at the first match, so the last item with the same
                    // name wins. mx is not updated here, so a new name repeated in mxList is
                    // inserted once per repeat.
                    if ((string)m["xmmc"] == (string)item["xmmc"])
                    {
                        old = m;
                    }
                }
                // A missing xz counts as selected. Otherwise only "1" or "true", in any case,
                // selects the item.
                bool xz = item["xz"] == null || item["xz"].ToString() == "1" || item["xz"].ToString().ToLower() == "true";
                if (old == null)
                {
                    xh++;
                    // A new item without zh takes its xh as its group.
                    sqlList.Add(MxAddSql(czy, (string)sqd["sqdid"], (string)sqd["sqdh"], xh, (string)item["xmmc"], item["zh"] == null ? xh : (int)item["zh"], xz));
                }
                else
                {
                    // An existing item without zh keeps its old group.
                    sqlList.Add("update " + DbHelper._FN + ".dbo.sj_fybj_sqd_mx set xz=" + SqlValue.Literal(xz) + ",zh=" + SqlValue.Literal(item["zh"] == null ? (int)old["zh"] : (int)item["zh"])
                        + ",last_modified=" + SqlValue.Literal(DateTime.Now) + " where yhid=" + SqlValue.Literal(czy.yhid) + " and mxid=" + SqlValue.Literal((string)old["mxid"]));
                }
            }
            // Each save records the current operator and time as the requester.
            sqlList.Add("update " + DbHelper._FN + ".dbo.sj_fybj_sqd set sqys=" + SqlValue.Literal(czy.xm) + ",sqysid=" + SqlValue.Literal(czy.ryid) + ",sqrq=" + SqlValue.Literal(DateTime.Now)
                + ",last_modified=" + SqlValue.Literal(DateTime.Now) + " where yhid=" + SqlValue.Literal(czy.yhid) + " and sqdid=" + SqlValue.Literal((string)sqd["sqdid"]));
            DbHelper.ExecuteSqlTran(sqlList);
            return SqdLoad(czy.yhid, dyb, dybid, sqlx);
        }

        /// <summary>
        /// 打印申请单: 只列选中的项目
        /// </summary>
        public static JObject SqdPrint(loginCzy czy, string sqlx, string grid, string daid, string dyb, string dybid, DateTime jdrq, string mkid, dm_xtgl_fybj_sqd mb)
        {
            // Printing also creates the sheet when it is missing. The filter below changes only
            // the returned object, not the stored items.
            JObject sqd = SqdInit(czy, sqlx, grid, daid, dyb, dybid, jdrq, mkid, mb);
            JArray mx = new JArray();
            foreach (JToken m in sqd["mxList"])
            {
                if ((bool)m["xz"])
                {
                    mx.Add(m);
                }
            }
            sqd["mxList"] = mx;
            return sqd;
        }

        /// <summary>
        /// Builds one insert string. Every call draws a fresh mxid, and each item starts with zt 0.
        /// </summary>
        private static string MxAddSql(loginCzy czy, string sqdid, string sqdh, int xh, string xmmc, int zh, bool xz)
        {
            return "insert into " + DbHelper._FN + ".dbo.sj_fybj_sqd_mx(yhid,mxid,sqdid,sqdh,dwid,xh,xmmc,zh,xz,zt,last_modified) values("
                + string.Join(",", new object[] { czy.yhid, JImportData.GetTableid(czy.dwid), sqdid, sqdh, czy.dwid, xh, xmmc, zh, xz, 0, DateTime.Now }.Select(SqlValue.Literal)) + ")";
        }

        private static JObject SqdLoad(string yhid, string dyb, string dybid, string sqlx)
        {
            // Returns null when no active header matches, which is the signal SqdInit uses to
            // create one.
            DataTable dt = DbHelper.Query("select top 1 * from " + DbHelper._FN + ".dbo.sj_fybj_sqd where yhid=" + SqlValue.Literal(yhid) + " and dyb=" + SqlValue.Literal(dyb)
                + " and dybid=" + SqlValue.Literal(dybid) + " and sqlx=" + SqlValue.Literal(sqlx) + " and zt=0").Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            JObject sqd = new JObject();
            foreach (DataColumn c in dt.Columns)
            {
                // Every header column is copied under its own name, with DBNull becoming a JSON
                // null.
                sqd.Add(c.ColumnName, dt.Rows[0][c] == DBNull.Value ? null : JToken.FromObject(dt.Rows[0][c]));
            }
            JArray mx = new JArray();
            foreach (DataRow row in DbHelper.Query("select mxid,xh,xmmc,zh,xz from " + DbHelper._FN + ".dbo.sj_fybj_sqd_mx where yhid=" + SqlValue.Literal(yhid) + " and sqdid="
                + SqlValue.Literal((string)sqd["sqdid"]) + " and zt=0 order by xh").Tables[0].Rows)
            {
                // Items come back in xh order and carry only these five fields.
                mx.Add(new JObject { { "mxid", row["mxid"].ToString() }, { "xh", Convert.ToInt32(row["xh"]) }, { "xmmc", row["xmmc"].ToString() }, { "zh", Convert.ToInt32(row["zh"]) }, { "xz", Convert.ToBoolean(row["xz"]) } });
            }
            sqd.Add("mxList", mx);
            return sqd;
        }
    }
}
