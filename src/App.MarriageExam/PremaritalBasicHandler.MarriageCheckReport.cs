/*
 * Builds one of four marriage-check statistics reports for the region the current operator is
 * allowed to see, and returns it as a data-grid JSON callback. Request values are first turned
 * into a shared SQL filter fragment (unit, year, month, quarter, date range, region). A switch on
 * the report code then appends an aggregate query that joins the basic-record table to the two
 * exam-record tables and the unit table. The query runs, and report header values are written into
 * every result row in C#. Errors only replace the message, and the response is always built from
 * strCode, strMsg and _json.
 */
using System;
using System.Web;
using System.Data;
using System.Text;
using AppInterFace;
using JGeneral;
using JDBGeneral;

namespace App.MarriageExam
{
    /// <summary>
    /// 婚检移易基本资料
    /// </summary>
    public partial class PremaritalBasicHandler : BzInterFace
    {
        #region 婚前医学检查统计报表
        /// <summary>
        /// 婚前医学检查统计报表
        /// </summary>
        public string GetMarriageCheckReport()
        {
            // Any failure is caught below: a non-numeric quarter, a bad date in rq, a null region
            // model field, or a database error. In that case only strMsg changes and the method
            // still returns a callback.
            try
            {
                // objStr collects the full SQL batch for the chosen report.
                StringBuilder objStr = new StringBuilder();
                // dmStr collects filter clauses, each starting with " and ". All four reports
                // paste it straight after "jbzl.zt=0", so every clause must stay valid in that
                // position.
                StringBuilder dmStr = new StringBuilder();

                //地区类型
                string dqlx = requst["dqlx"];
                //地区
                string dqid = requst["dqid"];
                //体检单位
                string tjdw = requst["tjdw"];
                //报表类型
                string bblx = requst["bblx"];
                //体检年份
                string nf = requst["tjnf"];
                //体检月份
                string yf = requst["tjyf"];
                //体检季度
                string jd = requst["tjjd"];
                //体检报表
                string bb = requst["tjbb"];

                //获取对应权限地区
                string sDqid = BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]);
                //对应地名
                string dqname = string.Empty;
                // The id from GetDqid is checked against the operator's permitted regions. When no
                // model comes back, sDqid keeps the GetDqid value and dqname stays empty, so
                // headers show no region name.
                var dq = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, sDqid);
                if (dq != null)
                {
                    sDqid = dq.dqid;
                    // A six-character id ending in "00" is cut to its first four characters. This
                    // widens the prefix match used in the LIKE filters, so "330100" becomes "3301"
                    // and also matches "330102…".
                    if (sDqid.Length == 6)
                    {
                        if (sDqid.Substring(sDqid.Length - 2, 2) == "00")
                        {
                            sDqid = sDqid.Substring(0, 4);
                        }
                    }
                    dqname = dq.shi;
                }
                // sDqid is escaped once here because it is concatenated unquoted into many LIKE
                // patterns below, including the mybb2 select list.
                sDqid = EscapeSqlLiteral(sDqid);

                // No "%" is appended to the unit id, unlike the region filters, so this LIKE
                // matches the unit value as a whole pattern.
                if (!string.IsNullOrEmpty(requst["tjdw"]))
                {
                    dmStr.Append(" and jbzl.dwid like '" + EscapeSqlLiteral(requst["tjdw"]) + "'");
                }
                if (!string.IsNullOrEmpty(nf))
                {
                    dmStr.Append(" and year(jbzl.cjrq) = '" + EscapeSqlLiteral(nf) + "'");
                }
                if (!string.IsNullOrEmpty(yf))
                {
                    dmStr.Append(" and month(jbzl.cjrq) = '" + EscapeSqlLiteral(yf) + "'");
                }
                if (!string.IsNullOrEmpty(jd))
                {
                    // Quarter jd is mapped to a month range: jd=1 gives 1..3, and jd=2 gives
                    // (2-1)*3+1=4 to 2*3=6. Convert.ToInt32 throws on non-numeric text, which
                    // lands in the catch. If month and quarter are both sent, both clauses apply
                    // together.
                    dmStr.Append(" and month(jbzl.cjrq) between " + ((Convert.ToInt32(jd) - 1) * 3 + 1) + " and " + (Convert.ToInt32(jd) * 3));
                }
                if (!string.IsNullOrEmpty(requst["rq"]))
                {
                    // rq holds "start,end". Split always yields at least one element, so the start
                    // is always read, though it is empty when rq begins with a comma. A missing
                    // end leaves jssj empty.
                    string kssj = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                    string jssj = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                    // Both bounds are formatted from DateTime values, so only yyyy-MM-dd text
                    // enters the SQL. The start is inclusive.
                    if (!string.IsNullOrEmpty(kssj))
                    { dmStr.Append(" and jbzl.cjrq>='" + (JGeneral.JString.GMTToLocal(kssj).ToString("yyyy-MM-dd")) + "'"); }
                    // One day is added and the comparison is "<", so the whole end day is
                    // included. End day D becomes cjrq < D+1.
                    if (!string.IsNullOrEmpty(jssj))
                    { dmStr.Append("  and jbzl.cjrq<'" + (JGeneral.JString.GMTToLocal(jssj).AddDays(1).ToString("yyyy-MM-dd")) + "'"); }
                }
                // dqlx picks which region columns must start with the region prefix. Any
                // unrecognised or missing value falls to the default, which filters by the
                // examining unit's region only.
                switch (dqlx)
                {
                    case "hkdz":
                        // Both the unprefixed and the n_-prefixed registered-address region
                        // columns must match, so one record qualifies only when both sides fall in
                        // the region.
                        dmStr.Append(" and  hkdz_dqid like '" + sDqid + "%'");
                        dmStr.Append(" and  n_hkdz_dqid like '" + sDqid + "%'");
                        break;
                    case "jtzz":
                        dmStr.Append(" and xzdz_dqid like '" + sDqid + "%'");
                        dmStr.Append(" and n_xzdz_dqid like '" + sDqid + "%'");
                        break;
                    // For each of the two column sets, at least one of current address, registered
                    // address or unit region must match. Both parenthesised groups must hold.
                    case "or":
                        dmStr.Append(" and (xzdz_dqid like '" + sDqid + "%' or hkdz_dqid like '" + sDqid + "%' or dwdm.dqid like '" + sDqid + "%')");
                        dmStr.Append(" and (n_xzdz_dqid like '" + sDqid + "%' or n_hkdz_dqid like '" + sDqid + "%' or dwdm.dqid like '" + sDqid + "%')");
                        break;
                    // Same grouping as "or", but every column in each group must start with the
                    // prefix, which is the strictest region filter.
                    case "and":
                        dmStr.Append(" and (xzdz_dqid like '" + sDqid + "%' and hkdz_dqid like '" + sDqid + "%' and dwdm.dqid like '" + sDqid + "%')");
                        dmStr.Append(" and (n_xzdz_dqid like '" + sDqid + "%' and n_hkdz_dqid like '" + sDqid + "%' and dwdm.dqid like '" + sDqid + "%')");
                        break;
                    default:
                        dmStr.Append(" and dwdm.dqid like '" + sDqid + "%'");
                        break;
                }

                // fbsx is the period label written into the tjsx column. The quarter check runs
                // last, so it wins over month when both are sent. With an empty year the label
                // starts with "年".
                string fbsx = nf + "年";
                if (!string.IsNullOrEmpty(yf)) fbsx = nf + "年" + yf + "月";
                if (!string.IsNullOrEmpty(jd)) fbsx = nf + "年" + jd + "季度";
                DataSet dataSet1 = new DataSet();

                // Only the four listed report codes produce output. Any other value skips all
                // queries, leaves _json as it was and leaves strCode and strMsg unchanged for the
                // callback.
                switch (bb)
                {
                    case "mybb1":
                        objStr.Append(" select ");
                        // With no GROUP BY, this aggregate returns exactly one row even when
                        // nothing matches. COUNT over a left-joined sjid counts only base records
                        // that have a matching exam row on that side.
                        objStr.Append("  count(bsxwn.sjid) as nhqbjrs,count(bsxwv.sjid) as vhqbjrs," +
                            "sum(case when bsxwn.hivzx='有' then 1 else 0 end ) as nhivzx, " +
                            "  sum(case when bsxwv.hivzx='有' then 1 else 0 end ) as vhivzx, " +
                            "  sum(case when bsxwn.hivsc is not null  then 1 else 0 end ) as nhivjcrs, sum(case when bsxwv.hivsc is not null  then 1 else 0 end ) as vhivjcrs,  " +
                            "  sum(case when bsxwn.hivscjg='阳性'  then 1 else 0 end ) as nhivyx, sum(case when bsxwv.hivscjg ='阳性'   then 1 else 0 end ) as vhivyx,  " +
                            "  sum(case when bsxwn.ygbmky_zx='有'  then 1 else 0 end ) as nygzx, sum(case when bsxwv.ygbmky_zx='有'   then 1 else 0 end ) as vygzx,  " +
                            "  sum(case when bsxwn.ygbmky_jg is not null  then 1 else 0 end ) as nygbmky, sum(case when bsxwv.ygbmky_jg is not null   then 1 else 0 end ) as vygbmky,  " +
                            "  sum(case when bsxwn.ygbmky_jg ='阳性'  then 1 else 0 end ) as nygbmkyyx, sum(case when bsxwv.ygbmky_jg ='阳性'   then 1 else 0 end ) as vygbmkyyx,  " +
                            "  sum(case when bsxwn.mdzx='有'  then 1 else 0 end ) as nmdzx, sum(case when bsxwv.mdzx='有'   then 1 else 0 end ) as vmdzx,  " +
                            "  sum(case when bsxwn.mdscjg is not null  then 1 else 0 end ) as nmdktjc, sum(case when bsxwv.mdscjg is not null   then 1 else 0 end ) as vmdktjc,  " +
                            "  sum(case when bsxwn.mdscjg ='阳性'  then 1 else 0 end ) as nmdscyx, sum(case when bsxwv.mdscjg ='阳性'   then 1 else 0 end ) as vmdscyx ");
                        // Exam rows join only when jclx is '婚检' and zt is 0. The inner join on the
                        // unit table drops base records whose unit is missing or has non-zero zt.
                        objStr.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                        objStr.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                        // The statement ends with ";" because a second SELECT follows in the same
                        // batch.
                        objStr.Append("  where  jbzl.zt=0   " + dmStr + "  ; ");
                        // This header SELECT becomes a second result table. Only Tables[0] is read
                        // below, and its header columns are filled from C# values, so tjsx there
                        // comes from fbsx rather than this year/month text.
                        objStr.Append(" select '" + EscapeSqlLiteral(dqname) + "' as dqmc, '" + EscapeSqlLiteral(currentOperator.dwmc) + "' as tbdw, '" + EscapeSqlLiteral(currentOperator.xm) + "' as tbr, '" + EscapeSqlLiteral(nf) + "' + '年' + '" + EscapeSqlLiteral(yf) + "' + '月' as tjsx, getdate() as tbrq");
                        dataSet1 = DbHelper.Query(objStr.ToString());

                        dataSet1.Dispose();
                        // Columns added by name alone hold text, so tbrq stores DateTime.Now
                        // converted to a string.
                        dataSet1.Tables[0].Columns.Add("dqmc");
                        dataSet1.Tables[0].Columns.Add("tbdw");
                        dataSet1.Tables[0].Columns.Add("tbr");
                        dataSet1.Tables[0].Columns.Add("tjsx");
                        dataSet1.Tables[0].Columns.Add("tbrq");
                        // Every result row gets the same header values. For the aggregate reports
                        // that is one row; for hjybb it is one row per day.
                        for (int i = 0; i < dataSet1.Tables[0].Rows.Count; i++)
                        {
                            dataSet1.Tables[0].Rows[i]["dqmc"] = dqname;
                            dataSet1.Tables[0].Rows[i]["tbdw"] = currentOperator.dwmc;
                            dataSet1.Tables[0].Rows[i]["tbr"] = currentOperator.xm;
                            dataSet1.Tables[0].Rows[i]["tjsx"] = fbsx;
                            dataSet1.Tables[0].Rows[i]["tbrq"] = DateTime.Now;
                        }
                        _json.Append(JString.DataTableToDataGrid(dataSet1.Tables[0]));
                        this.strCode = StatusCode._200;
                        this.strMsg = "数据获取成功！";
                        break;
                    // Uses only the bsxwv side of the exam data; the bsxwn join is left out
                    // entirely.
                    case "mybb2":
                        objStr.Append(" select ");
                        objStr.Append("  count(bsxwv.sjid) as cqbjyfs, sum(case when bsxwv.mdscjg is not null   then 1 else 0 end ) as mdjcyfs,");
                        objStr.Append("   sum(case when bsxwv.mdscjg ='阳性'   then 1 else 0 end ) as mdgryfs,");
                        objStr.Append("   sum(case when bsxwv.ygbmky_jg is not null   then 1 else 0 end ) as ygbmkyjcyfs,");
                        objStr.Append("   sum(case when bsxwv.ygbmky_jg='阳性'   then 1 else 0 end ) as ygbmkyyxyfs,");
                        objStr.Append("   sum(case when bsxwv.hivzx ='有'   then 1 else 0 end ) as hivzxs,");
                        objStr.Append("   sum(case when bsxwv.hivsc is not null  then 1 else 0 end ) as hivktjcs,");
                        objStr.Append("   sum(case when bsxwv.hivscjg='阳性'   then 1 else 0 end ) as hivyx,");
                        // hjs applies the registered-address prefix on its own, whatever dqlx
                        // chose, so it counts positives within the region even under the default
                        // unit-region filter.
                        objStr.Append("   sum(case when bsxwv.hivscjg='阳性' and jbzl.hkdz_dqid like '" + sDqid + "%'   then 1 else 0 end ) as hjs");
                        objStr.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                        objStr.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                        objStr.Append("  where  jbzl.zt=0   " + dmStr + "  ; ");
                        objStr.Append(" select '" + EscapeSqlLiteral(dqname) + "' as dqmc, '" + EscapeSqlLiteral(currentOperator.dwmc) + "' as tbdw, '" + EscapeSqlLiteral(currentOperator.xm) + "' as tbr, '" + EscapeSqlLiteral(nf) + "' + '年' + '" + EscapeSqlLiteral(yf) + "' + '月' as tjsx, getdate() as tbrq");
                        dataSet1 = DbHelper.Query(objStr.ToString());

                        dataSet1.Dispose();
                        dataSet1.Tables[0].Columns.Add("dqmc");
                        dataSet1.Tables[0].Columns.Add("tbdw");
                        dataSet1.Tables[0].Columns.Add("tbr");
                        dataSet1.Tables[0].Columns.Add("tjsx");
                        dataSet1.Tables[0].Columns.Add("tbrq");
                        for (int i = 0; i < dataSet1.Tables[0].Rows.Count; i++)
                        {
                            dataSet1.Tables[0].Rows[i]["dqmc"] = dqname;
                            dataSet1.Tables[0].Rows[i]["tbdw"] = currentOperator.dwmc;
                            dataSet1.Tables[0].Rows[i]["tbr"] = currentOperator.xm;
                            dataSet1.Tables[0].Rows[i]["tjsx"] = fbsx;
                            dataSet1.Tables[0].Rows[i]["tbrq"] = DateTime.Now;
                        }
                        _json.Append(JString.DataTableToDataGrid(dataSet1.Tables[0]));
                        this.strCode = StatusCode._200;
                        this.strMsg = "数据获取成功！";
                        break;
                    // Produces one aggregate row of paired n/v counts from both exam tables.
                    case "hjnbb":
                        objStr.Append(" select ");
                        // COUNT on grid columns counts base records where that column is non-null,
                        // not exam records.
                        objStr.Append("  count(jbzl.n_grid) as njhdjrs,count(jbzl.grid) as vjhdjrs, ");
                        objStr.Append("  count(bsxwn.sjid) as nhqyxjcrs,count(bsxwv.sjid) as vhqyxjcrs, ");
                        objStr.Append(" sum(case when bsxwn.hqwszx is not null then 1 else 0 end ) as nhqwszxrs, sum(case when bsxwv.hqwszx is not null then 1 else 0 end ) as vhqwszxrs,");
                        // SQL Server ignores trailing spaces when comparing strings, so the space
                        // inside '未见异常 ' does not change which rows are excluded.
                        objStr.Append("  sum( case when bsxwn.jcjg is not null and bsxwn.jcjg !='未见异常 ' then 1 else 0 end) as  njcjbrs, ");
                        objStr.Append("  sum( case when bsxwv.jcjg is not null and bsxwv.jcjg !='未见异常 ' then 1 else 0 end) as  vjcjbrs, ");
                        // Each category is a substring match on jcjg. One record can match several
                        // categories, so category totals may exceed the abnormal count.
                        objStr.Append(" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%指定传染病%' then 1 else 0 end) as  nzdcrbrs, ");
                        objStr.Append(" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%指定传染病%' then 1 else 0 end) as  vzdcrbrs, ");
                        // These two columns are fixed at zero so the result keeps a fixed column
                        // set.
                        objStr.Append(" 0 as  n_xbrs,0 as v_xbrs, ");
                        objStr.Append(" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%严重遗传性疾病%' then 1 else 0 end) as  nycxjbrs, ");
                        objStr.Append(" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%严重遗传性疾病%' then 1 else 0 end) as  vycxjbrs, ");
                        objStr.Append(" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%有关精神病%' then 1 else 0 end) as  nygjsbrs, ");
                        objStr.Append(" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%有关精神病%' then 1 else 0 end) as  vygjsbrs, ");
                        objStr.Append(" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%生殖系统疾病%' then 1 else 0 end) as  nszxtjbrs, ");
                        objStr.Append(" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%生殖系统疾病%' then 1 else 0 end) as  vszxtjbrs, ");
                        objStr.Append(" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%内科系统疾病%' then 1 else 0 end) as  nnkxtjbrs, ");
                        objStr.Append(" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%内科系统疾病%' then 1 else 0 end) as  vnkxtjbrs, ");
                        objStr.Append(" sum( case when bsxwn.yxyj is not null and bsxwn.jcjg is not null  then 1 else 0 end) as  nyxyjrs, ");
                        objStr.Append(" sum( case when bsxwv.yxyj is not null and bsxwv.jcjg is not null  then 1 else 0 end) as  vyxyjrs ");
                        objStr.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                        objStr.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                        objStr.Append("  where  jbzl.zt=0   " + dmStr + "  ; ");
                        objStr.Append(" select '" + EscapeSqlLiteral(dqname) + "' as dqmc, '" + EscapeSqlLiteral(currentOperator.dwmc) + "' as tbdw, '" + EscapeSqlLiteral(currentOperator.xm) + "' as tbr, '" + EscapeSqlLiteral(nf) + "' + '年' + '" + EscapeSqlLiteral(yf) + "' + '月' as tjsx, getdate() as tbrq");
                        dataSet1 = DbHelper.Query(objStr.ToString());

                        dataSet1.Dispose();
                        dataSet1.Tables[0].Columns.Add("dqmc");
                        dataSet1.Tables[0].Columns.Add("tbdw");
                        dataSet1.Tables[0].Columns.Add("tbr");
                        dataSet1.Tables[0].Columns.Add("tjsx");
                        dataSet1.Tables[0].Columns.Add("tbrq");
                        for (int i = 0; i < dataSet1.Tables[0].Rows.Count; i++)
                        {
                            dataSet1.Tables[0].Rows[i]["dqmc"] = dqname;
                            dataSet1.Tables[0].Rows[i]["tbdw"] = currentOperator.dwmc;
                            dataSet1.Tables[0].Rows[i]["tbr"] = currentOperator.xm;
                            dataSet1.Tables[0].Rows[i]["tjsx"] = fbsx;
                            dataSet1.Tables[0].Rows[i]["tbrq"] = DateTime.Now;
                        }
                        _json.Append(JString.DataTableToDataGrid(dataSet1.Tables[0]));
                        this.strCode = StatusCode._200;
                        this.strMsg = "数据获取成功！";
                        break;
                    case "hjybb":
                        // The outer query sums the per-day counts from both branches. A day that
                        // appears in both the n and v branch yields one combined row.
                        objStr.Append(" select");
                        objStr.Append(" rq");
                        objStr.Append(" ,sum(hqbj_rc) as hqbj_rc");
                        objStr.Append(" ,sum(yg_rc) as yg_rc");
                        objStr.Append(" ,sum(tp_rc) as tp_rc");
                        objStr.Append(" ,sum(hiv_rc) as hiv_rc");
                        objStr.Append(" ,sum(nkjb_rc) as nkjb_rc");
                        objStr.Append(" ,sum(kydzhpx_rc) as kydzhpx_rc");
                        objStr.Append(" ,sum(lgj_rc) as lgj_rc");
                        objStr.Append(" ,sum(kyfjh_rc) as kyfjh_rc");
                        objStr.Append(" ,sum(kyszdzl_rc) as kyszdzl_rc");
                        objStr.Append(" ,sum(szdjx_rc) as szdjx_rc");
                        objStr.Append(" ,sum(kyjsb_rc) as kyjsb_rc");
                        objStr.Append(" ,sum(kyycxjb_rc) as kyycxjb_rc");
                        objStr.Append(" ,sum(s50_rc) as s50_rc");
                        objStr.Append(" from(");
                        objStr.Append(" select");
                        // CONVERT style 23 turns the exam date into yyyy-mm-dd text, so grouping
                        // is per calendar day regardless of time of day.
                        objStr.Append("  CONVERT(varchar, bsxwn.jcrq, 23) as rq");
                        objStr.Append(" ,COUNT(bsxwn.sjid) as hqbj_rc");
                        // COUNT over CASE without ELSE counts only rows where the condition holds,
                        // because the other rows yield NULL.
                        objStr.Append(" ,COUNT(case when bsxwn.ygbmky_jg = '阳性' then bsxwn.sjid end) as yg_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.mdscjg = '阳性' then bsxwn.sjid end) as tp_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.hivscjg = '阳性' then bsxwn.sjid end) as hiv_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.jcjg like '%内科系统疾病%' then bsxwn.sjid end) as nkjb_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.dzh_px = '可疑' then bsxwn.sjid end) as kydzhpx_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.lqjjc = '阳性' then bsxwn.sjid end) as lgj_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.kyfjh = '可疑' then bsxwn.sjid end) as kyfjh_rc");
                        // These two counts exist only in the v branch. Zero placeholders keep both
                        // UNION ALL branches aligned column by column.
                        objStr.Append(" ,0 as kyszdzl_rc");
                        objStr.Append(" ,0 as szdjx_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.jsjb = '可疑' then bsxwn.sjid end) as kyjsb_rc");
                        objStr.Append(" ,COUNT(case when bsxwn.kycxjb is not null then bsxwn.sjid end) as kyycxjb_rc");
                        // Age is taken from n_nl in this branch and from nl in the v branch, each
                        // against the value 49.
                        objStr.Append(" ,COUNT(case when jbzl.n_nl > 49 then bsxwn.sjid end) as s50_rc ");
                        objStr.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                        objStr.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                        objStr.Append(" where  jbzl.zt=0   " + dmStr + " ");
                        objStr.Append(" group by CONVERT(varchar, bsxwn.jcrq, 23)");
                        // UNION ALL keeps both branches' rows, including a day present in both, so
                        // the outer SUM can add them together.
                        objStr.Append(" union all");
                        objStr.Append(" select");
                        objStr.Append(" CONVERT(varchar, bsxwv.jcrq, 23) as rq");
                        objStr.Append(" ,COUNT(bsxwv.sjid) as hqbj_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.ygbmky_jg = '阳性' then bsxwv.sjid end) as yg_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.mdscjg = '阳性' then bsxwv.sjid end) as tp_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.hivscjg = '阳性' then bsxwv.sjid end) as hiv_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.jcjg like '%内科系统疾病%' then bsxwv.sjid end) as nkjb_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.dzh_px = '可疑' then bsxwv.sjid end) as kydzhpx_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.lqjjc = '阳性' then bsxwv.sjid end) as lgj_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.kyfjh = '可疑' then bsxwv.sjid end) as kyfjh_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.szdzl is not null then bsxwv.sjid end) as kyszdzl_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.ydjc_szdjx is not null and bsxwv.ydjc_szdjx not like '%未见异常%'  then bsxwv.sjid end) as szdjx_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.jsjb = '可疑' then bsxwv.sjid end) as kyjsb_rc");
                        objStr.Append(" ,COUNT(case when bsxwv.kycxjb is not null then bsxwv.sjid end) as kyycxjb_rc");
                        objStr.Append(" ,COUNT(case when jbzl.nl > 49 then bsxwv.sjid end) as s50_rc");
                        objStr.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                        objStr.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                        objStr.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                        objStr.Append(" where  jbzl.zt=0   " + dmStr + "   ");
                        objStr.Append(" group by CONVERT(varchar, bsxwv.jcrq, 23)");
                        objStr.Append(" ) a");
                        // Base records with no exam row on a side group under a NULL date, and
                        // this filter drops that group.
                        objStr.Append(" where isnull(a.rq,'')!='' group by a.rq");
                        // Dates are yyyy-mm-dd text, so ascending text order is also
                        // chronological. This batch has no header SELECT, so Tables[0] is the only
                        // table.
                        objStr.Append(" order by a.rq asc;");
                        dataSet1 = DbHelper.Query(objStr.ToString());
                        dataSet1.Dispose();
                        dataSet1.Tables[0].Columns.Add("dqmc");
                        dataSet1.Tables[0].Columns.Add("tbdw");
                        dataSet1.Tables[0].Columns.Add("tbr");
                        dataSet1.Tables[0].Columns.Add("tjsx");
                        dataSet1.Tables[0].Columns.Add("tbrq");
                        for (int i = 0; i < dataSet1.Tables[0].Rows.Count; i++)
                        {
                            dataSet1.Tables[0].Rows[i]["dqmc"] = dqname;
                            dataSet1.Tables[0].Rows[i]["tbdw"] = currentOperator.dwmc;
                            dataSet1.Tables[0].Rows[i]["tbr"] = currentOperator.xm;
                            dataSet1.Tables[0].Rows[i]["tjsx"] = fbsx;
                            dataSet1.Tables[0].Rows[i]["tbrq"] = DateTime.Now;
                        }
                        _json.Append(JString.DataTableToDataGrid(dataSet1.Tables[0]));
                        this.strCode = StatusCode._200;
                        this.strMsg = "数据获取成功！";
                        break;

                }
            }
            catch (Exception ex)
            {
                // strCode is left as it was, so the callback pairs the earlier code with this
                // exception text after it passes through ReplaceAll.
                this.strMsg = JString.ReplaceAll(ex.Message);
            }
            // Both success and failure return through here, with the report JSON under the "data"
            // key. On failure that holds whatever _json held before.
            return JString.CallBackCode(this.strCode, this.strMsg, "data", _json.ToString());
        }
        #endregion

    }
}
