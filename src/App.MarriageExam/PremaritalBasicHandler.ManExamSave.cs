/*
 * Serves premarital exam records to the client and saves the male partner's history inquiry,
 * replying in every case through JString.CallBackCode with strCode, strMsg and the text gathered
 * in _json. getDasy reads one table, chosen by the request's type, for a given daid and adds
 * identity fields from the basic record. HjyyJdarrSearch builds a filter, sort and row window and
 * hands them to the paging call for a list of the current operator's records. bsxwnSaveCallBack
 * checks permission, fills a model, queues the record SQL and a log SQL, and runs both in one
 * transaction. All methods share the request, the current operator and the reply fields inherited
 * from the base class.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections;
using System.Text.RegularExpressions;
using JGeneral;
using JDBGeneral;
using DataModels;
using BusinessLogic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        /// <summary>
        /// 获取档案数据
        /// </summary>
        /// <returns></returns>
        public string getDasy()
        {
           try
            {
                var jsonscore = new JObject();
                var daxxDt = new DataTable();
                var dataA = new JArray();
                var type = requst["type"];
                var daid = requst["daid"];
                var daidSql = EscapeSqlLiteral(daid);

                // The basic record is loaded once for every type and may be null, so each branch
                // that copies its fields checks it first.
                PremaritalBasicRecord model = bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                // An unmatched or missing type appends nothing, yet the method still reports
                // success with an empty data value.
                switch (type)
                {
                    case "hjyy_dasy":
                        // Only rows with zt=0 are read, and only the first such row is returned;
                        // with no row, dasy is sent as an empty object.
                        daxxDt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where daid='" + daidSql + "'and zt=0").Tables[0];
                        dataA = JArray.Parse(JGeneral.JsonHelper.SerializeObject(daxxDt));
                        if (dataA.Count > 0)
                        {
                            jsonscore = JObject.Parse(JsonHelper.SerializeObject(dataA[0]));
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonscore));
                        break;
                    case "bsxwn_dasy":
                        daxxDt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where   daid='" + daidSql + "' and zt=0").Tables[0];
                        dataA = JArray.Parse(JGeneral.JsonHelper.SerializeObject(daxxDt));
                        if (dataA.Count > 0)
                        {
                            jsonscore = JObject.Parse(JsonHelper.SerializeObject(dataA[0]));
                        }
                        if (model != null)
                        {
                            // JObject.Add throws if the row already has a column of this name, and
                            // the catch then reports that exception's message instead of data.
                            jsonscore.Add("n_xm", model.n_xm);
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonscore));
                        break;
                    case "bsxwv_dasy":
                        daxxDt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where   daid='" + daidSql + "' and zt=0").Tables[0];
                        dataA = JArray.Parse(JGeneral.JsonHelper.SerializeObject(daxxDt));
                        if (dataA.Count > 0)
                        {
                            jsonscore = JObject.Parse(JsonHelper.SerializeObject(dataA[0]));
                        }
                        if (model != null)
                        {
                            jsonscore.Add("xm", model.xm);
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonscore));
                        break;
                    case "pgbg_dasy":
                        daxxDt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_hjyy_pgbg where   daid='" + daidSql + "' and zt=0").Tables[0];
                        dataA = JArray.Parse(JGeneral.JsonHelper.SerializeObject(daxxDt));
                        if (dataA.Count > 0)
                        {
                            jsonscore = JObject.Parse(JsonHelper.SerializeObject(dataA[0]));
                        }
                        if (model != null)
                        {
                            // The report branch merges both partners' name, ID number, age and
                            // phone, and the plain and n_ prefixed pairs from the basic record sit
                            // side by side.
                            jsonscore.Add("xm", model.xm);
                            jsonscore.Add("n_xm", model.n_xm);
                            jsonscore.Add("sfz_hm", model.sfz_hm);
                            jsonscore.Add("n_sfz_hm", model.n_sfz_hm);
                            jsonscore.Add("nl", model.nl);
                            jsonscore.Add("n_nl", model.n_nl);
                            jsonscore.Add("lxdh", model.lxdh);
                            jsonscore.Add("n_lxdh", model.n_lxdh);
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonscore));
                        break;
                    case "zysf_dasy":
                        daxxDt = DbHelper.Query("select * from " + DbHelper._FN + ".dbo.sj_hjyy_zysfdj where daid='" + daidSql + "'  and zt=0 ").Tables[0];
                        dataA = JArray.Parse(JGeneral.JsonHelper.SerializeObject(daxxDt));
                        if (dataA.Count > 0)
                        {
                            jsonscore = JObject.Parse(JsonHelper.SerializeObject(dataA[0]));
                        }
                        if (model != null)
                        {
                            jsonscore.Add("xm", model.xm);
                            jsonscore.Add("sfz_hm", model.sfz_hm);
                            jsonscore.Add("lxdh", model.lxdh);
                            jsonscore.Add("nl", model.nl);
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonscore));
                        break;
                }
                // The table is disposed only when no exception was thrown; strCode is set to
                // success only after the switch has finished.
                daxxDt.Dispose();
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                // strCode is not set here, so the reply keeps whatever code was set before the
                // failure.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 获取婚检基本资料列表
        /// </summary>
        /// <returns></returns>
        public string HjyyJdarrSearch()
        {
            try
            {
                // The whole query runs only if the operator holds browse rights on the basic
                // table; otherwise AppCheckOperator fills strCode and strMsg and the reply carries
                // no rows.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string fields, tablename;
                    string orderfield = "desc", sortOrder = "jbzl.cjrq";
                    if (!string.IsNullOrEmpty(requst["page"])) //页码
                    {
                        _pageCurrent = System.Convert.ToInt32(requst["page"]);//当前页码
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))//每页条数
                    {
                        _pageSize = System.Convert.ToInt32(requst["pageSize"]);
                        // A page size below 1 falls back to 1500 rows, so a client without paging
                        // still gets one large page.
                        if (_pageSize < 1)//客户端无分页则默认此页面需要分页
                        {
                            _pageSize = 1500;
                        }
                        //客户端进行排序
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))//asc,desc
                        {
                            // Any value other than asc (case ignored) becomes desc.
                            orderfield = requst["sortOrder"].Trim().ToLower() == "asc" ? "asc" : "desc";
                            // The sort name is passed through only if it matches IsSafeSortName;
                            // anything else falls back to jbzl.cjrq.
                            sortOrder = IsSafeSortName(requst["sortName"]) ? requst["sortName"] : "jbzl.cjrq";
                        }
                    }
                    // Example: page 3 with size 20 gives rows 41 to 60; with no page number the
                    // row window keeps its earlier values.
                    if (_pageCurrent > 0)
                    {
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }

                    StringBuilder sqlWhere = new StringBuilder();
                    sqlWhere.Append(" and jbzl.zt=0 ");
                    if (!string.IsNullOrEmpty(requst["value"]))
                    {
                        // Quotes in the search text are removed, not doubled, because the filter
                        // text is written with doubled quotes throughout.
                        var searchValue = requst["value"].Replace("'", "");
                        sqlWhere.Append(" and ( n_xm like ''%" + searchValue + "%'' or  n_sfz_hm like ''%" + searchValue + "%'') ");
                    }
                    // Rows are limited to the operator's own unit and user id, so one list never
                    // mixes operators.
                    sqlWhere.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' and yhid=''" + currentOperator.yhid + "'' ");
                    // The xh row number is always ordered by cjrq ascending, apart from the sort
                    // chosen for the page.
                    fields = " row_number() over(order by jbzl.cjrq asc) as xh, jbzl.n_grid,jbzl.daid,n_xm,n_sfz_hm,n_nl,n_lxdh,n_csrq,isnull(n_xzdz_dqfhmc,'''')+ISNULL(n_xzdz_mx,'''') as n_xzdz_dqfhmc,ISNULL(n_hkdz_dqfhmc,'''')+ISNULL(n_hkdz_mx,'''') as n_hkdz_dqfhmc,fwjg,fwjgmc,fwrq,fwys,"
                + JDBGeneral.DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx_ar'',jbzl.n_grid) as img ";
                    tablename = JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl ";

                    //调用分页过程
                    DataSet ds = JImportData.JGetDataSet("jbzl.n_grid", tablename, fields, rowStart, rowEnd, sortOrder, orderfield, sqlWhere.ToString());
                    ds.Dispose();
                    _json.Append(JString.DataSetToDataGrid(ds));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        public string bsxwnSaveCallBack()
        {
            try
            {
                // A request without sjid is treated as a new record, and one with sjid as an edit
                // of that record.
                Boolean isNew = true; //数据库更改标志，默认新增
                string n_grid = requst["n_grid"];
                string daid = requst["daid"];
                var sjid = requst["sjid"];
                string writeMsg = string.Empty;
                if (!string.IsNullOrEmpty(sjid)) //列表存在ID，表示不是新增数据，需要更改数据保存到数据库
                {

                    isNew = false;
                }
                ArrayList alSQL = new ArrayList();
                // czfs is the action name the permission check tests, taken from the new or edit
                // flag.
                string czfs = JString.boolToCzfs(isNew);

                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_bsxwn", czfs, ref strCode, ref strMsg))
                {
                    ExamRecord model = new ExamRecord();
                    ExamRecord m = new ExamRecord();
                    var jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);//基本资料
                    // bsxwnWriteModel fills the model from the request and the basic record and
                    // returns any validation text in writeMsg.
                    model = bsxwnWriteModel(model, jbzl, out writeMsg);
                    if (!isNew)
                    {
                        model.sjid = sjid;
                        // The stored record is loaded into m, but the update SQL is built from the
                        // request model.
                        m = bSjhjyybsxwn.GetModel(currentOperator.yhid, model.sjid);
                    }

                    if (isNew)
                    {
                        model.cjrq = DateTime.Now;
                        model.cjczyxm = currentOperator.xm;
                        model.cjczyid = currentOperator.ryid;
                        // The new id comes from GetTableid for the operator's unit before the
                        // insert and log SQL are built, so both use the same sjid.
                        model.sjid = JImportData.GetTableid(currentOperator.dwid);

                        alSQL.Add(bSjhjyybsxwn.AddSql(model));
                        // The log line goes into the same list as the record SQL, so
                        // ExecuteSqlTran writes both or neither.
                        alSQL.Add(bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "add", "男方病史询问数据保存"));

                    }
                    else
                    {
                        model.gxrq = DateTime.Now;
                        model.gxczyxm = currentOperator.xm;
                        model.gxczyid = currentOperator.ryid;
                        alSQL.Add(bSjhjyybsxwn.UpdateSql(model));
                        alSQL.Add(bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "edit", "男方病史询问数据更新"));
                    }

                    this.strMsg = writeMsg;
                    // The SQL is built before this check, but it runs only when writeMsg is empty;
                    // otherwise strMsg carries the validation text and strCode is left unchanged.
                    if (string.IsNullOrEmpty(this.strMsg))
                    {

                        DbHelper.ExecuteSqlTran(alSQL);
                        strCode = StatusCode._200;
                        this.strMsg = "数据提交成功";

                        // The saved model, including the new sjid and dates, is returned so the
                        // client can switch to edit mode.
                        _json.Append(JsonHelper.SerializeObject(model));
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
        /// b is true for a new record, and the returned text lists every problem found; empty text
        /// means no problems.
        /// </summary>
        private string bsxwnSaveVal(Boolean b, ExamRecord model)
        {

            StringBuilder errMsg = new StringBuilder();
            if (b && string.IsNullOrEmpty(errMsg.ToString()))
            {
                // For a new record, any stored row with the same n_grid, daid and jcrq blocks the
                // save; jcrq is compared as its default DateTime text.
                var sameDayRecords = bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and jcrq='" + model.jcrq.ToString() + "'");
                if (sameDayRecords.Count > 0)
                {
                    errMsg.Append("该日已有检查记录存在!");
                }
            }
            if (!b)
            {
                // For an edit, the record's unit must be the operator's own or one under it, as
                // checkGxdw decides.
                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                {
                    errMsg.Append("非本单位(辖区单位)数据不能修改");
                }
            }
            return errMsg.ToString();

        }

        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits, underscores or dots, so
        /// jbzl.cjrq passes but cjrq desc (space) or 1col fail.
        /// </summary>
        private static bool IsSafeSortName(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[A-Za-z_][A-Za-z0-9_\.]*$");
        }
    }
}
