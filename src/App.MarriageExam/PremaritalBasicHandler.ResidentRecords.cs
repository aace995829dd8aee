/*
 * Serves three request handlers for sj_hjyy_jbzl records: reading one record for a form, supplying
 * default form values, and listing records in pages. Each handler reads parameters from requst and
 * writes its outcome into the shared strCode, strMsg and _json members. It returns them through
 * JString.CallBackCode, and an exception's message goes into strMsg. jbzlRead falls back to
 * sj_fybj_grxx and sj_fybj_grxx_ar when no sj_hjyy_jbzl row matches. The listings pass a filter
 * with doubled quotes, a column list and a from-clause to JImportData.JGetDataSet, and the zkb_jz
 * listing first copies rows from BZ_IO_PatienList into sj_his_HjyyGhxx through ToDataSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;
using JGeneral;
using JDBGeneral;
using DataModels;
using AppInterFace;
using BusinessLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Returns one record as JSON for a form. It first looks for a grid in sj_hjyy_jbzl and
        /// then loads the record by daid. If no grid is found, it builds the same keys from
        /// sj_fybj_grxx and/or sj_fybj_grxx_ar, or returns null data when those have no row either.
        /// </summary>
        public string jbzlRead()
        {
            try
            {
                string lx = requst["lx"];
                string daid = requst["daid"];
                string lb = requst["lb"];
                JObject jb = new JObject();
                // Starts as a non-null object. So when lx is not edit and lb is neither v_grxx nor
                // n_grxx, no query runs and the record branch below is taken with the daid from
                // the request.
                object grid = new object();

                if (lx == "edit")
                {
                    // Only rows with zt=0 count, and top 1 with order by txrq desc picks the
                    // latest when several rows match. Request values pass through EscapeSqlText so
                    // their quotes stay inside the quoted literal.
                    grid = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where sfz_hm='" + EscapeSqlText(requst["sfz_hm"]) + "'and  daid='" + EscapeSqlText(requst["daid"]) + "' and zt=0  order by txrq desc");
                }
                else
                {
                    if (lb == "v_grxx")
                    {
                        grid = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where sfz_hm='" + EscapeSqlText(requst["sfz_hm"]) + "'  and zt=0  order by txrq desc");
                    }
                    else if (lb == "n_grxx")
                    {
                        // This case matches the n_sfz_hm column against the n_sfz_hm request
                        // parameter, not sfz_hm.
                        grid = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where n_sfz_hm='" + EscapeSqlText(requst["n_sfz_hm"]) + "'  and zt=0  order by txrq desc");
                    }
                }

                if (grid != null)
                {
                    // Without a daid in the request, the latest daid recorded for the found grid
                    // is used. If none is found, daid stays empty and is passed to GetModel as is.
                    if (string.IsNullOrEmpty(daid))
                    {
                        object daids = DbHelper.GetSingle("select top 1 daid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where grid='" + grid + "' and zt=0  order by txrq desc");
                        if (daids != null)
                        {
                            daid = daids.ToString();
                        }
                    }

                    // The record is loaded by daid under the operator's yhid, not by the grid that
                    // was found.
                    PremaritalBasicRecord jbs = bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                    if (jbs != null)
                    {
                        // Serializing and reparsing gives a JObject with one property per model
                        // member, so the two flags can be swapped for text.
                        jb = JObject.Parse(JsonHelper.SerializeObject(jbs));
                        // Remove must come before Add, because JObject.Add throws when the name
                        // already exists; the swapped flags move to the end of the object. A true
                        // flag becomes 是, and false or no value becomes 否.
                        jb.Remove("vsf");
                        if (jbs.vsf == true)
                        {
                            jb.Add("vsf", "是");
                        }
                        else
                        {
                            jb.Add("vsf", "否");
                        }
                        jb.Remove("nsf");
                        if (jbs.nsf == true)
                        {
                            jb.Add("nsf", "是");
                        }
                        else
                        {
                            jb.Add("nsf", "否");
                        }
                    }
                }
                else
                {
                    // This test always holds here, because this branch is only reached when grid
                    // is null, including when lx is edit.
                    if (grid == null)
                    {
                        if (lb == "v_grxx")
                        {
                            // Fallback: with no sj_hjyy_jbzl row, the first person is looked up in
                            // sj_fybj_grxx by sfz_hm. Unlike the lookups above, this query has no
                            // order by.
                            object grids = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_fybj_grxx where sfz_hm='" + EscapeSqlText(requst["sfz_hm"]) + "' and zt=0 ");
                            if (grids != null)
                            {
                                FeeBasicRecord model = bSjfybjgrxx.GetModel(currentOperator.yhid, grids.ToString());
                                if (model != null)
                                {
                                    // The keys match those of a sj_hjyy_jbzl record so the same
                                    // form can show them. The source's jtzz_ members are written
                                    // under xzdz_ keys.
                                    jb.Add("xm", model.xm);
                                    jb.Add("xb", model.xb);
                                    jb.Add("sfz_lx", model.sfz_lx);
                                    jb.Add("sfz_hm", model.sfz_hm);
                                    jb.Add("csrq", model.csrq);
                                    jb.Add("gj", model.gj);
                                    jb.Add("mz", model.mz);
                                    jb.Add("whcd", model.whcd);
                                    jb.Add("hkdz_arrdqid", model.hkdz_arrdqid);
                                    jb.Add("hkdz_dqid", model.hkdz_dqid);
                                    jb.Add("hkdz_dqfhmc", model.hkdz_dqfhmc);
                                    jb.Add("hkdz_mx", model.hkdz_mx);
                                    jb.Add("xzdz_arrdqid", model.jtzz_arrdqid);
                                    jb.Add("xzdz_dqid", model.jtzz_dqid);
                                    jb.Add("xzdz_dqfhmc", model.jtzz_dqfhmc);
                                    jb.Add("xzdz_mx", model.jtzz_mx);
                                }

                                // The second person is found through the sj_fybj_grxx_ar row whose
                                // fn_grid equals the first person's grid. Its members are written
                                // with an n_ prefix, with jtzz_ again mapped to xzdz_.
                                object n_grids = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_fybj_grxx_ar where fn_grid='" + grids.ToString() + "' and zt=0 ");
                                if (n_grids != null)
                                {
                                    SecondPersonInfo models = bSjfybjgrxxar.GetModel(currentOperator.yhid, n_grids.ToString());
                                    if (models != null)
                                    {
                                        jb.Add("n_xm", models.xm);
                                        jb.Add("n_xb", models.xb);
                                        jb.Add("n_sfz_lx", models.sfz_lx);
                                        jb.Add("n_sfz_hm", models.sfz_hm);
                                        jb.Add("n_csrq", models.csrq);
                                        jb.Add("n_gj", models.gj);
                                        jb.Add("n_mz", models.mz);
                                        jb.Add("n_whcd", models.whcd);
                                        jb.Add("n_hkdz_arrdqid", models.hkdz_arrdqid);
                                        jb.Add("n_hkdz_dqid", models.hkdz_dqid);
                                        jb.Add("n_hkdz_dqfhmc", models.hkdz_dqfhmc);
                                        jb.Add("n_hkdz_mx", models.hkdz_mx);
                                        jb.Add("n_xzdz_arrdqid", models.jtzz_arrdqid);
                                        jb.Add("n_xzdz_dqid", models.jtzz_dqid);
                                        jb.Add("n_xzdz_dqfhmc", models.jtzz_dqfhmc);
                                        jb.Add("n_xzdz_mx", models.jtzz_mx);
                                    }
                                }
                            }
                            else
                            {
                                // Null data means neither table had a match; it is still reported
                                // with code 200 below when strMsg is empty.
                                jb = null;
                            }
                        }
                        else if (lb == "n_grxx")
                        {
                            // For n_grxx, only sj_fybj_grxx_ar is searched, by its sfz_hm against
                            // the n_sfz_hm parameter, and only n_ keys are filled.
                            object n_grids = DbHelper.GetSingle("select top 1 grid from " + DbHelper._FN + ".dbo.sj_fybj_grxx_ar where sfz_hm='" + EscapeSqlText(requst["n_sfz_hm"]) + "' and zt=0 ");
                            if (n_grids != null)
                            {
                                SecondPersonInfo models = bSjfybjgrxxar.GetModel(currentOperator.yhid, n_grids.ToString());
                                if (models != null)
                                {
                                    jb.Add("n_xm", models.xm);
                                    jb.Add("n_xb", models.xb);
                                    jb.Add("n_sfz_lx", models.sfz_lx);
                                    jb.Add("n_sfz_hm", models.sfz_hm);
                                    jb.Add("n_csrq", models.csrq);
                                    jb.Add("n_gj", models.gj);
                                    jb.Add("n_mz", models.mz);
                                    jb.Add("n_whcd", models.whcd);
                                    jb.Add("n_hkdz_arrdqid", models.hkdz_arrdqid);
                                    jb.Add("n_hkdz_dqid", models.hkdz_dqid);
                                    jb.Add("n_hkdz_dqfhmc", models.hkdz_dqfhmc);
                                    jb.Add("n_hkdz_mx", models.hkdz_mx);
                                    jb.Add("n_xzdz_arrdqid", models.jtzz_arrdqid);
                                    jb.Add("n_xzdz_dqid", models.jtzz_dqid);
                                    jb.Add("n_xzdz_dqfhmc", models.jtzz_dqfhmc);
                                    jb.Add("n_xzdz_mx", models.jtzz_mx);
                                }
                            }
                            else
                            {
                                jb = null;
                            }
                        }
                    }
                }

                // Success is written only when nothing has set strMsg; after an exception the
                // catch sets the message and no data is appended.
                if (string.IsNullOrEmpty(strMsg))
                {
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JsonHelper.SerializeObject(jb));
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }

            // _json is returned as accumulated, with trailing commas trimmed. If the success block
            // did not run, strCode keeps whatever value it already had.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds the starting values for a new form: fixed defaults for both people, empty region
        /// arrays, and service and filling fields taken from the current operator and the current
        /// time.
        /// </summary>
        public string ReadDefaultBasicInfo()
        {
            try
            {
                JObject jb = new JObject();

                jb.Add("gj", "中国");
                jb.Add("mz", "汉族");
                jb.Add("n_gj", "中国");
                jb.Add("n_mz", "汉族");
                // The arrdqid keys are sent as empty text so the form receives every expected key
                // before a region is chosen.
                jb.Add("hkdz_arrdqid", "");
                jb.Add("xzdz_arrdqid", "");
                jb.Add("n_hkdz_arrdqid", "");
                jb.Add("n_xzdz_arrdqid", "");
                jb.Add("fwjg", currentOperator.dwid);
                jb.Add("fwrq", DateTime.Now);
                jb.Add("fwysid", currentOperator.ryid);
                jb.Add("txys", currentOperator.xm);
                jb.Add("txrq", DateTime.Now);
                jb.Add("ldrkqk", "无");

                // Unlike jbzlRead, success is set without checking strMsg, since nothing above
                // this line sets it.
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(jb));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Lists records in pages, with the type parameter choosing the source. Empty lists
        /// sj_hjyy_jbzl with the full filter set, zkb_jz loads today's registrations into
        /// sj_his_HjyyGhxx and lists them, and zkb_zg lists sj_hjyy_jbzl with only the value
        /// filter. Any other type appends nothing.
        /// </summary>
        public string SearchResidentRecords()
        {
            try
            {
                // Nothing is listed unless the operator may browse sj_hjyy_jbzl. The check gets
                // strCode and strMsg by ref so it can report a refusal.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string type = requst["type"];
                    string kd = "否";
                    // Setting 202001 decides kd, a constant column on every listing row. It is 是
                    // when dqz is True or true, and 否 otherwise, including when the setting is
                    // missing.
                    SystemSetting model = bDmxtglxtsz.GetModel("202001", currentOperator.yhid);
                    if (model != null)
                    {
                        if (model.dqz == "True" || model.dqz == "true")
                        {
                            kd = "是";
                        }
                    }

                    if (string.IsNullOrEmpty(type))
                    {
                        string pageSql = string.Empty;//分页sql
                        string sql = string.Empty;//查询sql 
                        string order = "desc";//排序：降、升
                        string sortStr = "jbzl.cjrq";//排序列，必须指定排序列
                        // page and pageSize go through Convert.ToInt32, so non-numeric text throws
                        // and surfaces as the catch's message.
                        if (!string.IsNullOrEmpty(requst["page"]))//当前页码
                        {
                            _pageCurrent = Convert.ToInt32(requst["page"]);//当前页数
                        }
                        if (!string.IsNullOrEmpty(requst["pageSize"]))//每页显示行数
                        {
                            _pageSize = Convert.ToInt32(requst["pageSize"]);//每页显示行数
                            // A page size of zero or less is replaced by 1500 rows.
                            if (_pageSize < 1)
                            {
                                _pageSize = 1500;
                            }
                            //排序：升序降序
                            if (!string.IsNullOrEmpty(requst["sortOrder"]) && IsSafeSortOrder(requst["sortName"], requst["sortOrder"]))
                            {
                                // Reached only when pageSize is also given and IsSafeSortOrder
                                // accepts both values; otherwise the default cjrq descending order
                                // stays.
                                order = requst["sortOrder"];//asc desc
                                sortStr = requst["sortName"];//排序字段
                            }
                        }
                        // Rows are numbered from 1, so page 3 with 20 rows gives rowStart 41 and
                        // rowEnd 60. With a page of zero or less, rowStart and rowEnd keep their
                        // current values.
                        if (_pageCurrent > 0)
                        {
                            rowStart = (_pageCurrent - 1) * _pageSize + 1;
                            rowEnd = _pageCurrent * _pageSize;
                        }

                        StringBuilder sb = new StringBuilder();
                        // Every literal in the filter is wrapped in '' pairs, so the filter text
                        // sits inside an outer SQL string. Each clause starts with and.
                        sb.Append(" and jbzl.zt=0 and dwdm.zt=0 ");
                        if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                        {
                            // EscapeNestedSqlText matches the doubled quoting: a'b becomes a''''b,
                            // which reads as a''b once the outer literal is unquoted and as a'b in
                            // the inner one. A single value is matched against both sfz_hm and
                            // n_sfz_hm.
                            sb.Append(" and (sfz_hm like ''%" + EscapeNestedSqlText(requst["sfz_hm"]) + "%'' or n_sfz_hm like ''%" + EscapeNestedSqlText(requst["sfz_hm"]) + "%'') ");
                        }
                        if (!string.IsNullOrEmpty(requst["xm"]))
                        {
                            sb.Append(" and xm like ''%" + EscapeNestedSqlText(requst["xm"]) + "%''");
                        }
                        if (!string.IsNullOrEmpty(requst["fwrq"]))
                        {
                            // fwrq holds a start and an end separated by a comma, and either part
                            // may be empty.
                            string kssj = requst["fwrq"].Split(',').Length > 0 ? requst["fwrq"].Split(',')[0] : "";
                            string jzsj = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                            if (!string.IsNullOrEmpty(kssj))
                            {
                                sb.Append(" and fwrq>=''" + JString.GMTToLocal(kssj).ToString("yyyy-MM-dd") + "''");
                            }
                            if (!string.IsNullOrEmpty(jzsj))
                            {
                                // The end day is made inclusive by comparing with the next day, so
                                // an end day D gives fwrq < D+1.
                                sb.Append(" and fwrq<''" + JString.GMTToLocal(jzsj).AddDays(1).ToString("yyyy-MM-dd") + "''");
                            }
                        }


                        if (!string.IsNullOrEmpty(requst["value"]))
                        {
                            sb.Append(" and ( xm like ''%" + EscapeNestedSqlText(requst["value"]) + "%'' or  sfz_hm like ''%" + EscapeNestedSqlText(requst["value"]) + "%'') ");
                        }
                        // Results are always limited to the operator's own dwid.
                        sb.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");

                        string dqlx = requst["dqlx"];
                        // The region id is shortened by JString.ShorDqid and then prefix-matched,
                        // so it matches every id that starts with it.
                        string dqid = EscapeNestedSqlText(JString.ShorDqid(requst["dqid"]));
                        if (!string.IsNullOrEmpty(dqid))
                        {
                            // dqlx picks the column: hkdz uses hkdz_dqid, jtzz uses xzdz_dqid and
                            // jzdz uses the unit's dqid. or needs any of the three and and needs
                            // all three; any other dqlx adds no region filter.
                            switch (dqlx)
                            {
                                case "hkdz":
                                    sb.Append(" and jbzl.hkdz_dqid like ''" + dqid + "%''");
                                    break;
                                case "jtzz":
                                    sb.Append(" and jbzl.xzdz_dqid like ''" + dqid + "%''");
                                    break;
                                case "jzdz":
                                    sb.Append(" and dwdm.dqid like ''" + dqid + "%''");
                                    break;
                                case "or":
                                    sb.Append(" and (dwdm.dqid like ''" + dqid + "%'' or jbzl.xzdz_dqid like ''" + dqid + "%'' or jbzl.hkdz_dqid like ''" + dqid + "%'')");
                                    break;
                                case "and":
                                    sb.Append(" and (dwdm.dqid like ''" + dqid + "%'' and jbzl.xzdz_dqid like ''" + dqid + "%'' and jbzl.hkdz_dqid like ''" + dqid + "%'')");
                                    break;
                            }
                        }
                        // The fwjg filter applies only when dqlx is set, even if no dqid was
                        // given.
                        if (!string.IsNullOrEmpty(dqlx))
                        {
                            if (!string.IsNullOrEmpty(requst["fwjg"])) sb.Append("  and fwjg = ''" + EscapeNestedSqlText(requst["fwjg"]) + "''  ");
                        }

                        // xh numbers rows by cjrq ascending, whatever sort was requested. Inside
                        // the nested literal, '''' stands for an empty string, so a missing
                        // address part adds nothing to the concatenation.
                        pageSql = " row_number() over(order by jbzl.cjrq asc) as xh,''" + kd + "''as kd,bsxwn.sjid as n_sjid,bsxwv.sjid as  v_sjid, jbzl.grid,jbzl.n_grid,jbzl.n_xm,jbzl.cjrq,jbzl.daid,xm,sfz_hm,nl,jbzl.lxdh,csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as xzdz_dqfhmc,ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as hkdz_dqfhmc,fwjg,fwjgmc,fwrq,fwys," + DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx'',jbzl.grid) as img ";

                        // Each left join keeps only the newest zt=0 row per daid (row_number over
                        // cjrq desc, rowid=1), so a record gets at most one v_sjid and one n_sjid
                        // and is still listed without them. The inner join drops records whose
                        // dwid has no dm_xtgl_dwdm row.
                        sql = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl  left join" +
                                //增加是否有孕育信息界面
                                "  (select row_number() over (PARTITION by daid order by cjrq desc) as rowid,daid,sjid  from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 ) as  bsxwv on bsxwv.daid=jbzl.daid and bsxwv.rowid=1 left join " +
                                //增加是否有分娩信息界面
                                "  (select row_number() over (PARTITION by daid order by cjrq desc) as rowid,daid,sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 ) as  bsxwn on bsxwn.daid=jbzl.daid  and bsxwn.rowid=1" +
                             "   inner join " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm  on dwdm.dwid = jbzl.dwid  ";

                        DataSet ds = JImportData.JGetDataSet("jbzl.daid", sql, pageSql, rowStart, rowEnd, sortStr, order, sb.ToString());
                        // Disposing a DataSet does not clear its tables, so the conversion on the
                        // next line still reads the rows.
                        ds.Dispose();
                        _json.Append(JString.DataSetToDataGrid(ds));
                        strCode = StatusCode._200;
                        strMsg = "数据获取成功";

                    }
                    else
                    {
                        // zkb_jz pages over the registration table, with RegisterTime as the
                        // default sort column.
                        if (type == "zkb_jz")
                        {
                            string pageSql = string.Empty;//分页sql
                            string sql = string.Empty;//查询sql 
                            string order = "desc";//排序：降、升
                            string sortStr = "RegisterTime";//排序列，必须指定排序列
                            if (!string.IsNullOrEmpty(requst["page"]))//当前页码
                            {
                                _pageCurrent = Convert.ToInt32(requst["page"]);//当前页数
                            }
                            if (!string.IsNullOrEmpty(requst["pageSize"]))//每页显示行数
                            {
                                _pageSize = Convert.ToInt32(requst["pageSize"]);//每页显示行数
                                if (_pageSize < 1)
                                {
                                    _pageSize = 1500;
                                }
                                //排序：升序降序
                                if (!string.IsNullOrEmpty(requst["sortOrder"]) && IsSafeSortOrder(requst["sortName"], requst["sortOrder"]))
                                {
                                    order = requst["sortOrder"];//asc desc
                                    sortStr = requst["sortName"];//排序字段
                                }
                            }
                            if (_pageCurrent > 0)
                            {
                                rowStart = (_pageCurrent - 1) * _pageSize + 1;
                                rowEnd = _pageCurrent * _pageSize;
                            }
                            StringBuilder sb = new StringBuilder();
                            if (!string.IsNullOrEmpty(requst["value"]))
                            {
                                sb.Append(" and (ContactID like ''%" + EscapeNestedSqlText(requst["value"]) + "%''  or Name like ''%" + EscapeNestedSqlText(requst["value"]) + "%'') ");
                            }
                            // Only rows with Age above 15 are listed, whatever else is filtered.
                            sb.Append(" and  Age>15  ");


                            JArray ja = new JArray();
                            JObject jb = new JObject();
                            //挂号科室信息获取：name、url、head、body
                            DepartmentInfo model1 = bDmxtgldwdmbmks.GetModel(currentOperator.yhid, currentOperator.ksid, currentOperator.dwid);
                            if (model1 != null)
                            {
                                jb = new JObject();
                                jb.Add("paramename", "DepartmentsName");
                                jb.Add("paramevalue", "孕产保健科");
                                ja.Add(jb);
                            }

                            jb = new JObject();
                            // RegisterTime1 and RegisterTime2 limit the request to today from
                            // 08:00:00 to 18:00:00.
                            jb.Add("paramename", "RegisterTime1");
                            jb.Add("paramevalue", DateTime.Now.ToString("yyyy-MM-dd") + " 08:00:00");
                            ja.Add(jb);

                            jb = new JObject();
                            jb.Add("paramename", "RegisterTime2");
                            jb.Add("paramevalue", DateTime.Now.ToString("yyyy-MM-dd") + " 18:00:00");
                            ja.Add(jb);

                            // The returned rows go through ToDataSet into a table whose columns
                            // are the public properties of I_Patiens, which the bulk copy writes
                            // into sj_his_HjyyGhxx.
                            List<I_Patiens> li = BZ_IO_PatienList(currentOperator, ja);

                            DataSet ds = ToDataSet(li);
                            ds.Dispose();
                            try
                            {
                                // A failed copy only records its message in strMsg. The listing
                                // below still runs and sets strMsg again when it succeeds.
                                DbHelper.SqlBulkCopyInsert(DbHelper._HIS, "sj_his_HjyyGhxx", ds.Tables[0]);
                            }
                            catch (Exception ex)
                            {
                                strMsg = JString.ReplaceAll(ex.Message);
                            }

                            // Columns are renamed to the names the other listings use (daid, xm,
                            // sfz_hm, lxdh, csrq, nl), and sfz_lx is the same fixed text on every
                            // row. No dwid or zt filter is applied to this table.
                            pageSql = "  row_number() over(order by RegisterTime asc) as xh,''" + kd + "''as kd,PatientID,PatientID as daid,PhoneNumber as lxdh, ''身份证''  as sfz_lx,RegisterTime as ghrq,Name as xm,Gender as xb,ContactID as sfz_hm,BirtDay as csrq,Age as nl,Nationality as gj,EthnicGroup as mz,Maritalstatus as hyzk,Occupation as zy,DegreeCode as whcd,WorkPlaceName as gzdd  ";

                            // Reads the same _HIS table the bulk copy above wrote to.
                            sql = JDBGeneral.DbHelper._HIS + ".dbo.sj_his_HjyyGhxx ";

                            DataSet ds1 = JImportData.JGetDataSet("PatientID", sql, pageSql, rowStart, rowEnd, sortStr, order, sb.ToString());
                            ds1.Dispose();
                            _json.Append(JString.DataSetToDataGrid(ds1));
                            strCode = StatusCode._200;
                            strMsg = "数据获取成功";

                        }
                        else if (type == "zkb_zg")
                        {
                            // zkb_zg uses the same columns and joins as the default listing, but
                            // only the value and dwid filters apply; dates, regions and fwjg are
                            // ignored.
                            string pageSql = string.Empty;//分页sql
                            string sql = string.Empty;//查询sql 
                            string order = "desc";//排序：降、升
                            string sortStr = "jbzl.cjrq";//排序列，必须指定排序列
                            if (!string.IsNullOrEmpty(requst["page"]))//当前页码
                            {
                                _pageCurrent = Convert.ToInt32(requst["page"]);//当前页数
                            }
                            if (!string.IsNullOrEmpty(requst["pageSize"]))//每页显示行数
                            {
                                _pageSize = Convert.ToInt32(requst["pageSize"]);//每页显示行数
                                if (_pageSize < 1)
                                {
                                    _pageSize = 1500;
                                }
                                //排序：升序降序
                                if (!string.IsNullOrEmpty(requst["sortOrder"]) && IsSafeSortOrder(requst["sortName"], requst["sortOrder"]))
                                {
                                    order = requst["sortOrder"];//asc desc
                                    sortStr = requst["sortName"];//排序字段
                                }
                            }
                            if (_pageCurrent > 0)
                            {
                                rowStart = (_pageCurrent - 1) * _pageSize + 1;
                                rowEnd = _pageCurrent * _pageSize;
                            }
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" and jbzl.zt=0 and dwdm.zt=0 ");
                            if (!string.IsNullOrEmpty(requst["value"]))
                            {
                                // Here value matches sfz_hm or xm, the same pair as the default
                                // listing's value filter.
                                sb.Append(" and (sfz_hm like ''%" + EscapeNestedSqlText(requst["value"]) + "%'' or  xm  like ''%" + EscapeNestedSqlText(requst["value"]) + "%'') ");
                            }

                            sb.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");
                            pageSql = " row_number() over(order by jbzl.cjrq asc) as xh,''" + kd + "''as kd,bsxwn.sjid as n_sjid,bsxwv.sjid as  v_sjid, jbzl.grid,jbzl.n_grid,jbzl.n_xm,jbzl.cjrq,jbzl.daid,xm,sfz_hm,nl,jbzl.lxdh,csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as xzdz_dqfhmc,ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as hkdz_dqfhmc,fwjg,fwjgmc,fwrq,fwys," + DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx'',jbzl.grid) as img ";
                            sql = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl  left join" +
                                    //增加是否有孕育信息界面
                                    "  (select row_number() over (PARTITION by daid order by cjrq desc) as rowid,daid,sjid  from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where zt=0 ) as  bsxwv on bsxwv.daid=jbzl.daid and bsxwv.rowid=1 left join " +
                                    //增加是否有分娩信息界面
                                    "  (select row_number() over (PARTITION by daid order by cjrq desc) as rowid,daid,sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where zt=0 ) as  bsxwn on bsxwn.daid=jbzl.daid  and bsxwn.rowid=1" +
                                 "   inner join " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dwdm  on dwdm.dwid = jbzl.dwid  ";

                            DataSet ds = JImportData.JGetDataSet("jbzl.daid", sql, pageSql, rowStart, rowEnd, sortStr, order, sb.ToString());
                            ds.Dispose();
                            _json.Append(JString.DataSetToDataGrid(ds));
                            strCode = StatusCode._200;
                            strMsg = "数据获取成功";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// List转换为DataSet
        /// </summary>
        public static DataSet ToDataSet(IList p_List)
        {
            // Columns come from the public properties of the first item, with their names and
            // types, and every item is read through those same properties, so all items must share
            // that type. DataTable rejects Nullable<T> column types, so such a property makes
            // Columns.Add throw.
            DataSet result = new DataSet();
            DataTable _DataTable = new DataTable();
            // An empty list gives one table with no columns or rows; a null list throws on Count.
            if (p_List.Count > 0)
            {
                System.Reflection.PropertyInfo[] propertys = p_List[0].GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo pi in propertys)
                {
                    _DataTable.Columns.Add(pi.Name, pi.PropertyType);
                }

                for (int i = 0; i < p_List.Count; i++)
                {
                    System.Collections.ArrayList tempList = new System.Collections.ArrayList();
                    foreach (System.Reflection.PropertyInfo pi in propertys)
                    {
                        object obj = pi.GetValue(p_List[i], null);
                        tempList.Add(obj);
                    }
                    object[] array = tempList.ToArray();
                    // Passing true accepts each row at once, so rows end up Unchanged rather than
                    // Added. With no primary key set, each array becomes a new row.
                    _DataTable.LoadDataRow(array, true);
                }
            }
            result.Tables.Add(_DataTable);
            return result;
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles every single quote for a value placed inside one SQL literal, so a'b becomes
            // a''b. Null stays null, and string concatenation then adds no text.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EscapeNestedSqlText(string value)
        {
            // Quadruples quotes for a value inside a literal that is itself inside an outer
            // literal, so a'b becomes a''''b.
            return value == null ? null : value.Replace("'", "''''");
        }

        private static bool IsSafeSortOrder(string sortName, string sortOrder)
        {
            // Accepts a sort only if sortName is non-empty and made only of letters, digits,
            // underscores and dots, and sortOrder is asc or desc in any case. jbzl.cjrq with desc
            // passes, but a name such as cjrq desc fails on the space.
            return !string.IsNullOrEmpty(sortName)
                && Regex.IsMatch(sortName, "^[A-Za-z0-9_.]+$")
                && (string.Equals(sortOrder, "asc", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase));
        }

    }

}
