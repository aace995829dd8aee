/*
 * Serves five request handlers that share the inherited request, operator and response fields.
 * BuildMarriageSummary builds one SQL statement. It counts exam findings per region prefix and
 * adds header columns before serializing the grid. dataUploadSearch builds a paged where-clause of
 * doubled-quote literals, restricted to the operator's own unit, and hands it to
 * JImportData.JGetDataSet. getCode and loginSubmit forward captcha and login calls to the remote
 * platform at yqysPtUrl and relay its raw reply. dataUpload pushes records, one id at a time,
 * through dataLoadYw. Each handler writes into _json, strCode and strMsg and returns them wrapped
 * by JString.CallBackCode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Security;
using DataModels;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppInterFace;
using System.Data.SqlClient;
using System.Data;
using BusinessLogic;


namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        //省、市、区县、乡镇婚前检查情况汇总
        public string BuildMarriageSummary()
        {
            try
            {
                // This empty DataSet is replaced by the result of DbHelper.Query further down.
                DataSet dataset = new DataSet();
                StringBuilder strSql = new StringBuilder();
                StringBuilder strWhere = new StringBuilder();

                string dqid = requst["dqid"];
                string tjdw = requst["tjdw"];
                // tjfs selects the region level to group by, and tjnf, tjyf and tjjd later also
                // form the period label written into every row.
                string tjfs = requst["tjfs"];
                string bblx = requst["bblx"];
                string tjnf = requst["tjnf"];
                string tjyf = requst["tjyf"];
                string tjjd = requst["tjjd"];


                //获取地区ID
                string strdqid = BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]);

                //获取编码
                var mxzdq = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, strdqid);
                if (mxzdq != null)
                {
                    strdqid = mxzdq.dqid;
                }
                // ShorDqid shortens the id into a prefix for LIKE. If it returns null the pattern
                // becomes just '%', which matches every region.
                strWhere.Append(" and dwdm.dqid like '" + (JString.ShorDqid(strdqid) ?? "").Replace("'", "''") + "%'");

                //机构条件
                if (!string.IsNullOrEmpty(requst["tjdw"]))
                {
                    // No wildcard is appended, so this LIKE acts as an exact unit match unless the
                    // value itself contains wildcard characters.
                    strWhere.Append(" and jbzl.dwid like '"+ requst["tjdw"].Replace("'", "''") + "'");
                }

                //按年份月份
                if (!string.IsNullOrEmpty(tjnf))
                {
                    strWhere.Append(" and year(jbzl.cjrq) = '" + tjnf.Replace("'", "''") + "'");
                }
                if (!string.IsNullOrEmpty(tjyf))
                {
                    strWhere.Append(" and month(jbzl.cjrq) = '" + tjyf.Replace("'", "''") + "'");
                }

                //日期
                if (!string.IsNullOrEmpty(requst["rq"]))
                {
                    // rq is read as "begin,end". Split always yields at least one element, so ",b"
                    // sets only an end bound and "a" sets only a begin bound.
                    string strBegin = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                    string strEnd = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";

                    if (!string.IsNullOrEmpty(strBegin))
                    {
                        strWhere.Append(" and jbzl.cjrq>='" + JString.GMTToLocal(strBegin).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(strEnd))
                    {
                        // The end date plus one day, compared with <, keeps every record created
                        // at any time on the end day itself.
                        strWhere.Append("  and jbzl.cjrq<'" + JString.GMTToLocal(strEnd).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }

                // Both strings stay empty unless tjfs is one of the four levels below. With empty
                // strings the generated select list and group by are incomplete, so the query
                // throws and the catch reports its message.
                string groupField = "";
                string dqField = "";

                if (tjfs == "shi")
                {
                    // The four levels group on dqid prefixes of 4, 6, 9 and 12 characters. At this
                    // level '00' is appended so the 4-character prefix becomes a 6-character id
                    // for the name lookup.
                    groupField = " LEFT(dwdm.dqid,4)";
                    dqField = DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,4)+'00') as dqmc,LEFT(dwdm.dqid,4)+'00' as dqid";
                }
                else if (tjfs == "xian")
                {
                    groupField = " LEFT(dwdm.dqid,6)";
                    dqField = DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,6)) as dqmc,LEFT(dwdm.dqid,6) as dqid";
                }
                else if (tjfs == "xiang")
                {
                    groupField = " LEFT(dwdm.dqid,9)";
                    dqField = DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,9)) as dqmc,LEFT(dwdm.dqid,9) as dqid";
                }
                else if (tjfs == "cun")
                {
                    groupField = " LEFT(dwdm.dqid,12)";
                    dqField = DbHelper._DM + ".dbo.fun_pub_getdqmc(LEFT(dwdm.dqid,12)) as dqmc,LEFT(dwdm.dqid,12) as dqid";
                }

                // The outer query sums each column over the derived table hzb. This merges the two
                // union branches into one row per region id.
                strSql.Append(" select  ");
                strSql.Append(DbHelper._DM + ".dbo.fun_pub_getdqmc(hzb.dqid) as dqmc");
                strSql.Append(" ,sum(hzb_0) as hzb_0");
                strSql.Append(" ,sum(hzb_2) as hzb_2");
                strSql.Append(" ,sum(hzb_3) as hzb_3");
                strSql.Append(" ,sum(hzb_6) as hzb_6");
                strSql.Append(" ,sum(hzb_7) as hzb_7");
                strSql.Append(" ,sum(hzb_8) as hzb_8");
                strSql.Append(" ,sum(hzb_9) as hzb_9");
                strSql.Append(" ,sum(hzb_10) as hzb_10");
                strSql.Append(" ,sum(hzb_11) as hzb_11");
                strSql.Append(" ,sum(hzb_12) as hzb_12");
                strSql.Append(" ,sum(hzb_13) as hzb_13");
                strSql.Append(" ,sum(hzb_14) as hzb_14");
                strSql.Append(" ,sum(hzb_15) as hzb_15");
                strSql.Append(" ,sum(hzb_16) as hzb_16");
                strSql.Append(" ,sum(hzb_17) as hzb_17");
                strSql.Append(" ,sum(hzb_18) as hzb_18");
                strSql.Append(" ,sum(hzb_19) as hzb_19");
                strSql.Append(" ,sum(hzb_20) as hzb_20");
                strSql.Append(" ,sum(hzb_21) as hzb_21");
                strSql.Append(" ,sum(hzb_23) as hzb_23");
                strSql.Append(" ,sum(hzb_24) as hzb_24");
                strSql.Append(" ,sum(hzb_25) as hzb_25");
                strSql.Append(" ,sum(hzb_26) as hzb_26");
                strSql.Append(" from(");

                strSql.Append(" select");
                strSql.Append("  " + dqField + " ");
                // The first branch takes the counts that come from jbzl and the bsxwn join. Its
                // bsxwv-only columns are left as constant zero.
                strSql.Append(" ,COUNT(case when jbzl.lxkkh is not null then jbzl.daid end) as hzb_0");
                // COUNT(distinct) keeps each record once even when the two left joins yield
                // several rows for the same daid.
                strSql.Append(" , COUNT(distinct case when jbzl.hkxz <> '农村' then jbzl.daid end) as hzb_2");
                strSql.Append(" , COUNT(distinct case when jbzl.hkxz = '农村' then jbzl.daid end) as hzb_3");
                // A CASE without ELSE gives null when its condition fails, and COUNT skips nulls.
                // So each column counts only the rows meeting its condition.
                strSql.Append(" , COUNT(case when bsxwn.fg = '隐睾' or bsxwn.fg = '小睾' then bsxwn.sjid end) as hzb_6");
                strSql.Append(" , COUNT(case when bsxwn.yinj = '短小' or bsxwn.bp = '过长' then bsxwn.sjid end) as hzb_7");
                strSql.Append(" , COUNT(case when bsxwn.ndxl <> '未见异常' then bsxwn.sjid end) as hzb_8");
                strSql.Append(" , COUNT(case when bsxwn.jsjmqz = '有' then bsxwn.sjid end) as hzb_9");
                strSql.Append(" , 0 as hzb_10");
                strSql.Append(" , 0 as hzb_11");
                strSql.Append(" , COUNT(case when bsxwn.dzh_px = '可疑' then bsxwn.sjid end) as hzb_12");
                strSql.Append(" , COUNT(case when bsxwn.kycxjb is not null then bsxwn.sjid end) as hzb_13");
                strSql.Append(" , COUNT(case when bsxwn.ygbmxdz = '是' then bsxwn.sjid end) as hzb_14");
                strSql.Append(" , COUNT(case when bsxwn.ygbmky_jg = '阳性' and bsxwn.ygbmxdz = '否' then bsxwn.sjid end) as hzb_15");
                strSql.Append(" , COUNT(case when bsxwn.mdscjg = '阳性' then bsxwn.sjid end) as hzb_16");
                strSql.Append(" , COUNT(case when bsxwn.hivscjg = '阳性' then bsxwn.sjid end) as hzb_17");
                strSql.Append(" , COUNT(case when bsxwn.lqjjc = '阳性' then bsxwn.sjid end) as hzb_18");
                strSql.Append(" , COUNT(case when bsxwn.kyfjh = '可疑' then bsxwn.sjid end) as hzb_19");
                strSql.Append(" , COUNT(case when bsxwn.jsjb = '可疑' then bsxwn.sjid end) as hzb_20");
                strSql.Append(" , COUNT(case when bsxwn.qtjcyc is not null then bsxwn.sjid end) as hzb_21");
                strSql.Append(" , COUNT(case when bsxwn.yxyj  like '%建议不宜结婚%' then bsxwn.sjid end) as hzb_23");
                strSql.Append(" , COUNT(case when bsxwn.yxyj like  '%建议暂缓结婚%' then bsxwn.sjid end) as hzb_24");
                strSql.Append(" , COUNT(case when bsxwn.yxyj like  '%建议不宜生育%' then bsxwn.sjid end) as hzb_25");
                strSql.Append(" , COUNT(case when bsxwn.yxyj like '%建议采取医学措施%' then bsxwn.sjid end) as hzb_26");
                strSql.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   "); //基本资料
                // The jclx and zt filters sit inside ON rather than WHERE. That way records with
                // no matching exam row still survive the left join with null columns.
                strSql.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                strSql.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                // The inner join drops records whose unit has no active row in the unit table. It
                // also supplies the dqid used for grouping.
                strSql.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    "); //机构
                strSql.Append("  where  jbzl.zt=0   " + strWhere + "   ");

                strSql.Append(" group by " + groupField);
                // The second branch repeats the same joins, filter and grouping but counts from
                // the bsxwv side. UNION ALL matches columns by position, so the order must stay
                // identical to the first branch.
                strSql.Append(" union all");
                strSql.Append(" select ");
                strSql.Append(" " + dqField + " ");
                strSql.Append(" , 0 as hzb_0");
                strSql.Append(" , 0 as hzb_2");
                strSql.Append(" , 0 as hzb_3");
                strSql.Append(" , 0 as hzb_6");
                strSql.Append(" , 0 as hzb_7");
                strSql.Append(" , 0 as hzb_8");
                strSql.Append(" , 0 as hzb_9");
                strSql.Append(" , 0 as hzb_10");
                strSql.Append(" , COUNT(case when bsxwv.szdzl is not null then bsxwv.sjid end) as hzb_11");
                strSql.Append(" , COUNT(case when bsxwv.dzh_px = '可疑' then bsxwv.sjid end) as hzb_12");
                strSql.Append(" , COUNT(case when bsxwv.kycxjb is not null then bsxwv.sjid end) as hzb_13");
                strSql.Append(" , COUNT(case when bsxwv.ygbmxdz = '是' then bsxwv.sjid end) as hzb_14");
                strSql.Append(" , COUNT(case when bsxwv.ygbmky_jg = '阳性' and bsxwv.ygbmxdz ='否' then bsxwv.sjid end) as hzb_15");
                strSql.Append(" , COUNT(case when bsxwv.mdscjg = '阳性' then bsxwv.sjid end) as hzb_16");
                strSql.Append(" , COUNT(case when bsxwv.hivscjg = '阳性' then bsxwv.sjid end) as hzb_17");
                strSql.Append(" , COUNT(case when bsxwv.lqjjc = '阳性' then bsxwv.sjid end) as hzb_18");
                strSql.Append(" , COUNT(case when bsxwv.kyfjh = '可疑' then bsxwv.sjid end) as hzb_19");
                strSql.Append(" , COUNT(case when bsxwv.jsjb = '可疑' then bsxwv.sjid end) as hzb_20");
                strSql.Append(" , COUNT(case when bsxwv.qtjcyc is not null then bsxwv.sjid end) as hzb_21");
                strSql.Append(" , COUNT(case when bsxwv.yxyj like '%建议不宜结婚%' then bsxwv.sjid end) as hzb_23");
                strSql.Append(" , COUNT(case when bsxwv.yxyj like '%建议暂缓结婚%' then bsxwv.sjid end) as hzb_24");
                strSql.Append(" , COUNT(case when bsxwv.yxyj like '%建议不宜生育%' then bsxwv.sjid end) as hzb_25");
                strSql.Append(" , COUNT(case when bsxwv.yxyj like '%建议采取医学措施%' then bsxwv.sjid end) as hzb_26");
                strSql.Append(" from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   ");
                strSql.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.jclx='婚检'  and bsxwn.zt=0   ");
                strSql.Append(" left join   " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.jclx='婚检'   and bsxwv.zt=0  ");
                strSql.Append(" inner join   " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm on jbzl.dwid=dwdm.dwid  and dwdm.zt=0    ");
                strSql.Append("  where  jbzl.zt=0   " + strWhere + "  ");

                strSql.Append(" group by " + groupField);
                strSql.Append(" ) hzb");
                // Rows are grouped by hzb.dqid, the region id at the level selected by tjfs, and
                // sorted by it ascending.
                strSql.Append(" group by hzb.dqid");
                strSql.Append(" order by hzb.dqid asc;");
                dataset = DbHelper.Query(strSql.ToString());
                dataset.Dispose();
                // The period label starts as the year. A month replaces it, and a quarter replaces
                // either: with tjnf N, tjyf M and tjjd Q the result is "N年Q季度".
                string tjsx = tjnf + "年";
                if (!string.IsNullOrEmpty(tjyf))
                    tjsx = tjnf + "年" + tjyf + "月";
                if (!string.IsNullOrEmpty(tjjd))
                    tjsx = tjnf + "年" + tjjd + "季度";
                // Four header columns are appended and filled on every row: operator unit name,
                // operator name, period label and current time.
                dataset.Tables[0].Columns.Add("tbdw");
                dataset.Tables[0].Columns.Add("tbr");
                dataset.Tables[0].Columns.Add("tjsx");
                dataset.Tables[0].Columns.Add("tbrq");
                for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
                {
                    dataset.Tables[0].Rows[i]["tbdw"] = currentOperator.dwmc;
                    dataset.Tables[0].Rows[i]["tbr"] = currentOperator.xm;
                    dataset.Tables[0].Rows[i]["tjsx"] = tjsx;
                    dataset.Tables[0].Rows[i]["tbrq"] = System.DateTime.Now;
                }

                _json.Append(JGeneral.JString.DataTableToDataGrid(dataset.Tables[0]));
                strCode = StatusCode._200;
                strMsg = "数据获取成功！";
            }
            catch (Exception e)
            {
                // Only the message is set here, so strCode keeps whatever value it held before the
                // failure.
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }

        //婚检基本资料数据查询
        public string dataUploadSearch()
        {
            try
            {
                // When the browse check fails, it sets strCode and strMsg through the ref
                // arguments and nothing is appended to _json.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string flrq = string.Empty;
                    string txrq = string.Empty;
                    string sortOrder = "desc";
                    string sortName = "jbzl.cjrq";

                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        // A page size below 1 falls back to 1500. The sort fields are read only
                        // when a page size was sent.
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortOrder = requst["sortOrder"];
                            // sortName is taken only when sortOrder is non-empty, so sending just
                            // sortOrder leaves sortName as whatever the request holds, possibly
                            // null.
                            sortName = requst["sortName"];
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        // Rows are numbered from 1. With page 3 and size 20, rowStart is 41 and
                        // rowEnd is 60; if page is 0 or absent both keep their earlier values.
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }

                    StringBuilder strWhere = new StringBuilder();
                    // Every literal in this clause, and in field below, is written with doubled
                    // quotes: the form SQL text takes when embedded in a quoted string. New
                    // conditions must follow the same form and pass values through
                    // EscapeNestedSqlText.
                    strWhere.Append(" and jbzl.zt=0 and dwdm.zt=0 ");

                    //身份证号、姓名查询
                    if (!string.IsNullOrEmpty(requst["n_sfz_hm"]))
                    {
                        // Both sides of the OR test the same pattern, so this matches any id
                        // number containing the given text.
                        strWhere.Append(" and (n_sfz_hm like ''%" + EscapeNestedSqlText(requst["n_sfz_hm"]) + "%'' or n_sfz_hm like ''%" + EscapeNestedSqlText(requst["n_sfz_hm"]) + "%'') ");
                    }
                    if (!string.IsNullOrEmpty(requst["v_sfz_hm"]))
                    {
                        strWhere.Append(" and (sfz_hm like ''%" + EscapeNestedSqlText(requst["v_sfz_hm"]) + "%'' or sfz_hm like ''%" + EscapeNestedSqlText(requst["v_sfz_hm"]) + "%'') ");
                    }
                    if (!string.IsNullOrEmpty(requst["n_xm"]))
                    {
                        strWhere.Append(" and n_xm like ''%" + EscapeNestedSqlText(requst["n_xm"]) + "%''");
                    }
                    if (!string.IsNullOrEmpty(requst["v_xm"]))
                    {
                        strWhere.Append(" and xm like ''%" + EscapeNestedSqlText(requst["v_xm"]) + "%''");
                    }

                    //日期
                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        string strBegin = requst["fwrq"].Split(',').Length > 0 ? requst["fwrq"].Split(',')[0] : "";
                        string strEnd = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(strBegin))
                        {
                            // Same begin/end scheme as in BuildMarriageSummary: "a,b" splits into
                            // bounds, and the end bound is exclusive of the following day.
                            strWhere.Append(" and fwrq>=''" + JString.GMTToLocal(strBegin).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(strEnd))
                        {
                            strWhere.Append(" and fwrq<''" + JString.GMTToLocal(strEnd).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }

                    //日期
                    if (!string.IsNullOrEmpty(requst["txrq"]))
                    {
                        string strBegin = requst["txrq"].Split(',').Length > 0 ? requst["txrq"].Split(',')[0] : "";
                        string strEnd = requst["txrq"].Split(',').Length > 1 ? requst["txrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(strBegin))
                        {
                            strWhere.Append(" and txrq>=''" + JString.GMTToLocal(strBegin).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(strEnd))
                        {
                            strWhere.Append(" and txrq<''" + JString.GMTToLocal(strEnd).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }

                    //本机构
                    strWhere.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");

                    //地区检索
                    string dqlx = requst["dqlx"];
                    // The region prefix is shortened and escaped once and reused in each branch.
                    // dqlx picks household region, residence region, or all three columns joined
                    // with OR or AND; any other value adds no region filter.
                    string dqid = EscapeNestedSqlText(JString.ShorDqid(requst["dqid"]));
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        switch (dqlx)
                        {
                            case "hkdz_dqid":
                                strWhere.Append(" and jbzl.hkdz_dqid like ''" + dqid + "%''");
                                break;
                            case "jtzz_dqid":
                                strWhere.Append(" and jbzl.xzdz_dqid like ''" + dqid + "%''");
                                break;
                            case "or":
                                strWhere.Append(" and (dwdm.dqid like ''" + dqid + "%'' or jbzl.xzdz_dqid like ''" + dqid + "%'' or jbzl.hkdz_dqid like ''" + dqid + "%'')");
                                break;
                            case "and":
                                strWhere.Append(" and (dwdm.dqid like ''" + dqid + "%'' and jbzl.xzdz_dqid like ''" + dqid + "%'' and jbzl.hkdz_dqid like ''" + dqid + "%'')");
                                break;
                            default:
                                break;
                        }
                    }
                    //服务机构
                    if (!string.IsNullOrEmpty(dqlx))
                    {
                        // The service unit filter applies only when dqlx is also present.
                        if (!string.IsNullOrEmpty(requst["fwjg"])) strWhere.Append("  and fwjg = ''" + EscapeNestedSqlText(requst["fwjg"]) + "''  ");
                    }

                    // Columns are aliased with v_ and n_ prefixes for the two parties. Each
                    // address part is wrapped in ISNULL so a missing part does not turn the whole
                    // concatenation null.
                    string field = "   jbzl.daid, jbzl.grid as v_grid,jbzl.n_grid, jbzl.dabh as v_dabh,jbzl.n_dabh,jbzl.n_xm,jbzl.xm as v_xm,jbzl.cjrq,jbzl.sfz_hm as v_sfz_hm,jbzl.n_sfz_hm as n_sfz_hm,jbzl.lxdh as v_lxdh,jbzl.n_lxdh as n_lxdh,jbzl.csrq as v_csrq,jbzl.n_csrq as n_csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as v_xzdz_dqfhmc,isnull(n_xzdz_dqfhmc,'''')+ISNULL(n_xzdz_mx,'''') as n_xzdz_dqfhmc, ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as v_hkdz_dqfhmc,ISNULL(n_hkdz_dqfhmc,'''')+ISNULL(n_hkdz_mx,'''') as n_hkdz_dqfhmc,fwjg,fwjgmc,fwrq,fwys ";
                    string tablename = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl   inner join " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm  on dwdm.dwid = jbzl.dwid  ";
                    // Arguments are passed in this order: key column, joined table text, select
                    // list, row range, sort, and the where clause built above.
                    DataSet ds = JImportData.JGetDataSet("jbzl.daid", tablename, field, rowStart, rowEnd, sortName, sortOrder, strWhere.ToString());

                    ds.Dispose();
                    _json.Append(JString.DataSetToDataGrid(ds));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            // TrimEnd strips trailing commas from the collected JSON before it is wrapped.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        //获取验证码
        public string getCode()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string author = requst["author"];

                    // The captcha is fetched by GET from the platform base address plus "captcha".
                    // Its body is appended to the response unchanged.
                    string nmJson = httpGetNew(yqysPtUrl + "captcha");
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(nmJson);
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        //用户登录接口
        public string loginSubmit()
        {

            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string password = requst["password"];
                    string username = requst["username"];
                    string captchaKey = requst["captchaKey"];
                    string captchaCode = requst["captchaCode"];


                    // The four credential fields are posted as a JSON body to the platform's
                    // "auth" endpoint.
                    var obj = new JObject();
                    obj.Add("password", password);
                    obj.Add("username", username);

                    obj.Add("captchaKey", captchaKey);
                    obj.Add("captchaCode", captchaCode);
                    string nmJson = PostHttps(yqysPtUrl + "auth", obj.ToString(), "", "");
                    // Status 200 is set once the post returns without throwing, whatever the
                    // platform's reply says; the reply is relayed unchanged for the caller to
                    // read.
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";

                    _json.Append(nmJson);
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //上传数据
        public string dataUpload()
        {
            string author = requst["author"];
            string daid = string.Empty;
            // data is a comma-separated id list whose items may be quoted: "\"a\",\"b\"" yields a
            // and b. If data is absent, Split throws before the try block and the exception is not
            // caught here.
            string[] daidList = requst["data"].Split(',');

            try
            {
                foreach (string quotedDaid in daidList)
                {
                    daid = quotedDaid.Replace("\"", "");
                    //1、上传孕优档案数据
                    string sql = "select a.*  from "+ DbHelper._FN + ".dbo.sj_hjyy_jbzl a  inner join  "+ DbHelper._FN + ".dbo.sj_hjyy_bsxwv b on a.daid = b.daid where b.zt=0   and a.daid='" + daid.Replace("'", "''") + "' and b.jclx='孕优'";
                    DataTable dt = DbHelper.Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            daid = Convert.ToString(dr["daid"]);
                            // The archive upload runs before the log lookup below, which then
                            // decides whether the remaining record types are sent.
                            dataLoadYw("busiAchive", daid, author);
                        }
                    }
                    dt.Dispose();

                    // The log query looks for active entries on this daid whose dxlb is
                    // yy_gjxt_jbxxb and whose message is the upload-success text. Nothing further
                    // is sent without one.
                    List<rz_yqys_unload> uploadLogs = bRzyqysunload.GetModelFilter(currentOperator.yhid, "and daid='" + daid.Replace("'", "''") + "' and dxlb='yy_gjxt_jbxxb' and  cast(msg as varchar(max))='上传成功' and zt=0 ");
                    if (uploadLogs.Count > 0)
                    {
                        foreach (rz_yqys_unload model in uploadLogs)
                        {
                            // The eleven record types are sent in this fixed order once per
                            // matching log entry, so several such entries repeat the whole set.
                            dataLoadYw("busiGeneralWife", daid, author);
                            dataLoadYw("BusiGeneralHusband", daid, author);
                            dataLoadYw("WifeBusiPhysicalExam", daid, author);
                            dataLoadYw("HusbandBusiPhysicalExam", daid, author);
                            dataLoadYw("BusiReproductionWife", daid, author);
                            dataLoadYw("BusiReproductionHusband", daid, author);
                            dataLoadYw("ClinicalExaminationWife", daid, author);
                            dataLoadYw("ClinicalExaminationHusband", daid, author);
                            dataLoadYw("BusiBmodeInfo", daid, author);
                            dataLoadYw("EvaluationAdvice", daid, author);
                            dataLoadYw("EarlyInfo", daid, author);
                        }
                    }

                    // Status and message are set after each id. If a later id throws, strCode can
                    // still be 200 while strMsg carries the error text.
                    strCode = StatusCode._200;
                    strMsg = "上传完成";
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

    }


}
