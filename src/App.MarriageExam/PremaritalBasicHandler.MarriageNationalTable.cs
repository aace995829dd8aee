/*
 * Builds, stores and manages per-region marriage-exam report rows, switching on the request field
 * tjlb between build, search, save, delete, lock and read. The request fields become SQL filter
 * fragments first: region, household type and period for the aggregate query, plus a key made of
 * report type, grouping, region and period that matches saved rows in sj_gtb_hqbj. The instance
 * members requst and currentOperator supply input, and _json, strCode and strMsg collect output
 * for the JString.CallBackCode return. Main SQL runs in DbHelper transactions, while audit-log SQL
 * runs in Tasks started alongside them.
 */
using JDBGeneral;
using JGeneral;
using DataModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using System.Threading.Tasks;
using System.Collections;
using System.Web;
using AppInterFace;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace App.MarriageExam
{
    /// <summary>
    /// 基本资料相关Bz
    /// </summary>
    public partial class PremaritalBasicHandler : BzInterFace
    {
        #region  国统报表
        /// <summary>
        /// Runs one action per call and always returns through CallBackCode. An unrecognised tjlb
        /// runs no branch, so strCode and strMsg keep whatever values they already held and _json
        /// is returned unchanged.
        /// </summary>
        public string BuildMarriageReport()
        {
            // Any exception, including bad JSON, a failed date parse or a Substring on a short
            // dqid, is caught below. Its message goes into strMsg and strCode is left as it was.
            try
            {
                // Holds the SQL statements for one transaction. Save fills it across all records
                // and runs it once after the loop. Delete and lock clear it for each record, so
                // each record gets its own transaction.
                ArrayList arrList = new ArrayList();
                // Holds the audit-log SQL for delete and lock. It is cleared with arrList for each
                // record and copied before it is handed to a Task.
                ArrayList ListRz = new ArrayList();
                StringBuilder strSql = new StringBuilder();

                // tjlb picks the action below. dqlx picks which address column the region filter
                // uses.
                string tjlb = requst["tjlb"];//动作类别 build 生成表格 search查询表格 save保存表格
                string dqlx = requst["dqlx"];
                // JSON array of NationalTableRecord, read only by save, delete and lock.
                string data = requst["data"];
                // strwhere_e is appended to the bsxwn join and uses its n_-prefixed columns.
                // strwhere_n is appended to the bsxwv join and uses unprefixed columns. Each
                // filter below adds one AND clause to both strings.
                string strwhere_n = string.Empty;
                string strwhere_e = string.Empty;
                //老地区查询条件
                if (!string.IsNullOrEmpty(requst["dqid"]))
                {
                    // The request dqid is normalised by GetDqid, then looked up for the current
                    // user. If no district comes back, no region filter is added.
                    string strdqid = BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]);
                    AdminDistrict mxzdq = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, strdqid);
                    if (mxzdq != null)
                    {
                        strdqid = mxzdq.dqid;
                        // A six-digit id ending in "00" loses those two digits so the LIKE prefix
                        // covers every child region. For example, "410100" becomes "4101" and
                        // matches "410102...", while "410102" stays as it is.
                        if (strdqid.Length == 6)
                        {
                            if (strdqid.Substring(strdqid.Length - 2, 2) == "00")
                            {
                                strdqid = strdqid.Substring(0, 4);
                            }
                        }
                        // A dqlx other than hkdz or xzdz leaves both strings empty even when the
                        // district was found.
                        if (dqlx == "hkdz")
                        {
                            strwhere_e = @" and n_hkdz_dqid like '" + strdqid + "%'";
                            strwhere_n = @" and hkdz_dqid like '" + strdqid + "%'";
                        }
                        else if (dqlx == "xzdz")
                        {
                            strwhere_e = @" and n_xzdz_dqid like '" + strdqid + "%'";
                            strwhere_n = @" and xzdz_dqid like '" + strdqid + "%'";
                        }

                    }
                }
                //户口性质查询条件
                if (requst["hkxz"] == "nc")
                {
                    strwhere_e = strwhere_e + @" and n_hkxz like '农村%'";
                    strwhere_n = strwhere_n + @" and  hkxz  like '农村%'";
                }
                else if (requst["hkxz"] == "cs")
                {
                    strwhere_e = strwhere_e + @" and n_hkxz like '城市%'";
                    strwhere_n = strwhere_n + @" and hkxz   like '城市%'";
                }
                //统计户籍条件
                if (requst["tjhj"] == "bxian")
                {
                    strwhere_e = strwhere_e + @" and  n_hkdz_dqid like '" + currentOperator.dqid.Substring(0, 6) + "%'";
                    strwhere_n = strwhere_n + @" and  hkdz_dqid   like '" + currentOperator.dqid.Substring(0, 6) + "%'";
                }
                else if (requst["tjhj"] == "bxianw")
                {
                    strwhere_e = strwhere_e + @" and n_hkdz_dqid not  like '" + currentOperator.dqid.Substring(0, 6) + "%'";
                    strwhere_n = strwhere_n + @" and  hkdz_dqid  not  like '" + currentOperator.dqid.Substring(0, 6) + "%'";
                }
                else if (requst["tjhj"] == "bshi")
                {
                    strwhere_e = strwhere_e + @" and n_hkdz_dqid like '" + currentOperator.dqid.Substring(0, 4) + "%'";
                    strwhere_n = strwhere_n + @" and  hkdz_dqid like '" + currentOperator.dqid.Substring(0, 4) + "%'";
                }
                else if (requst["tjhj"] == "bshiw")
                {
                    strwhere_e = strwhere_e + @" and n_hkdz_dqid not  like '" + currentOperator.dqid.Substring(0, 4) + "%'";
                    strwhere_n = strwhere_n + @" and  hkdz_dqid not  like '" + currentOperator.dqid.Substring(0, 4) + "%'";
                }

                //时间查询条件
                string nf = string.Empty;
                // The period inputs are used twice: as numeric SQL filters for build, and as
                // quoted key values for save.
                string tjnf = requst["tjnf"];
                string tjyf = requst["tjyf"];
                string tjjd = requst["tjjd"];
                string bblx = requst["bblx"];
                // ToSqlNumber keeps only values that parse as int, so a non-numeric tjnf is
                // written as the SQL literal null. An unknown bblx leaves nf empty, so build
                // applies no period filter.
                if (bblx == "nbb")
                {
                    nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + "";
                }
                else if (bblx == "ybb")
                {
                    nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + " and month(jbzl.cjrq)=" + ToSqlNumber(tjyf) + "";
                }
                else if (bblx == "jbb")
                {
                    // A quarter maps to a three-month range, for example tjjd "3" gives months 7
                    // to 9. Any other tjjd leaves nf empty, so no period filter is applied.
                    if (tjjd == "1")
                    {
                        nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + " and month(jbzl.cjrq)>=1 and month(jbzl.cjrq)<=3";
                    }
                    else if (tjjd == "2")
                    {
                        nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + " and month(jbzl.cjrq)>=4 and month(jbzl.cjrq)<=6";
                    }
                    else if (tjjd == "3")
                    {
                        nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + " and month(jbzl.cjrq)>=7 and month(jbzl.cjrq)<=9";
                    }
                    else if (tjjd == "4")
                    {
                        nf = @" and year(jbzl.cjrq)=" + ToSqlNumber(tjnf) + " and month(jbzl.cjrq)>=10 and month(jbzl.cjrq)<=12";
                    }
                }
                //统计方式条件
                string tjfs = requst["tjfs"];
                // dqwh is the GROUP BY clause and strdqid_n is the matching select list. Both use
                // the same LEFT(dwdm.dqid, n), so the selected region name and code are built only
                // from the grouped expression.
                string dqwh = "";
                string strdqid_n = "";
                // Prefix lengths are 4, 6, 9 and 12. Only the city level pads with '00' to get a
                // six-digit code, for example a unit dqid starting "4101" groups as "410100". Any
                // other tjfs leaves both strings empty.
                if (tjfs == "shi")
                {
                    dqwh = "group by LEFT(dwdm.dqid,4)";
                    strdqid_n = "" + DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,4)+'00') as dqmc,LEFT(dwdm.dqid,4)+'00' as dqid";
                }
                else if (tjfs == "xian")
                {
                    dqwh = "group by LEFT(dwdm.dqid,6)";
                    strdqid_n = "" + DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,6)) as dqmc,LEFT(dwdm.dqid,6) as dqid";
                }
                else if (tjfs == "xiang")
                {
                    dqwh = "group by LEFT(dwdm.dqid,9)";
                    strdqid_n = "" + DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,9)) as dqmc,LEFT(dwdm.dqid,9) as dqid";
                }
                else if (tjfs == "cun")
                {
                    dqwh = "group by LEFT(dwdm.dqid,12)";
                    strdqid_n = "" + DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,12)) as dqmc,LEFT(dwdm.dqid,12) as dqid";
                }
                // Produces one row per region group with e1 to e24. e1 to e12 count bsxwn exam
                // rows and e13 to e24 repeat the same measures on bsxwv. count(sjid) counts only
                // rows where the left join found a match.
                if (tjlb == "build")
                {

                    strSql.Append(" select ");
                    // e1 and e2 are the same count. e3 counts rows with zxzdjg set.
                    strSql.Append(@" " + strdqid_n + ", count(bsxwn.sjid) as e1,count(bsxwn.sjid) as e2,sum( case when bsxwn.zxzdjg is not null then 1 else 0 end) as  e3, ");
                    // e4 counts rows with hqwszx set. e5 counts rows whose jcjg is set and differs
                    // from the quoted literal.
                    strSql.Append(@" sum( case when bsxwn.hqwszx is not null then 1 else 0 end) as  e4, sum( case when bsxwn.jcjg is not null and bsxwn.jcjg !='未见异常 ' then 1 else 0 end) as  e5, ");
                    // e6 and e8 to e11 each match one keyword in jcjg. A result that contains
                    // several keywords is counted in each matching column. e7 and e19 are always
                    // the constant 0.
                    strSql.Append(@" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%指定传染病%' then 1 else 0 end) as  e6, ");
                    strSql.Append(@" 0 as  e7,sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%严重遗传性疾病%' then 1 else 0 end) as  e8, ");
                    strSql.Append(@" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%有关精神病%' then 1 else 0 end) as  e9, ");
                    strSql.Append(@" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%生殖系统疾病%' then 1 else 0 end) as  e10, ");
                    strSql.Append(@" sum( case when bsxwn.jcjg is not null and bsxwn.jcjg  like '%内科系统疾病%' then 1 else 0 end) as  e11, ");
                    // e12 and e24 need both yxyj and jcjg to be set.
                    strSql.Append(@" sum( case when bsxwn.yxyj is not null and bsxwn.jcjg is not null  then 1 else 0 end) as  e12, ");

                    strSql.Append(@" count(bsxwv.sjid) as e13,count(bsxwv.sjid) as e14,sum( case when bsxwv.zxzdjg is not null then 1 else 0 end) as  e15, ");
                    strSql.Append(@" sum( case when bsxwv.hqwszx is not null then 1 else 0 end) as  e16, sum( case when bsxwv.jcjg is not null and bsxwv.jcjg !='未见异常 ' then 1 else 0 end) as  e17, ");
                    strSql.Append(@" sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%指定传染病%' then 1 else 0 end) as  e18, ");
                    strSql.Append(@" 0 as  e19,sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%严重遗传性疾病%' then 1 else 0 end) as  e20, ");
                    strSql.Append(@"sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%有关精神病%' then 1 else 0 end) as  e21, ");
                    strSql.Append(@"sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%生殖系统疾病%' then 1 else 0 end) as  e22, ");
                    strSql.Append(@"sum( case when bsxwv.jcjg is not null and bsxwv.jcjg  like '%内科系统疾病%' then 1 else 0 end) as  e23, ");
                    strSql.Append(@"sum( case when bsxwv.yxyj is not null and bsxwv.jcjg is not null  then 1 else 0 end) as  e24  ");
                    // The exam tables are left-joined with their filters in the ON clause. Region,
                    // household and hkdz filters therefore only decide which exam rows are
                    // counted; they never drop jbzl rows. The inner join to dwdm drops jbzl rows
                    // without an active unit, and the grouping uses the unit's dqid.
                    strSql.Append(@" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                    strSql.Append(@" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0 " + strwhere_e + "   ");
                    strSql.Append(@" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0 " + strwhere_n + " ");
                    strSql.Append(@" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                    // Only active jbzl rows (zt=0) are counted. The period filter is applied to
                    // jbzl.cjrq, not to the exam rows.
                    strSql.Append(@"  where  jbzl.zt=0    " + nf + "    ");
                    strSql.Append(dqwh + "");
                    DataSet ds = DbHelper.Query(strSql.ToString());
                    ds.Dispose();
                    // The grid JSON goes into _json. The return trims any trailing comma.
                    _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                    strCode = StatusCode._200;
                    strMsg = "数据生成成功！";
                }
                else if (tjlb == "search")
                {
                    // Lists active saved rows, numbered newest first by cjrq. Extra conditions
                    // come from GtbHqbjBuildStrWhere.
                    string sqlstr = @"select  row_number() over(order by cjrq desc) as xh, * from " + DbHelper._FN + ".dbo.sj_gtb_hqbj gtb where zt=0 " + GtbHqbjBuildStrWhere() + "";
                    DataSet ds = DbHelper.Query(sqlstr);
                    ds.Dispose();
                    _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功！";
                }
                else if (tjlb == "save")
                {

                    // A JSON "null" gives a null list, and Count then throws. Like other
                    // exceptions, that ends in the outer catch.
                    List<NationalTableRecord> listGtb = JsonConvert.DeserializeObject<List<NationalTableRecord>>(data);

                    // An empty array only sets the message and leaves strCode unchanged.
                    if (listGtb.Count > 0)
                    {
                        foreach (NationalTableRecord _gtb in listGtb)
                        {
                            // A per-record key used to find an existing unlocked row with the same
                            // report type, grouping, region and period. When the district lookup
                            // fails, only the period parts are in the key.
                            string strwhere_gtb = string.Empty;
                            //生成的外键对地区进行查询，因为插入的地区id都是户籍的
                            string dqid_h = BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]);
                            AdminDistrict mxzdq_h = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, dqid_h);

                            if (mxzdq_h != null)
                            {
                                // bblx and tjfs are escaped, while the dqid comes from the
                                // district model.
                                strwhere_gtb = strwhere_gtb + " and dl='" + EscapeSqlText(bblx) + "' and lx='" + EscapeSqlText(tjfs) + "' and dqid='" + mxzdq_h.dqid + "'";
                            }

                            if (bblx == "nbb")
                            {
                                // For a monthly report the month goes in jd; for a quarterly
                                // report the quarter goes in jd.
                                strwhere_gtb = strwhere_gtb + " and nf='" + EscapeSqlText(tjnf) + "'";
                            }
                            else if (bblx == "ybb")
                            {
                                strwhere_gtb = strwhere_gtb + " and nf='" + EscapeSqlText(tjnf) + "' and jd='" + EscapeSqlText(tjyf) + "'";
                            }
                            else if (bblx == "jbb")
                            {
                                strwhere_gtb = strwhere_gtb + " and nf='" + EscapeSqlText(tjnf) + "' and jd='" + EscapeSqlText(tjjd) + "'";
                            }

                            //生成的外键对地区进行查询，因为插入的地区id都是户籍的
                            string dqid_s = BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]);
                            AdminDistrict mxzdq_s = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, dqid_s);
                            if (mxzdq_s != null)
                            {
                                _gtb.xzdqid = mxzdq_s.xzdqid;
                                _gtb.dqid =  mxzdq_s.dqid;
                                _gtb.dqid_sj = mxzdq_s.dqid;
                                _gtb.dqmc = mxzdq_s.dqfhmc;
                                _gtb.dqfhjc = mxzdq_s.dqfhmc;
                            }

                            // The period, report type and filter choices come from the request,
                            // not the client row. e25 to e32 are always reset to 0.
                            _gtb.dwid = currentOperator.dwid;//单位代码
                            _gtb.nf = tjnf;//统计年份
                            _gtb.dl = bblx;//表格类型：年月季报表
                            _gtb.jzfl = requst["hkxz"];//居住分类
                            _gtb.cxfl = requst["tjfs"];//查询分类 城乡
                            _gtb.hklb = requst["tjhj"];//户口类别
                            _gtb.e25 = 0; _gtb.e26 = 0; _gtb.e27 = 0; _gtb.e28 = 0; _gtb.e29 = 0; _gtb.e30 = 0; _gtb.e31 = 0; _gtb.e32 = 0;
                            // For a yearly report jd is not set here, so it keeps the deserialized
                            // value. A null jd adds nothing to mc.
                            if (bblx == "ybb")
                            { _gtb.jd = tjyf; }
                            else if (bblx == "jbb")
                            { _gtb.jd = tjjd; }
                            // mc is built as dqmc, then the year, then 年, then jd, then the raw
                            // bblx code. For example, dqmc "A", year "N", jd "3" and bblx "jbb"
                            // give "AN年3jbb".
                            _gtb.mc = _gtb.dqmc + tjnf + "年" + _gtb.jd + bblx + "";

                            // A record without sjid is new. It gets a generated sjid, creator
                            // fields from the operator, and sd false with zt 0. Its insert SQL is
                            // queued for the transaction after the loop.
                            if (string.IsNullOrEmpty(_gtb.sjid))
                            {
                                _gtb.yhid = currentOperator.yhid;
                                _gtb.sjid = JImportData.GetTableid(currentOperator.dwid);
                                _gtb.tbr = currentOperator.xm;
                                _gtb.dwfzw = currentOperator.xm;
                                _gtb.tbdw = currentOperator.dwmc;
                                _gtb.bcrq = DateTime.Now;
                                _gtb.sd = false;
                                _gtb.sjjb = currentOperator.czyjb;
                                _gtb.sjjbmc = currentOperator.czyjbmc;
                                _gtb.zt =0;
                                _gtb.bbh = DateTime.Now;
                                _gtb.cjczyid = currentOperator.czyid;
                                _gtb.cjrq = DateTime.Now;
                                _gtb.cjczyxm = currentOperator.xm;
                                _gtb.last_modified = DateTime.Now;
                                _gtb.tb_ysc = false;//是否已同步
                                arrList.Add(BusinessLogic.bSjgtbhqbj.AddSql(_gtb));

                                // The audit log is written in its own transaction on a Task
                                // started right away. That Task does not wait for the main
                                // transaction. Its failures go only to WriteExcption and do not
                                // change the response.
                                var _rt = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(new ArrayList { BusinessLogic.NationalTableLogWriter.WrieteRzSql(_gtb, currentOperator, "add", "婚检国统表新增") });
                                    }
                                    catch (Exception ex)
                                    {
                                        BusinessLogic.bRzexcption.WriteExcption("hqbjAdd", ex, currentOperator);
                                    }
                                });
                               _rt.Start();
                            }
                            else
                            {
                                // Looks for an unlocked row (sd=0) from the same unit and filler
                                // name that matches the key. A hit takes the first branch only
                                // when the incoming record has sd true and fgsj is "1".
                                object ob = DbHelper.GetSingle("select top(1) sjid from " + DbHelper._FN + ".dbo.sj_gtb_hqbj where zt=0 and sd=0 and dwid='" + currentOperator.dwid + "' and tbr='" + currentOperator.xm + "' " + strwhere_gtb + "");
                                // Both update branches build the same update and log. With fgsj
                                // "1" a record is always updated. Otherwise it is updated only
                                // when the stored row is missing or unlocked; the ?. makes a
                                // missing row pass. A record that is locked in the database
                                // without fgsj is skipped without any message.
                                if (ob != null && _gtb.sd == true && requst["fgsj"] == "1")
                                {
                                    _gtb.yhid = currentOperator.yhid;
                                    _gtb.dwid = currentOperator.dwid;
                                    _gtb.gxczyxm = currentOperator.xm;//更新人，更新日期
                                    _gtb.gxrq = DateTime.Now;
                                    _gtb.last_modified = DateTime.Now;
                                    arrList.Add(BusinessLogic.bSjgtbhqbj.UpdateSql(_gtb));
                                    var _rt = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(new ArrayList { BusinessLogic.NationalTableLogWriter.WrieteRzSql(_gtb, currentOperator, "edit", "孕优国统表修改") });
                                        }
                                        catch (Exception ex)
                                        {
                                            BusinessLogic.bRzexcption.WriteExcption("yqgtbEdit", ex, currentOperator);
                                        }
                                    });
                                    _rt.Start();
                                }
                                else if (requst["fgsj"] == "1" || BusinessLogic.bSjgtbhqbj.GetModel(currentOperator.yhid, _gtb.sjid)?.sd != true)
                                {
                                    _gtb.yhid = currentOperator.yhid;
                                    _gtb.dwid = currentOperator.dwid;
                                    _gtb.gxczyxm = currentOperator.xm;//更新人，更新日期
                                    _gtb.gxrq = DateTime.Now;
                                    _gtb.last_modified = DateTime.Now;
                                    arrList.Add(BusinessLogic.bSjgtbhqbj.UpdateSql(_gtb));
                                    var _rt = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(new ArrayList { BusinessLogic.NationalTableLogWriter.WrieteRzSql(_gtb, currentOperator, "edit", "孕优国统表修改") });
                                        }
                                        catch (Exception ex)
                                        {
                                            BusinessLogic.bRzexcption.WriteExcption("yqgtbEdit", ex, currentOperator);
                                        }
                                    });
                                    _rt.Start();
                                }

                            }
                        }
                        // All queued inserts and updates run in one transaction. The success
                        // message is set only if this call returns without throwing.
                        DbHelper.ExecuteSqlTran(arrList);
                        strMsg = "数据提交成功！";
                        strCode = StatusCode._200;

                    }
                    else
                    {

                        strMsg = "未选择任何行！";

                    }

                }
                else if (tjlb == "delete")
                {
                    // Empty data does nothing and leaves strCode unchanged. Each record is handled
                    // in its own transaction, so strMsg and strCode report the last record
                    // processed.
                    if (!string.IsNullOrEmpty(data))
                    {
                        List<NationalTableRecord> listGtb = JsonConvert.DeserializeObject<List<NationalTableRecord>>(data);
                        NationalTableRecord gtb = new NationalTableRecord();
                        foreach (NationalTableRecord _hqbj in listGtb)
                        {
                            if (!string.IsNullOrEmpty(_hqbj.sjid))
                            {
                                gtb = BusinessLogic.bSjgtbhqbj.GetModel(currentOperator.yhid, _hqbj.sjid);
                                if (gtb != null)
                                {
                                    // Only unlocked rows can be deleted. Deletion is soft: zt is
                                    // set to 1 and the deleter fields are filled in.
                                    if (gtb.sd == false)
                                    {
                                        gtb.yhid = currentOperator.yhid;
                                        gtb.zt = 1;
                                        gtb.scczyxm = currentOperator.xm;
                                        gtb.scczyid = currentOperator.ryid;
                                        gtb.scrq = DateTime.Now;
                                        // Clearing both lists keeps statements from an earlier
                                        // record out of this record's transaction.
                                        ListRz.Clear(); arrList.Clear();
                                        ListRz.Add(BusinessLogic.NationalTableLogWriter.WrieteRzSql(gtb, currentOperator, "delete", "婚检国统表删除"));

                                        arrList.Add(BusinessLogic.bSjgtbhqbj.UpdateSql(gtb));
                                        // ExecuteSqlTranVal returns a bool and may write strMsg.
                                        // Only when it returns true does the code run arrList
                                        // again through ExecuteSqlTran, set the success message
                                        // and queue the log.
                                        if (DbHelper.ExecuteSqlTranVal(arrList, ref strMsg))
                                        {
                                            DbHelper.ExecuteSqlTran(arrList);
                                            strMsg = "数据删除成功";
                                            strCode = StatusCode._200;
                                            // The Task gets its own copy because ListRz is cleared
                                            // for the next record before the Task may run.
                                            ArrayList _rz = new ArrayList(ListRz);
                                            var _rt = new Task(() =>
                                            {
                                                try
                                                {
                                                    if (_rz.Count > 0)
                                                    {
                                                        DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("hqbjgtbDelete", ex, currentOperator);
                                                }
                                            });
                                            _rt.Start();
                                        }
                                    }
                                    else
                                    {
                                        strMsg = "已锁定数据不能删除！";
                                    }
                                }
                                else
                                {
                                    strMsg = "未找到对应的数据";
                                }

                            }
                            else
                            {
                                strMsg = "未找到对应的数据";
                            }
                        }

                    }

                }
                else if (tjlb == "lock")
                {

                    // Toggles the lock flag sd for each row: locked rows are unlocked and all
                    // others are locked. Both directions log with the action "lock".
                    if (!string.IsNullOrEmpty(data))
                    {
                        List<NationalTableRecord> listGtb = JsonConvert.DeserializeObject<List<NationalTableRecord>>(data);
                        NationalTableRecord old = new NationalTableRecord();
                        foreach (NationalTableRecord _hqbj in listGtb)
                        {
                            if (!string.IsNullOrEmpty(_hqbj.sjid))
                            {
                                old = BusinessLogic.bSjgtbhqbj.GetModel(currentOperator.yhid, _hqbj.sjid);
                                if (old != null)
                                {
                                    if (old.sd == true)//已锁定
                                    {
                                        old.yhid = currentOperator.yhid;
                                        old.sd = false;
                                        ListRz.Clear(); arrList.Clear();
                                        ListRz.Add(BusinessLogic.NationalTableLogWriter.WrieteRzSql(old, currentOperator, "lock", "婚检国统表解锁"));
                                        arrList.Add(BusinessLogic.bSjgtbhqbj.UpdateSql(old));
                                        if (DbHelper.ExecuteSqlTranVal(arrList, ref strMsg))
                                        {
                                            DbHelper.ExecuteSqlTran(arrList);
                                            strMsg = "数据解锁成功";
                                            strCode = StatusCode._200;
                                            ArrayList _rz = new ArrayList(ListRz);
                                            var _rt = new Task(() =>
                                            {
                                                try
                                                {
                                                    if (_rz.Count > 0)
                                                    {
                                                        DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("jbqdLock", ex, currentOperator);
                                                }
                                            });
                                            _rt.Start();
                                        }
                                    }
                                    else
                                    {
                                        old.yhid = currentOperator.yhid;
                                        old.sd = true;
                                        ListRz.Clear(); arrList.Clear();
                                        ListRz.Add(BusinessLogic.NationalTableLogWriter.WrieteRzSql(old, currentOperator, "lock", "婚检国统表锁定"));
                                        arrList.Add(BusinessLogic.bSjgtbhqbj.UpdateSql(old));
                                        if (DbHelper.ExecuteSqlTranVal(arrList, ref strMsg))
                                        {
                                            DbHelper.ExecuteSqlTran(arrList);
                                            strMsg = "数据锁定成功";
                                            strCode = StatusCode._200;
                                            ArrayList _rz = new ArrayList(ListRz);
                                            var _rt = new Task(() =>
                                            {
                                                try
                                                {
                                                    if (_rz.Count > 0)
                                                    {
                                                        DbHelper.ExecuteSqlTran(_rz);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    BusinessLogic.bRzexcption.WriteExcption("hqbjgtbLock", ex, currentOperator);
                                                }
                                            });
                                            _rt.Start();
                                        }
                                    }
                                }
                                else
                                {
                                    strMsg = "未找到对应的数据";
                                }
                            }
                            else
                            {
                                // A row without sjid overwrites strMsg, so a later record's result
                                // can replace this message.
                                strMsg = "未选择锁定的数据";
                            }
                        }
                    }

                }
                else if (tjlb == "read")
                {
                    // Computes the period bounds only as display columns. The query itself selects
                    // by sjid alone.
                    string read_lx = string.Empty;
                    string rq1 = string.Empty;
                    string rq2 = string.Empty;
                    if (requst["bblx"] == "nbb")
                    {
                        // A yearly report spans the first to the last day of tjnf.
                        rq1 = requst["tjnf"] + "-01-01";
                        rq2 = requst["tjnf"] + "-12-31";
                        read_lx = "年报表";
                    }
                    else if (requst["bblx"] == "ybb")
                    {
                        // The first of the month plus one month minus one day gives the month's
                        // last day. For example, month 2 gives the 28th or the 29th, depending on
                        // the year. A non-numeric year or month makes ToDateTime throw.
                        rq1 = requst["tjnf"] + "-" + requst["tjyf"] + "-01";

                        DateTime dttime = Convert.ToDateTime(rq1);
                        dttime = dttime.AddMonths(1);
                        dttime = dttime.AddDays(-1);
                        rq2 = dttime.ToString("yyyy-MM-dd");
                        read_lx = "月报表";
                    }
                    else if (requst["bblx"] == "jbb")
                    {
                        // The quarter's start month is (q-1)*3+1, so quarter 3 gives month 7. The
                        // end is three months later minus one day, giving day 30 of month 9. rq1
                        // keeps the unpadded month text, while rq2 is reformatted as yyyy-MM-dd.
                        rq1 = requst["tjnf"] + "-" + ((Convert.ToInt16(requst["tjjd"]) - 1) * 3 + 1).ToString() + "-01";

                        DateTime dttime = Convert.ToDateTime(rq1);
                        dttime = dttime.AddMonths(3);
                        dttime = dttime.AddDays(-1);
                        rq2 = dttime.ToString("yyyy-MM-dd");
                        read_lx = "季报表";
                    }
                    // The report-type label and both bounds are added as literal columns. The join
                    // to dwdm supplies the unit name, and inactive rows or units return an empty
                    // grid.
                    string sqlstr = @"select dwdm.mc as dwmc,'" + read_lx + "'  as bblx,'" + EscapeSqlText(rq1) + "' as rq1 ,'" + EscapeSqlText(rq2) + "' as rq2 , * from " + DbHelper._FN + ".dbo.sj_gtb_hqbj gtb inner join " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on gtb.dwid=dwdm.dwid  where gtb.zt=0  and dwdm.zt=0 and gtb.sjid='" + EscapeSqlText(requst["sjid"]) + "' ";
                    DataSet ds = DbHelper.Query(sqlstr);
                    ds.Dispose();
                    _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                    // Read sets only strCode; strMsg keeps its prior value.
                    strCode = StatusCode._200;

                }
            }
            catch (Exception ex)
            {
                // The exception text is passed through ReplaceAll before it is returned.
                strMsg = JString.ReplaceAll(ex.Message);
            }

            // The comma trim removes trailing separators left by JSON appended to _json.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns the parsed int as text, so leading zeros drop and "07" becomes "7". Text that
        /// does not parse, null and values outside the int range all return the literal null.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "null";
        }
        
        #endregion
    }
}
