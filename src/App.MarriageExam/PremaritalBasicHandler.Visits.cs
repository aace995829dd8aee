/*
 * Serves the premarital exam endpoints: female exam history and detail lookups, default form
 * values for the male and female exams, saving and soft-deleting visit records with their orders,
 * and print data for order slips. Each public endpoint writes its payload into the shared _json
 * buffer, sets strCode and strMsg, and returns JString.CallBackCode with any trailing comma
 * trimmed from the buffer. jzjlSaveCallBack calls jzjlSave, which loads or creates a VisitRecord
 * and then fills it from the request through jzjlWriteModel. Validation messages gather in strMsg,
 * and a non-empty strMsg blocks the write. Data changes run through one ExecuteSqlTran call, and
 * log rows are written afterwards on a background Task.
 */
using AppInterFace;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubling each single quote keeps the value inside a single-quoted SQL literal, so
            // O'Brien becomes O''Brien. A null input is returned as null, and concatenation then
            // renders it as nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 女方检查历史记录查询
        /// </summary>
        /// <returns></returns>
        public string bsxwvHistory()
        {
            try
            {
                // Takes the newest active (zt=0) exam row for this grid and daid pair. Only
                // whether a row exists matters, because the value read back is the same grid.
                object obj = JDBGeneral.DbHelper.GetSingle("select top 1 grid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwv where grid='" + SqlValue(requst["grid"]) + "' and  daid='" + SqlValue(requst["daid"]) + "'  and zt=0  order by cjrq desc");
                DataTable dtExportData = new DataTable();
                // When no row matches, the empty DataTable is still serialized and the call still
                // reports success.
                if (obj != null)
                {
                    // The left join on jzjl.dybid = bsxw.sjid keeps exams that have no visit,
                    // leaving their jzid and jzkh null. The inner join requires an active basic
                    // record on daid. xh is a 1-based sequence ordered by fwrq, while the rows
                    // themselves are ordered by cjrq and limited to the operator's yhid.
                    dtExportData = JDBGeneral.DbHelper.Query("select bsxw.jclx,row_number() over(order by fwrq asc) as xh,  jbzl.xm,jbzl.daid,jbzl.grid,jbzl.dabh,jzjl.jzid,jzjl.jzkh,bsxw.sjid,zxzdjg,yxyj,bsxw.jcrq,jcjg,jcjgmc,bsxw.jcys,zz  from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxw left join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_jzjl jzjl on jzjl.dybid= bsxw.sjid and jzjl.zt=0 inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl on jbzl.daid= bsxw.daid where jbzl.zt=0 and bsxw.zt=0  and bsxw.grid='" + SqlValue(obj.ToString()) + "' and bsxw.yhid='" + currentOperator.yhid + "' order by bsxw.cjrq asc ").Tables[0];
                    dtExportData.Dispose();
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(dtExportData));
            }
            catch (Exception ex)
            {
                // Only the message is set here. strCode is not touched, so the response carries
                // whatever code the handler already held.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // TrimEnd removes trailing commas, such as the one the AppendFormat in bsxwvDasy
            // leaves after its fragment.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 女方检查详细信息查询
        /// </summary>
        /// <returns></returns>
        public string bsxwvDasy()
        {
            try
            {
                JObject jsonRow = new JObject();
                DataTable table = new DataTable();
                JArray ja = new JArray();
                // type selects the output. Only "bsxwv_dasy" produces data; any other value leaves
                // _json empty but still reports success.
                string type = requst["type"];
                string grid = requst["grid"];
                string daid = requst["daid"];
                string sjid = requst["sjid"];
                // Serializing the table and reparsing it gives a JArray of row objects. Only the
                // first one is used below.
                table = JDBGeneral.DbHelper.Query("select * from  " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwv where  sjid='" + SqlValue(sjid) + "'  and daid='" + SqlValue(daid) + "'").Tables[0];
                ja = JArray.Parse(JsonHelper.SerializeObject(table));
                switch (type)
                {
                    case "bsxwv_dasy":
                        // With no matching row, jsonRow stays an empty object, and the response
                        // can then hold only xm.
                        if (ja.Count > 0)
                        {
                            jsonRow = JObject.Parse(JsonHelper.SerializeObject(ja[0]));
                        }
                        // The person's name comes from the basic record. JObject.Add throws if the
                        // row already has an xm property, and the catch below would return that
                        // exception message.
                        DataModels.PremaritalBasicRecord jbzlModel = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                        if (jbzlModel != null)
                        {
                            jsonRow.Add("xm", jbzlModel.xm);
                        }
                        // Wraps the row as {"dasy":{...}} with a trailing comma, which the TrimEnd
                        // in the return removes. The doubled braces are escapes in the format
                        // string.
                        _json.AppendFormat("{{\"dasy\":{0}}},", JsonHelper.SerializeObject(jsonRow));
                        break;
                    default:
                        break;
                }
                table.Dispose();
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 男方检查默认值查询
        /// </summary>
        /// <returns></returns>
        public string bsxwnMrzRead()
        {
            try
            {
                // Fixed defaults for a new male exam form: history items start as 无 or 否, and
                // examination findings start as 正常 or 未见异常. No request parameters are read.
                JObject jsonRow = new JObject();
                jsonRow.Add("nkjb", "无");
                jsonRow.Add("fyyw", "无");
                jsonRow.Add("zsym", "无");
                jsonRow.Add("jsrl", "是");
                jsonRow.Add("yssc", "否");
                jsonRow.Add("sysrsh", "否");
                jsonRow.Add("xy", "否");
                jsonRow.Add("bdxy", "否");
                jsonRow.Add("yj", "不饮酒");
                jsonRow.Add("hjys", "否");
                jsonRow.Add("gzyl", "无");
                jsonRow.Add("tsgx", "无");
                jsonRow.Add("jjyl", "无");

                jsonRow.Add("hyzb", "是");
                jsonRow.Add("jszt", "正常");
                jsonRow.Add("tstt", "正常");
                jsonRow.Add("wg", "正常");
                jsonRow.Add("tsmr", "无");

                jsonRow.Add("pf", "正常");
                jsonRow.Add("jzx", "正常");
                jsonRow.Add("zy", "无");

                jsonRow.Add("fei", "正常");

                jsonRow.Add("gan", "正常");

                jsonRow.Add("szjz", "正常");
                jsonRow.Add("zl", "正常");

                jsonRow.Add("bsnl", "未见异常");
                jsonRow.Add("hj", "无");
                jsonRow.Add("bp", "未见异常");
                jsonRow.Add("ym", "未见异常");
                jsonRow.Add("yinj", "未见异常");
                jsonRow.Add("jsjmqz", "无");
                jsonRow.Add("ndxl", "未见异常");

                // jcrq is the server's current time, and jcjgid and jcysid come from the
                // operator's unit and staff ids, so the form opens filled in for the logged-in
                // examiner.
                jsonRow.Add("jcrq", DateTime.Now);
                jsonRow.Add("jcjgid", currentOperator.dwid);
                jsonRow.Add("jcysid", currentOperator.ryid);
                jsonRow.Add("zz", "否");
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(jsonRow));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 女方检查默认值查询
        /// </summary>
        /// <returns></returns>
        public string bsxwvMrzRead()
        {
            try
            {
                // Same shape as the male defaults. It uses fkjb instead of nkjb and adds bycs,
                // rsjb, sfgl, kc, yycx, the gc_ and ydjc_ groups, and rfqk. It drops hj, bp, yinj,
                // jsjmqz and ndxl.
                JObject jsonRow = new JObject();
                jsonRow.Add("fkjb", "无");
                jsonRow.Add("fyyw", "无");
                jsonRow.Add("zsym", "无");
                jsonRow.Add("bycs", "无");
                jsonRow.Add("rsjb", "无");
                jsonRow.Add("jsrl", "是");
                jsonRow.Add("yssc", "否");
                jsonRow.Add("sysrsh", "否");
                jsonRow.Add("xy", "否");
                jsonRow.Add("bdxy", "否");
                jsonRow.Add("yj", "不饮酒");
                jsonRow.Add("hjys", "否");
                jsonRow.Add("gzyl", "无");
                jsonRow.Add("tsgx", "无");
                jsonRow.Add("jjyl", "无");

                jsonRow.Add("hyzb", "是");
                jsonRow.Add("sfgl", "是");
                jsonRow.Add("kc", "否");
                jsonRow.Add("yycx", "否");
                jsonRow.Add("jszt", "正常");
                jsonRow.Add("tstt", "正常");
                jsonRow.Add("wg", "正常");
                jsonRow.Add("tsmr", "无");

                jsonRow.Add("pf", "正常");
                jsonRow.Add("jzx", "正常");
                jsonRow.Add("zy", "无");

                jsonRow.Add("fei", "正常");

                jsonRow.Add("gan", "正常");

                jsonRow.Add("szjz", "正常");
                jsonRow.Add("zl", "正常");

                jsonRow.Add("bsnl", "未见异常");
                jsonRow.Add("gc_wy", "未见异常");
                jsonRow.Add("gc_fmw", "正常");
                jsonRow.Add("ym", "未见异常");
                jsonRow.Add("gc_fj", "未见异常");

                jsonRow.Add("ydjc_wy", "未见异常");
                jsonRow.Add("ydjc_szdjx", "未见异常");
                jsonRow.Add("ydjc_fj", "未见异常");
                jsonRow.Add("ydjc_ym", "未见异常");

                jsonRow.Add("rfqk", "正常");
                jsonRow.Add("jcrq", DateTime.Now);
                jsonRow.Add("jcjgid", currentOperator.dwid);
                jsonRow.Add("jcysid", currentOperator.ryid);
                jsonRow.Add("zz", "否");
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(jsonRow));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 就诊记录保存
        /// </summary>
        /// <returns></returns>
        public string jzjlSaveCallBack()
        {
            try
            {
                // A non-empty jzid means the request edits an existing visit, and an empty one
                // means a new visit. This choice also decides the operation code passed to the
                // permission check.
                bool Isadd = true;
                string jzid = requst["jzid"];
                if (!string.IsNullOrEmpty(jzid))
                {
                    Isadd = false;
                }
                ArrayList sqlAddList = new ArrayList();
                ArrayList ListRz = new ArrayList();
                string CzCode = JString.boolToCzfs(Isadd);
                // When the permission check fails, nothing else runs. The response then uses
                // whatever strCode and strMsg the check set through its ref parameters.
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_jzjl", CzCode, ref strCode, ref strMsg))
                {

                    DataModels.VisitRecord czHmModel = new DataModels.VisitRecord();
                    DataModels.VisitRecord czHmModelOl = null;
                    AppYcf.sj_fybj_yzjl yzjlObj = new AppYcf.sj_fybj_yzjl(requst, currentOperator);
                    string dyb = requst["dyb"];
                    // A missing daid is replaced with the literal 未建档, so the visit always stores
                    // a non-empty archive id.
                    string daid = string.IsNullOrEmpty(requst["daid"]) ? "未建档" : requst["daid"];
                    string dybid = requst["dybid"];
                    czHmModel.dybid = dybid;
                    // jzjlSave finds the visit by the request's jzid or creates a new one, then
                    // applies the request fields. For a new visit, this is where jzid is assigned.
                    czHmModel = this.jzjlSave(dyb, dybid, requst["grid"], daid);
                    if (Isadd == false)
                    {
                        // For an edit, a second GetModel call supplies the stored record. It is
                        // used for the ownership check and the edit log, while czHmModel carries
                        // the request's changes.
                        czHmModelOl = BusinessLogic.bSjfybjjzjl.GetModel(currentOperator.yhid, requst["jzid"]);
                    }

                    else
                    {
                        // New visit numbers use the prefix "202" followed by the six-digit date,
                        // so every number for one day shares a nine-character prefix followed by a
                        // four-digit counter.
                        string djlsh = "202" + DateTime.Now.ToString("yyMMdd");
                        // Takes the highest active number with today's prefix, compared as bigint.
                        // When a value comes back, the new number is that value plus one, so a
                        // maximum ending in 0007 gives one ending in 0008.
                        object obj = JDBGeneral.DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + djlsh + "%'");
                        if (obj != null)
                        {
                            long jzdhNo = Convert.ToInt64(obj);
                            jzdhNo = jzdhNo + 1;
                            czHmModel.jzdh = jzdhNo.ToString();
                        }
                        else
                        {
                            // The first visit of the day gets counter 0001.
                            czHmModel.jzdh = djlsh + "0001";
                        }
                    }
                    List<DataModels.ExamOrder> listYzjl = new List<DataModels.ExamOrder>();
                    List<DataModels.ExamOrder> listYzjlRz = new List<DataModels.ExamOrder>();
                    if (!string.IsNullOrEmpty(requst["list"]))
                    {
                        // yzjlSave builds the order models for this visit's jzid and jzdh from the
                        // JSON list. By ref it also fills listYzjlRz with orders that are logged
                        // later in the background task.
                        listYzjl = yzjlObj.yzjlSave(czHmModel.jzid, czHmModel.jzdh, requst["list"], requst["yz_zxsj"], ref listYzjlRz);
                    }
                    // Only the first failing check in this chain sets strMsg. Its order is card
                    // number, name, visit category, complaint, history, unit, date, then doctor.
                    // The date check rejects any jzrq equal to or later than now. For a new visit,
                    // czHmModelOl is null, so the doctor check compares against the request's
                    // jzysid, which defaults to the operator.
                    if (string.IsNullOrEmpty(czHmModel.jzkh))
                    {
                        strMsg = "就诊卡号不能为空";
                    }
                    else if (string.IsNullOrEmpty(requst["xm"]))
                    {
                        strMsg = "姓名不能为空";
                    }
                    else if (string.IsNullOrEmpty(czHmModel.jzlb))
                    {
                        strMsg = "就诊不能为空";
                    }
                    else if (string.IsNullOrEmpty(czHmModel.zssm))
                    {
                        strMsg = "主诉不能为空";
                    }
                    else if (string.IsNullOrEmpty(czHmModel.bssm))
                    {
                        strMsg = "当前病史不能为空";
                    }
                    else if (czHmModel.dwid != currentOperator.dwid)
                    {
                        strMsg = "非单位数据不能修改";
                    }
                    else if (DateTime.Compare(czHmModel.jzrq, DateTime.Now) >= 0)
                    {
                        strMsg = "就诊日期不能大于当前日期";
                    }
                    else if ((czHmModelOl ?? czHmModel).jzysid != currentOperator.ryid)
                    {
                        strMsg = "非本人就诊数据不能修改";
                    }
                    // These edit checks run after the chain and can overwrite its message. A visit
                    // marked 已完成 can still be edited when the request brings at least one order.
                    if (Isadd == false)
                    {
                        if (czHmModelOl == null)
                        {
                            strMsg = "没有找到对应的就诊记录";
                        }
                        else if (czHmModel.process == "已完成" && listYzjl.Count < 1)
                        {
                            strMsg = "当前就诊进度已完成,不能修改";
                        }
                    }

                    // Order upserts are queued before the visit row, so the transaction runs order
                    // statements first and then the visit insert or update.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        foreach (DataModels.ExamOrder yzjlModel in listYzjl)
                        {
                            bool bljl = true;
                            if (bljl)
                            {
                                sqlAddList.Add(BusinessLogic.bSjfybjyzjl.InsertUpdateSqlForValue(yzjlModel));
                                ListRz.Add(BusinessLogic.YzjlLogWriter.WrieteRzSql(yzjlModel, currentOperator, "add", "就诊记录提交"));
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (Isadd)
                        {
                            // A new visit is logged from the new model. An edit is logged from the
                            // stored pre-edit model czHmModelOl.
                            sqlAddList.Add(BusinessLogic.bSjfybjjzjl.AddSql(czHmModel));
                            ListRz.Add(BusinessLogic.VisitRecordLogWriter.WrieteRzSql(czHmModel, currentOperator, "add", "就诊记录数据提交"));
                        }
                        else
                        {
                            sqlAddList.Add(BusinessLogic.bSjfybjjzjl.UpdateSql(czHmModel));
                            ListRz.Add(BusinessLogic.VisitRecordLogWriter.WrieteRzSql(czHmModelOl, currentOperator, "edit", "就诊记录数据提交"));
                        }
                        // All queued statements run in one transaction. If it throws, the catch at
                        // the end reports the message, and neither the success result nor the log
                        // task is produced.
                        JDBGeneral.DbHelper.ExecuteSqlTran(sqlAddList);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        this._json.Append(JsonHelper.SerializeObject(czHmModel));

                        sqlAddList = new ArrayList();
                        // Logging runs off the request thread, and the response does not wait for
                        // it. The task adds a log statement for each order in listYzjlRz to the
                        // statements already in ListRz and runs them as one transaction. Any
                        // failure is recorded through WriteExcption and never reaches the client.
                        Task tsk = new Task(() =>
                        {
                            try
                            {
                                if (listYzjlRz.Count > 0)
                                {

                                    foreach (DataModels.ExamOrder yzjlModel in listYzjlRz)
                                    {
                                        ListRz.Add(BusinessLogic.YzjlLogWriter.WrieteRzSql(yzjlModel, currentOperator, "add", "就诊记录提交"));
                                    }
                                }
                                if (ListRz.Count > 0)
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                            }
                            catch (Exception ex)
                            {
                                BusinessLogic.bRzexcption.WriteExcption("jzjlSaveCallBack", ex, currentOperator);
                            }
                        });
                        tsk.Start();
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
        /// 就诊记录生成
        /// </summary>
        /// <returns></returns>
        public DataModels.VisitRecord jzjlSave(string dyb, string dybid, string grid, string daid)
        {
            DataModels.VisitRecord model = new DataModels.VisitRecord();
            // The lookup uses the request's jzid directly. When nothing is found, whether because
            // the visit is new or the id is unknown, a fresh active model (zt=0) is built. It gets
            // a new jzid from GetTableid, the operator's yhid and dwid, and the dyb, dybid, grid
            // and daid passed in by the caller.
            model = BusinessLogic.bSjfybjjzjl.GetModel(currentOperator.yhid, requst["jzid"]);
            if (model == null)
            {
                model = new DataModels.VisitRecord();
                model.yhid = currentOperator.yhid;
                model.jzid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                model.dwid = currentOperator.dwid;
                model.zt = 0;
                model.dyb = dyb;
                model.dybid = dybid;
                model.grid = grid;
                model.daid = daid;
                model.patientid = requst["patientid"];
                model.ghid = requst["ghid"];
                // An absent mkid (null) defaults to "202", but an empty string is kept. process on
                // a fresh model is empty, so it becomes 就诊中 unless the request supplies one.
                model.mkid = requst["mkid"] == null ? "202" : requst["mkid"];
                model.process = requst["process"] == null ? string.IsNullOrEmpty(model.process) ? "就诊中" : model.process : Convert.ToString(requst["process"]);

            }
            // Found and newly created records both pass through jzjlWriteModel, so request fields
            // always win over stored ones.
            this.jzjlWriteModel(model);
            return model;
        }
        public void jzjlWriteModel(DataModels.VisitRecord model)
        {
            // For each request-driven field, an absent parameter (null) keeps the model's value,
            // while an empty string overwrites it. jzyy and jzyyid are always reset to the
            // operator's unit.
            model.jzkh = requst["jzkh"] == null ? model.jzkh : Convert.ToString(requst["jzkh"]);
            model.jzrq = requst["jzrq"] == null ? model.jzrq : JString.GMTToLocal(requst["jzrq"]);
            model.jzlb = requst["jzlb"] == null ? model.jzlb : Convert.ToString(requst["jzlb"]);
            model.jzyy = currentOperator.dwmc;
            model.jzyyid = currentOperator.dwid;
            // The doctor id defaults to the operator's staff id. The name comes from the staff
            // table, falling back to the operator's own name when no row matches.
            model.jzysid = requst["jzysid"] == null ? currentOperator.ryid : Convert.ToString(requst["jzysid"]);
            DataModels.StaffCode rymodel = BusinessLogic.bDmxtgldwrydm.GetModel(currentOperator.yhid, model.jzysid);
            if (rymodel != null)
                model.jzys = rymodel.xm;
            else
                model.jzys = currentOperator.xm;
            // The department id defaults to the operator's department, and its name falls back to
            // the operator's ksmc when the lookup finds nothing.
            model.jzksid = requst["jzksid"] == null ? currentOperator.ksid : Convert.ToString(requst["jzksid"]);
            DataModels.DepartmentInfo dwksmodel = BusinessLogic.bDmxtgldwdmbmks.GetModel(currentOperator.yhid, model.jzksid, currentOperator.dwid);
            if (dwksmodel != null)
                model.jzksmc = dwksmodel.mc;
            else
                model.jzksmc = currentOperator.ksmc;

            model.zssm = requst["zssm"] == null ? model.zssm : Convert.ToString(requst["zssm"]);
            // An absent bssm keeps the stored value, or 无 when that is empty. This means a new
            // visit without bssm still passes the history check in jzjlSaveCallBack.
            model.bssm = requst["bssm"] == null ? string.IsNullOrEmpty(model.bssm) ? "无" : model.bssm : Convert.ToString(requst["bssm"]);
            model.cbzd = requst["cbzd"] == null ? model.cbzd : Convert.ToString(requst["cbzd"]);
            // wxyz and wxcf are both true when no order list is sent, and both false when one is.
            model.wxyz = string.IsNullOrEmpty(requst["list"]) ? true : false;
            model.wxcf = string.IsNullOrEmpty(requst["list"]) ? true : false;
            model.last_modified = DateTime.Now;
        }
        /// <summary>
        /// 就诊记录删除
        /// </summary>
        /// <returns></returns>
        public string jzjlDelete()
        {
            ArrayList sqlAddList = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // The visit is loaded before the permission check. A missing record skips everything
            // else and returns only the not-found message.
            DataModels.VisitRecord czHmModel = BusinessLogic.bSjfybjjzjl.GetModel(currentOperator.yhid, requst["jzid"]);
            if (czHmModel != null)
            {
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_jzjl", "delete", ref strCode, ref strMsg))
                {

                    // Deletion requires the operator's unit, the visit's own doctor and a process
                    // other than 已完成. The first failing check sets the message.
                    if (czHmModel.dwid != currentOperator.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    else if (czHmModel.jzysid != currentOperator.ryid)
                    {
                        strMsg = "非本人提交的就诊信息不能删除";
                    }
                    else if (czHmModel.process == "已完成")
                    {
                        strMsg = "已完结就诊记录不能删除";
                    }
                    else
                    {
                        // The log statement is built before zt is changed. Deletion is a soft
                        // delete that sets zt to 1 and stamps last_modified.
                        ListRz.Add(BusinessLogic.VisitRecordLogWriter.WrieteRzSql(czHmModel, currentOperator, "delete ", "就诊记录删除"));
                        czHmModel.zt = 1;
                        czHmModel.last_modified = DateTime.Now;
                        sqlAddList.Add(BusinessLogic.bSjfybjjzjl.UpdateSql(czHmModel));
                        // Every order of the visit is also marked zt=1. An order that is 已缴费 or
                        // 已完成 stops the loop with a message, and then none of the queued updates
                        // run, because strMsg is no longer empty.
                        List<DataModels.ExamOrder> list = BusinessLogic.bSjfybjyzjl.GetModelFilter(currentOperator.yhid, " and jzid='" + czHmModel.jzid + "'");
                        if (list.Count > 0)
                        {
                            foreach (DataModels.ExamOrder czhm in list)
                            {
                                ListRz.Add(BusinessLogic.YzjlLogWriter.WrieteRzSql(czhm, currentOperator, "delete", "就诊记录删除"));
                                czhm.zt = 1;
                                czhm.last_modified = DateTime.Now;
                                sqlAddList.Add(BusinessLogic.bSjfybjyzjl.UpdateSql(czhm));
                                if (czhm.process == "已缴费" || czhm.process == "已完成")
                                {
                                    strMsg = "本次就诊已有医嘱是" + czhm.process + ",不能删除";
                                    break;
                                }
                            }
                        }
                    }
                    // Only runs when every check passed. As in the save path, log writes follow on
                    // a background task whose failures are recorded and not returned.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        JDBGeneral.DbHelper.ExecuteSqlTran(sqlAddList);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
                        Task tsk = new Task(() =>
                        {
                            try
                            {
                                if (ListRz.Count > 0)
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                }
                            }
                            catch (Exception ex)
                            {
                                BusinessLogic.bRzexcption.WriteExcption("jzjlDelete", ex, currentOperator);
                            }
                        });
                        tsk.Start();
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的就诊记录";
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 医嘱单打印
        /// </summary>
        /// <returns></returns>
        public string yzPrintView()
        {
            try
            {
                string jzid = string.Empty;
                string type = requst["type"];
                string daid = requst["daid"];
                string dyb = string.Empty;
                // type picks the exam table whose visit is printed. Any other value leaves dyb
                // empty.
                if (type == "bsxwn")
                {
                    dyb = "sj_hjyy_bsxwn";
                }
                else if (type == "bsxwv")
                {
                    dyb = "sj_hjyy_bsxwv";
                }
                // Reads an active visit for this archive and exam table. The loop keeps the jzid
                // of the row returned, and jzid stays empty when there is none.
                DataTable table1 = JDBGeneral.DbHelper.Query("select top 1 * from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_jzjl where daid='" + SqlValue(daid) + "' and dyb='" + dyb + "' and zt=0").Tables[0];

                foreach (DataRow row1 in table1.Rows)
                {
                    jzid = row1["jzid"].ToString();
                }
                // Each distinct order category of the visit produces print slips in the switch
                // below.
                DataTable yzflTable = JDBGeneral.DbHelper.Query("select distinct yzfl from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_yzjl where jzid='" + SqlValue(jzid) + "'").Tables[0];
                JObject jsonRow = new JObject();
                JObject jzjlRow = new JObject();
                JArray ja = new JArray();
                DataTable table = new DataTable();
                DataModels.VisitRecord czHmModel = BusinessLogic.bSjfybjjzjl.GetModel(currentOperator.yhid, jzid);
                if (czHmModel != null)
                {
                    jzjlRow = JObject.Parse(JsonHelper.SerializeObject(czHmModel));
                    string xm = string.Empty;
                    string sNlText = string.Empty;
                    string xb = string.Empty;
                    int iTag = 0;
                    string getBz = string.Empty;
                    // Name, sex and age are filled only when the visit has a grid and the basic
                    // record exists, and otherwise stay empty. The male slip uses n_csrq and n_xm,
                    // and the female slip uses csrq and xm. GetYzNlYl writes the age text into
                    // sNlText, measured from the birth date to now.
                    if (!string.IsNullOrEmpty(czHmModel.grid))
                    {
                        DataModels.PremaritalBasicRecord jbzlModel = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, czHmModel.daid);
                        if (jbzlModel != null)
                        {
                            if (type == "bsxwn")
                            {
                                xb = "男";
                                JString.GetYzNlYl("nl", jbzlModel.n_csrq, DateTime.Now, out sNlText, out iTag, out getBz);
                                xm = jbzlModel.n_xm;
                            }
                            else if (type == "bsxwv")
                            {
                                xb = "女";
                                JString.GetYzNlYl("nl", jbzlModel.csrq, DateTime.Now, out sNlText, out iTag, out getBz);
                                xm = jbzlModel.xm;
                            }
                        }
                    }
                    jzjlRow.Add("xm", xm);
                    jzjlRow.Add("xb", xb);
                    jzjlRow.Add("nl", sNlText);



                    foreach (DataRow row in yzflTable.Rows)
                    {
                        string yzfl = row["yzfl"].ToString();
                        StringBuilder sb = new StringBuilder();
                        switch (yzfl)
                        {
                            // All lab items share one slip. Their names are joined with full-width
                            // commas, and the last comma is trimmed, so items A and B give "A，B".
                            case "化验":
                                jsonRow = new JObject();
                                jsonRow.Add("type", yzfl);
                                table = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_yzjl_sqd_hjyy where jzid='" + SqlValue(jzid) + "' and yzfl='化验' order by xh asc").Tables[0];
                                foreach (DataRow row2 in table.Rows)
                                {
                                    sb.Append(row2["mc"] + "，");
                                }
                                jsonRow.Add("sqxm", sb.ToString().TrimEnd('，'));
                                jsonRow.Add("title", "化验检查申请单");
                                jsonRow.Add("wxts", "");
                                // Merging copies the visit fields and the name, sex and age into
                                // the slip, so each slip can be printed on its own.
                                jsonRow.Merge(jzjlRow);

                                ja.Add(jsonRow);

                                break;
                            // Imaging gets one slip per item, titled with the item name plus 申请单.
                            // wxts joins the exam location and the cleaned note with '|'.
                            case "影像":
                                table = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_yzjl_sqd_hjyy where jzid='" + SqlValue(jzid) + "' and yzfl='影像' order by xh asc").Tables[0];
                                foreach (DataRow row1 in table.Rows)
                                {
                                    jsonRow = new JObject();
                                    jsonRow.Add("type", yzfl);
                                    jsonRow.Add("sqxm", row1["mc"].ToString());
                                    jsonRow.Add("title", row1["mc"] + "申请单");
                                    sb = new StringBuilder();
                                    sb.Append("检查地点：" + row1["jcdd"] + "|");
                                    sb.Append(JString.ReplaceAll(row1["bzsm"].ToString()));
                                    // Trimming '|' drops the separator when the note is empty, so
                                    // "检查地点：X|" becomes "检查地点：X".
                                    jsonRow.Add("wxts", sb.ToString().TrimEnd('|').TrimStart('|'));
                                    jsonRow.Merge(jzjlRow);
                                    ja.Add(jsonRow);
                                }
                                break;
                            default:
                                break;
                        }

                    }

                    yzflTable.Dispose();
                    table.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    // Serializes the slips as one JSON array. It is empty when the visit has no
                    // lab or imaging orders.
                    _json.Append(JsonHelper.SerializeObject(ja));
                }
                else
                {
                    // strCode is not set on this path, so the response keeps the handler's
                    // existing code.
                    strMsg = "没有找到对应的就诊信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

    }



}
