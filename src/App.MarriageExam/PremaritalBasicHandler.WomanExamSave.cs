/*
 * Serves the premarital exam history-inquiry requests. Two read actions return male history rows
 * as JSON, one save action inserts or updates a female history record, and a validator checks that
 * record. Each public action reads its parameters from requst, writes its outcome into the shared
 * strCode, strMsg and _json fields, and returns them through JString.CallBackCode with a trailing
 * comma trimmed from _json. Queries are built by string concatenation, with values passed through
 * SqlText. The save collects insert or update commands and log commands in one list and runs them
 * in a single ExecuteSqlTran call only when no error text was produced.
 */
using DataModels;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace App.MarriageExam
{
    /// <summary>
    /// 婚姻医学检查业务类
    /// </summary>
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g.
            // O'Neil becomes O''Neil; null stays null, which string concatenation then turns into
            // an empty literal ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 婚检--男方病史询问查询操作
        /// </summary>
        /// <returns></returns>
        public string bsxwnHistory()
        {
            try
            {
                // This only checks that a zt=0 row exists for the n_grid and daid pair; the found
                // n_grid, not daid, then drives the main query, so it can return rows of other
                // daid values under the same n_grid.
                object n_grid = JDBGeneral.DbHelper.GetSingle("select top 1 n_grid from "+JDBGeneral.DbHelper._FN+".dbo.sj_hjyy_bsxwn where n_grid='" + SqlText(requst["n_grid"]) + "' and daid='" + SqlText(requst["daid"]) + "'  and zt=0  order by cjrq desc");
                DataTable dt = new DataTable();
                // When no row matches, dt stays an empty table and the action still answers 200
                // with it.
                if (n_grid!=null)
                {
                    // xh numbers rows by fwrq ascending while the output is ordered by cjrq
                    // ascending, so xh need not follow row order; the left join keeps history rows
                    // with no zt=0 visit record, leaving jzid and jzkh null.
                    dt = JDBGeneral.DbHelper.Query("select bsxw.jclx,row_number() over(order by fwrq asc) as xh,  jbzl.n_xm,jbzl.n_grid,jbzl.daid,jbzl.n_dabh,jzjl.jzid,jzjl.jzkh,bsxw.sjid,zxzdjg,yxyj,bsxw.jcrq,jcjg,jcjgmc,bsxw.jcys,zz  from "+JDBGeneral.DbHelper._FN+".dbo.sj_hjyy_bsxwn bsxw " +
                    " left join "+JDBGeneral.DbHelper._FN+".dbo.sj_fybj_jzjl jzjl on jzjl.dybid= bsxw.sjid and jzjl.zt=0 "+
                    " inner join "+JDBGeneral.DbHelper._FN+".dbo.sj_hjyy_jbzl jbzl on jbzl.daid= bsxw.daid where jbzl.zt=0 and bsxw.zt=0  and bsxw.n_grid='"+SqlText(n_grid)+"' and bsxw.yhid='" + SqlText(this.currentOperator.yhid) + "' order by bsxw.cjrq asc ").Tables[0];
                    dt.Dispose();
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(dt));
            }
            catch (Exception e)
            {
                // Only the message changes on failure; strCode keeps whatever value it held before
                // the call.
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 婚检--男方病史询问查询操作
        /// </summary>
        /// <returns></returns>
        public string bsxwnDasy()
        {
            try
            {
                JObject dasy = new JObject();
                DataTable dt = new DataTable();
                JArray json = new JArray();
                var type = requst["type"];
                var daid = requst["daid"];
                var sjid = requst["sjid"];
                // The row is matched by sjid and daid without the zt=0 condition used in
                // bsxwnHistory, so rows with any zt value are returned.
                dt = JDBGeneral.DbHelper.Query("select * from  "+JDBGeneral.DbHelper._FN+".dbo.sj_hjyy_bsxwn where   sjid='" + SqlText(sjid) + "' and daid='" + SqlText(daid) + "'").Tables[0];
                json = JArray.Parse(JsonHelper.SerializeObject(dt));
                // Only type bsxwn_dasy produces output; any other value leaves _json empty yet
                // still answers 200.
                switch (type)
                {
                    case "bsxwn_dasy":
                        if (json.Count > 0)
                        {
                            // With no matching row, dasy stays an empty object and may end up
                            // holding only n_xm.
                            dasy = JObject.Parse(JsonHelper.SerializeObject(json[0]));
                        }
                        var jbzl = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                        if (jbzl != null)
                        {
                            // JObject.Add throws if the row already has an n_xm property; the
                            // catch then reports that exception's message.
                            dasy.Add("n_xm", jbzl.n_xm);
                        }
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(dasy));
                        break;
                }
                dt.Dispose();
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 婚检--女方病史询问保存操作
        /// </summary>
        /// <returns></returns>
        public string bsxwvSaveCallBack()
        {
            try
            {
                bool isAdd = true;
                var id = requst["sjid"];
                var daid = requst["daid"];
                String errStr = String.Empty;
                // An empty or missing sjid means a new record; any other value means editing the
                // record with that key.
                if (!String.IsNullOrEmpty(id))
                {
                    isAdd = false;
                }
                ArrayList cmdList = new ArrayList();
                string czfs = JString.boolToCzfs(isAdd);
                // When the check fails, no model is built or saved and the response carries
                // whatever strCode and strMsg hold after the call.
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_bsxwv", czfs, ref strCode, ref strMsg))
                {
                    DataModels.FemaleHistoryRecord model = new DataModels.FemaleHistoryRecord();
                    FemaleHistoryRecord oldmodel = new FemaleHistoryRecord();
                    DataModels.PremaritalBasicRecord jbzlModel = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                    // bsxwvWriteModel fills the model from the request and the basic record and
                    // reports problems in errStr, which later decides whether anything is saved.
                    model = bsxwvWriteModel(model, jbzlModel, out errStr);
                    if (!isAdd)
                    {
                        oldmodel = BusinessLogic.bSjhjyybsxwv.GetModel(currentOperator.yhid, model.sjid);
                    }
                    if (isAdd)
                    {
                        model.cjczyid = currentOperator.ryid;
                        model.cjczyxm = currentOperator.xm;
                        model.cjrq = DateTime.Now;
                        // The new key is assigned before AddSql and the log command are built so
                        // both carry it, and after bsxwvWriteModel so it replaces any value set
                        // there.
                        model.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                        cmdList.Add(BusinessLogic.bSjhjyybsxwv.AddSql(model));
                        cmdList.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(model, currentOperator, "add", "女方病史询问数据保存"));
                        // writeModel receives the same list, so any command it adds runs in the
                        // same ExecuteSqlTran call.
                        this.writeModel(model, cmdList);
                    }
                    else
                    {
                        model.gxczyid = currentOperator.ryid;
                        model.gxczyxm = currentOperator.xm;
                        model.gxrq = DateTime.Now;
                        // The request key overrides what bsxwvWriteModel set, so the update
                        // targets the record named by sjid.
                        model.sjid = id;
                        cmdList.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(model));
                        cmdList.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(model, currentOperator, "edit", "女方病史询问数据修改"));
                    }
                    // When errStr holds text, the collected commands are dropped and that text
                    // becomes the message, with strCode left as the permission check set it.
                    strMsg = errStr;
                    if (String.IsNullOrEmpty(strMsg))
                    {
                        JDBGeneral.DbHelper.ExecuteSqlTran(cmdList);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JsonHelper.SerializeObject(model));
                        if (!String.IsNullOrEmpty(model.yxyj))
                        {
                            // The message is sent only after the commands ran without throwing and
                            // only when yxyj is filled.
                            AppOpenIFS.OpenIFS.hjMessageSend(jbzlModel.sfz_hm, jbzlModel.fwjgmc,model);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 婚检--女方病史询问检查空验证操作
        /// </summary>
        private string bsxwvSaveVal(Boolean b, DataModels.FemaleHistoryRecord model)
        {
            // Every failed rule appends its text in order; an empty return means the record
            // passes. b is true for a new record and false for an edit.
            StringBuilder errMsg = new StringBuilder();
            // The four conclusion fields are required only when the exam type is 婚检.
            if (model.jclx == "婚检")
            {
                if (String.IsNullOrEmpty(model.jcjg))
                {
                    errMsg.Append("检查结果不能为空!");
                }
                if (String.IsNullOrEmpty(model.hqwszx))
                {
                    errMsg.Append("婚前卫生咨询不能为空!");
                }
                if (String.IsNullOrEmpty(model.zxzdjg))
                {
                    errMsg.Append("咨询诊断结果不能为空!");
                }
                if (String.IsNullOrEmpty(model.yxyj))
                {
                    errMsg.Append("医学意见不能为空!");
                }
            }
            if (model.jcrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                errMsg.Append("检查日期不能为空!");
            }
            if (String.IsNullOrEmpty(model.jcjgid))
            {
                errMsg.Append("检查机构不能为空!");
            }
            if (String.IsNullOrEmpty(model.jcysid))
            {
                errMsg.Append("检查医生不能为空!");
            }
            // Compare(Now, jcrq) > 0 requires jcrq to be strictly earlier than the current moment,
            // so a jcrq equal to Now also fails.
            if (!(System.DateTime.Compare(System.DateTime.Now,model.jcrq) > 0))
            {
                errMsg.Append("检查日期不能大于当前日期!");
            }
            // zzrq gets the same strict before-now rule, and it is checked whether or not it was
            // filled.
            if (!(System.DateTime.Compare(System.DateTime.Now,model.zzrq) > 0))
            {
                errMsg.Append("转诊日期不能大于当前日期!");
            }
            // An unset yyrq is skipped. A set one must be today or later: a yyrq of yesterday
            // gives Compare > 0 and an error, while today at midnight gives 0 and passes.
            if (model.yyrq != eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                if ((System.DateTime.Compare(System.DateTime.Today, model.yyrq) > 0))
                {
                    errMsg.Append("预约日期不能小于当前日期!");
                }
            }
            // The same-day duplicate lookup runs only for new records and only when every earlier
            // rule passed, so no query is made for a record already rejected.
            if (b == true && string.IsNullOrEmpty(errMsg.ToString()))
            {
                // jcrq enters the filter through DateTime.ToString, which formats it with the
                // current culture and includes the time part.
                List<FemaleHistoryRecord> sameDayRecords = BusinessLogic.bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + SqlText(model.grid) + "' and jcrq='" + model.jcrq.ToString() + "'and daid='" + SqlText(model.daid) + "'");
                if (sameDayRecords.Count > 0)
                {
                    errMsg.Append("该日已有检查记录窜在!");
                }
            }
            // Edits also require checkGxdw to accept the record's dwid for the current operator.
            if (b == false)
            {
                if (!BusinessLogic.bLoginCzy.checkGxdw(currentOperator, model.dwid))
                {
                    errMsg.Append("非本单位(辖区单位)数据不能修改");
                }
            }
            return errMsg.ToString();
        }

    }
}
