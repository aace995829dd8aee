/*
 * Serves print and photo requests for a premarital exam handler. Each print method checks the
 * operator's print right on sj_hjyy_jbzl, finds the newest active record for the request's daid,
 * loads it through a business object and returns it as JSON through JString.CallBackCode. The
 * methods share the handler's strCode, strMsg and _json fields: the permission check fills strCode
 * and strMsg by reference, and each method appends its payload to _json, sometimes with a trailing
 * comma that is trimmed before returning. rsjjPrint and csqxPrint join delivery, child and defect
 * rows into a DataTable, using rs2Array and rowToDictionary to turn defect details into a JSON
 * string per row. photoSave and photoLoad key photo records by the jzid found from an order id,
 * and writeModel queues insert and log SQL for an order and its imaging check into a caller's
 * list.
 */
using AppInterFace;
using DataModels;
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BusinessLogic;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        #region 妇科检查申请单打印Start

        /// <summary>
        /// Returns the newest sj_hjyy_bsxwn row with zt=0 for requst["daid"], or an empty JSON
        /// object when there is none, with strCode 200 in both cases; a failed permission check
        /// leaves _json untouched and strCode and strMsg as the check set them.
        /// </summary>
        public string bsxwnPrint()
        {
            try
            {
                var d = new JObject();
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    // top 1 with order by cjrq desc picks the latest created row; the daid value
                    // has its apostrophes doubled by EscapeSqlLiteral before it is placed inside
                    // the quotes.
                    var sjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (sjid != null)
                    {
                        // The sjid found above is used as a filter so the full model comes through
                        // the business object for this yhid rather than from the raw query.
                        var lstManager = bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and sjid='" + sjid + "'");
                        if (lstManager.Count > 0)
                        {
                            // Round-trips the model through JSON so d becomes a JObject with the
                            // model's serialized property names; only the first match is used.
                            d = JObject.Parse(JsonHelper.SerializeObject(lstManager[0]));
                        }
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    this._json.Append(JsonHelper.SerializeObject(d));
                }
            }
            catch (Exception ex)
            {
                // An exception replaces only the message and keeps whatever strCode held at that
                // point.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // CallBackCode wraps strCode, strMsg and the _json text under the data key.
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString());
        }

        /// <summary>
        /// Same flow as bsxwnPrint, reading sj_hjyy_bsxwv through bSjhjyybsxwv.
        /// </summary>
        public string bsxwvPrint()
        {
            try
            {
                var d = new JObject();
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    var sjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (sjid != null)
                    {
                        var lstManager = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and sjid='" + sjid + "'");
                        if (lstManager.Count > 0)
                        {
                            d = JObject.Parse(JsonHelper.SerializeObject(lstManager[0]));
                        }
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    this._json.Append(JsonHelper.SerializeObject(d));
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString());
        }

        /// <summary>
        /// Same flow as bsxwnPrint, reading sj_hjyy_pgbg through bSjhjyypgbg.
        /// </summary>
        public string pgbgPrint()
        {
            try
            {
                var d = new JObject();
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    var sjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_pgbg where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (sjid != null)
                    {
                        var lstManager = bSjhjyypgbg.GetModelFilter(currentOperator.yhid, " and sjid='" + sjid + "'");
                        if (lstManager.Count > 0)
                        {
                            d = JObject.Parse(JsonHelper.SerializeObject(lstManager[0]));
                        }
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    this._json.Append(JsonHelper.SerializeObject(d));
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString());
        }

        /// <summary>
        /// Same flow as bsxwnPrint, reading sj_hjyy_zysfdj through bSjhjyyzysfdj.
        /// </summary>
        public string zysfPrint()
        {
            try
            {
                var d = new JObject();
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    var sjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_zysfdj where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (sjid != null)
                    {
                        var lstManager = bSjhjyyzysfdj.GetModelFilter(currentOperator.yhid, " and sjid='" + sjid + "'");
                        if (lstManager.Count > 0)
                        {
                            d = JObject.Parse(JsonHelper.SerializeObject(lstManager[0]));
                        }
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    this._json.Append(JsonHelper.SerializeObject(d));
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString());
        }

        /// <summary>
        /// --------查出新生儿基本情况------
        /// </summary>
        /// <returns></returns>
        public string rsjjPrint()
        {
            var xse = string.Empty;

            var newTable = new DataTable();
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    // The delivery link ckid comes from the newest active sj_hjyy_jbzl row for the
                    // daid; when there is none, nothing is appended and the data part stays empty
                    // even though strCode is set to 200 below.
                    var ckid = DbHelper.GetSingle("select top 1 ckid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (ckid != null)
                    {
                        // FMdt holds every active sj_ycf_ck_fmdj row for this yhid and ckid; it is
                        // returned as fmxx, and child rows are only gathered when it is not empty.
                        var FMdt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_ycf_ck_fmdj where yhid='" + currentOperator.yhid + "' and ckid='" + ckid.ToString() + "' and zt=0 ").Tables[0];
                        if (FMdt.Rows.Count > 0)
                        {
                            var lst = bSjycfckxsedj.GetModelFilter(currentOperator.yhid, " and ckid='" + ckid.ToString() + "' and zt=0 ");
                            if (lst.Count > 0)
                            {
                                // Columns are created only when children exist, so with no
                                // children xse is serialized from a table with neither columns nor
                                // rows.
                                newTable.Columns.Add("tc");
                                newTable.Columns.Add("xm");
                                newTable.Columns.Add("xb");
                                newTable.Columns.Add("csyz");
                                newTable.Columns.Add("tz");
                                newTable.Columns.Add("tw");
                                newTable.Columns.Add("cssj");
                                newTable.Columns.Add("csjj");
                                newTable.Columns.Add("csqx");
                                newTable.Columns.Add("qxqk");
                                newTable.Columns.Add("qxys");

                                for (var i = 0; i < lst.Count; i++)
                                {
                                    var dr = newTable.NewRow();
                                    // xse is reset for each child so a child without defect
                                    // details gets an empty qxqk instead of the previous child's
                                    // text.
                                    xse = string.Empty;
                                    dr["tc"] = lst[i].tc;
                                    dr["xm"] = lst[i].xm;
                                    dr["xb"] = lst[i].xb;
                                    dr["csyz"] = lst[i].csyz;
                                    dr["tz"] = lst[i].tz;
                                    dr["tw"] = lst[i].tw;
                                    dr["cssj"] = lst[i].cssj;
                                    dr["csjj"] = lst[i].csjj;
                                    dr["qxys"] = lst[i].qxys;
                                    // The bool csqx is written as one of two fixed text labels
                                    // rather than as true or false.
                                    dr["csqx"] = lst[i].csqx ? "是" : "否";

                                    // The defect registration lookup on etid and ckid only decides
                                    // whether detail rows are read; the details themselves are
                                    // filtered by etid alone.
                                    var lstMx = bSjycfckqxedj.GetModelFilter(currentOperator.yhid, " and etid='" + lst[i].etid + "' and ckid='" + ckid.ToString() + "' and zt=0");
                                    if (lstMx.Count > 0)
                                    {
                                        var lstMxmx = bSjycfckqxedjmx.GetModelFilter(currentOperator.yhid, " and etid='" + lst[i].etid + "' and zt=0");
                                        if (lstMxmx.Count > 0)
                                        {
                                            List<List<string>> tmpup = new List<List<string>>();
                                            List<string> tmpcolumn = new List<string>();
                                            tmpcolumn.Add("zdxm");
                                            tmpcolumn.Add("zdxm_mx");

                                            List<string> tmpvaluei;
                                            for (int j = 0; j < lstMxmx.Count; j++)
                                            {
                                                tmpvaluei = new List<string>();
                                                tmpvaluei.Add(lstMxmx[j].zdxm);
                                                tmpvaluei.Add(lstMxmx[j].zdxm_mx);

                                                tmpup.Add(tmpvaluei);

                                                // rs2Array runs on every pass over the growing
                                                // tmpup, so after the loop xse holds the JSON array
                                                // of all detail rows; two details give an array of
                                                // two objects, each with zdxm and zdxm_mx.
                                                xse = rs2Array(tmpcolumn, tmpup);
                                            }
                                        }
                                    }
                                    dr["qxqk"] = xse;
                                    newTable.Rows.Add(dr);
                                }
                            }
                        }
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                        // Both tables go out as one object with a trailing comma, which the
                        // TrimEnd(',') in the return removes.
                        this._json.AppendFormat("{{\"fmxx\":{0},\"xse\":{1}}},", JString.DataTableToJson(FMdt), JString.DataTableToJson(newTable));
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds one row per active defect registration for the newest ckid of the daid, joined
        /// with the matching child's birth data, and returns the rows as xse.
        /// </summary>
        public string csqxPrint()
        {
            var xse = string.Empty;

            var newTable = new DataTable();
            // Becomes true once any registration has detail rows; it decides between returning the
            // whole table and an empty array.
            var hasDefectDetails = false;
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    var ckid = DbHelper.GetSingle("select top 1 ckid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (ckid != null)
                    {
                        var FMdt = DbHelper.Query("select * from  " + DbHelper._FN + ".dbo.sj_ycf_ck_fmdj where yhid='" + currentOperator.yhid + "' and ckid='" + ckid.ToString() + "' and zt=0 ").Tables[0];
                        if (FMdt.Rows.Count > 0)
                        {

                            newTable.Columns.Add("tc");
                            newTable.Columns.Add("xm");
                            newTable.Columns.Add("xb");
                            newTable.Columns.Add("csyz");
                            newTable.Columns.Add("tz");
                            newTable.Columns.Add("tw");
                            newTable.Columns.Add("cssj");
                            newTable.Columns.Add("csjj");
                            newTable.Columns.Add("csqx");
                            newTable.Columns.Add("qxqk");
                            newTable.Columns.Add("qxys");
                            newTable.Columns.Add("zdyj");
                            newTable.Columns.Add("qtyj");
                            newTable.Columns.Add("tbrq");
                            newTable.Columns.Add("tbys");
                            newTable.Columns.Add("tbjgmc");


                            // Unlike rsjjPrint, rows here are driven by defect registrations, not
                            // by children.
                            var lst = bSjycfckqxedj.GetModelFilter(currentOperator.yhid, "  and ckid='" + ckid.ToString() + "' and zt=0");
                            if (lst.Count > 0)
                            {
                                for (var i = 0; i < lst.Count; i++)
                                {
                                    var dr = newTable.NewRow();
                                    xse = string.Empty;
                                    var lstAdd = bSjycfckxsedj.GetModelFilter(currentOperator.yhid, " and ckid='" + lst[i].ckid + "' and etid='" + lst[i].etid + "' and zt=0 ");
                                    // When no child matches the ckid and etid, the birth columns
                                    // of this row stay empty while the registration columns are
                                    // still filled.
                                    if (lstAdd.Count > 0)
                                    {
                                        dr["tc"] = lstAdd[0].tc;
                                        dr["xm"] = lstAdd[0].xm;
                                        dr["xb"] = lstAdd[0].xb;
                                        dr["csyz"] = lstAdd[0].csyz;
                                        dr["tz"] = lstAdd[0].tz;
                                        dr["tw"] = lstAdd[0].tw;
                                        dr["cssj"] = lstAdd[0].cssj;
                                        dr["csjj"] = lstAdd[0].csjj;
                                        dr["qxys"] = lstAdd[0].qxys;
                                        dr["csqx"] = lstAdd[0].csqx ? "是" : "否";
                                    }

                                    dr["zdyj"] = lst[i].zdyj;
                                    // The output column qtyj is filled from the model field
                                    // zdyj_qt.
                                    dr["qtyj"] = lst[i].zdyj_qt;
                                    dr["tbrq"] = lst[i].tbrq;
                                    dr["tbys"] = lst[i].tbys;
                                    dr["tbjgmc"] = lst[i].tbjgmc;


                                    // Details are matched by etid only, as in rsjjPrint.
                                    var lstMx = bSjycfckqxedjmx.GetModelFilter(currentOperator.yhid, " and etid='" + lst[i].etid + "'  and zt=0");
                                    if (lstMx.Count > 0)
                                    {
                                        hasDefectDetails = true;
                                        var tmpcolumn = new List<string>();
                                        tmpcolumn.Add("zdxm");
                                        tmpcolumn.Add("zdxm_mx");
                                        List<List<string>> tmpup = new List<List<string>>();
                                        List<string> tmpvaluei;
                                        for (int j = 0; j < lstMx.Count; j++)
                                        {
                                            tmpvaluei = new List<string>();
                                            tmpvaluei.Add(lstMx[j].zdxm);
                                            tmpvaluei.Add(lstMx[j].zdxm_mx);
                                            tmpup.Add(tmpvaluei);
                                            // As in rsjjPrint, the last rs2Array call covers all
                                            // detail rows for this etid.
                                            xse = rs2Array(tmpcolumn, tmpup);
                                        }
                                    }
                                    dr["qxqk"] = xse;
                                    newTable.Rows.Add(dr);
                                }
                            }
                        }
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                        // If any registration had details, every row is returned, including those
                        // with an empty qxqk; otherwise xse is [] even when rows were built.
                        if (hasDefectDetails)
                        {
                            this._json.AppendFormat("{{\"xse\":{0}}},", JString.DataTableToJson(newTable));
                        }
                        else
                        {
                            this._json.AppendFormat("{{\"xse\":{0}}},", "[]");
                        }
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // TrimEnd drops the comma left by AppendFormat; when no ckid was found the data part
            // is empty.
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 组织数据格式转换衔接
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string rs2Array(List<string> columns, List<List<string>> data)
        {

            // Maps each row to a dictionary keyed by the column names and serializes the sequence
            // as a JSON array of objects.
            return JsonHelper.SerializeObject(data.Select(x => rowToDictionary(columns, x)));
        }

        /// <summary>
        /// 组织数据格式转换衔接2
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static Dictionary<string, string> rowToDictionary(List<string> columns, List<string> data)
        {
            // Each column is paired with the value at its own index: columns [zdxm, zdxm_mx] and
            // row [a, b] give {zdxm: a, zdxm_mx: b}; a row shorter than the column list throws,
            // and repeated column names make ToDictionary throw.
            return columns.ToDictionary(x => x, x => data[columns.IndexOf(x)]);
        }

        #endregion  妇科检查申请单打印End

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each apostrophe so the value fits inside a single-quoted SQL literal, for
            // example a'b becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Queues, in this order, the insert SQL for an ExamOrder, its log SQL, the insert SQL for
        /// its ExamOrderImagingCheck and that record's log SQL into sqlList; nothing is executed
        /// here.
        /// </summary>
        private void writeModel(FemaleHistoryRecord model, ArrayList sqlList)
        {

            ExamOrder _model = new ExamOrder();
            ExamOrderImagingCheck imagingModel = new ExamOrderImagingCheck();

            // The starting yzdh is the text 202, the current date as yyMMdd and 00, read as an
            // 11-digit number.
            Int64 yzdh = Convert.ToInt64("202" + DateTime.Now.ToString("yyMMdd") + "00");

            // The like pattern keeps the first nine characters and allows exactly two more, so it
            // finds the highest yzdh with the same date part; when one exists the new number is
            // that value plus one, so a maximum ending in 07 yields one ending in 08.
            var yzdhs = DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + DbHelper._FN + ".dbo.sj_fybj_yzjl where yzdh like '" + yzdh.ToString().Substring(0, 9) + "__' ");
            if (yzdhs != null)
            {
                Int64 s = Convert.ToInt64(yzdhs);
                s++;
                yzdh = s;
            }

            _model = new ExamOrder();

            _model.yhid = currentOperator.yhid;
            _model.yzid = model.daid;
            _model.yzmc = "妇科B超检查";
            // sjid and jzid come from two separate GetTableid calls for the same dwid.
            _model.sjid = JImportData.GetTableid(currentOperator.dwid);
            _model.jzid = JImportData.GetTableid(currentOperator.dwid);
            _model.yzdh = yzdh.ToString();
            _model.sl = 1;
            _model.free = false;
            _model.xh = 1;
            _model.process = "已完成";//系统默认设置为已完成
            _model.zt = 0;
            _model.lrr = currentOperator.xm;
            _model.lrrid = currentOperator.ryid;
            _model.lrsj = DateTime.Now;
            _model.dwid = currentOperator.dwid;
            _model.dy = false;
            _model.last_modified = DateTime.Now;
            // The order's insert and log SQL are queued before the imaging record's, so the list
            // keeps that order.
            sqlList.Add(bSjfybjyzjl.AddSql(_model));
            sqlList.Add(YzjlLogWriter.WrieteRzSql(_model, currentOperator, "add", "妇科B超检查新增"));


            imagingModel = new ExamOrderImagingCheck();
            imagingModel.yhid = currentOperator.yhid;
            imagingModel.yxid = JImportData.GetTableid(currentOperator.dwid);
            // The imaging record links to the order through the order's yzid and jzid.
            imagingModel.yzid = _model.yzid;
            imagingModel.jzid = _model.jzid;
            // yxlr takes bcbz and yxjg takes bcjcjg from the history record; executor and reviewer
            // are both the current operator, each stamped with DateTime.Now.
            imagingModel.yxlr = model.bcbz;
            imagingModel.zxysid = currentOperator.ryid;
            imagingModel.zxys = currentOperator.xm;
            imagingModel.zxsj = DateTime.Now;
            imagingModel.shysid = currentOperator.ryid;
            imagingModel.shys = currentOperator.xm;
            imagingModel.shsj = DateTime.Now;
            imagingModel.xh = 0;
            imagingModel.img = false;
            imagingModel.jglx = "拍照";
            imagingModel.yxjg = model.bcjcjg;
            imagingModel.dwid = currentOperator.dwid;
            imagingModel.zt = 0;
            imagingModel.last_modified = DateTime.Now;
            sqlList.Add(bSjfybjyzjlyxjc.AddSql(imagingModel));
            sqlList.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(imagingModel, currentOperator, "add", "妇科B超影像检查记录新增"));
        }


        /// <summary>
        /// Returns the existing photo record for this yhid, dyb and dybid, or a new one with add
        /// set to true; either way last_modified, httpurl and imgbase are overwritten, and the
        /// caller uses add to choose between Add and Update.
        /// </summary>
        public sj_photo_yzjl photoWriteModel(string dyb, string dybid, string url, string img, out bool add)
        {
            add = false;
            sj_photo_yzjl _model = bSjphotoyzjl.GetModel(currentOperator.yhid, dyb, dybid);
            if (_model == null)
            {
                _model = new sj_photo_yzjl();
                _model.yhid = currentOperator.yhid;
                _model.dyb = dyb;
                _model.dybid = dybid;
                _model.zt = 0;
                add = true;
            }
            _model.last_modified = DateTime.Now;
            _model.httpurl = url;
            _model.imgbase = img;
            return _model;
        }

        public string photoSave()
        {
            try
            {
                var dyb = requst["dyb"];
                var dybid = requst["dybid"];
                var img = requst["img"];
                // The photo is keyed by the order's jzid rather than by dybid; when no
                // sj_fybj_yzjl row has yzid equal to dybid, nothing is stored and strCode keeps
                // its earlier value.
                var jzid = DbHelper.GetSingle("select top 1 jzid from " + DbHelper._FN + ".dbo.sj_fybj_yzjl where yzid='" + EscapeSqlLiteral(dybid) + "'");
                if (jzid != null)
                {
                    // The base64 image is turned into a URL under the jzid and YXJC, and the
                    // record keeps only that URL because imgbase is passed as an empty string.
                    var url = JString.Base64toHttpUrl(requst, img, jzid.ToString(), "YXJC");
                    sj_photo_yzjl returnModelOld = new sj_photo_yzjl();
                    bool add = false;
                    sj_photo_yzjl _model = photoWriteModel(dyb, jzid.ToString(), url, "", out add);
                    if (add)
                    {
                        bSjphotoyzjl.Add(_model);
                    }
                    else
                    {
                        // The stored record is read before Update runs, and it is this read
                        // record, not _model, that the edit log receives.
                        returnModelOld = bSjphotoyzjl.GetModel(currentOperator.yhid, dyb, jzid.ToString());
                        bSjphotoyzjl.Update(_model);
                    }

                    // The url object gets a trailing comma that TrimEnd removes on return.
                    _json.AppendFormat("{{\"url\":\"{0}\"}},", url);
                    strCode = StatusCode._200;
                    strMsg = "图像提交成功";
                    // Logging sits in its own try with an empty catch, so a log failure leaves the
                    // success code and the url in the response.
                    try
                    {
                        if (add)
                        {
                            bRzsjphotoyzjl.WrieteRz(_model, currentOperator, "add", strMsg);
                        }
                        else
                        {
                            bRzsjphotoyzjl.WrieteRz(returnModelOld, currentOperator, "edit", strMsg);
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    strMsg = "没有知道对应的医嘱记录信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        public string photoLoad()
        {
            try
            {
                // tbname is used as the photo lookup key in the position where photoSave passes
                // dyb.
                var tbname = requst["tbname"];
                var dyb = requst["dyb"];
                var dybid = requst["dybid"];
                // The jzid is resolved from dybid the same way as in photoSave.
                var jzid=DbHelper.GetSingle("select top 1 jzid from "+DbHelper._FN+".dbo.sj_fybj_yzjl where yzid='" + EscapeSqlLiteral(dybid) + "'");
                        if (jzid != null)
                        {var model =  bSjfybjyzjlyxjc.GetModel(currentOperator.yhid, jzid.ToString(), dybid);
                if (model != null)
                {
                    sj_photo_yzjl _model =  bSjphotoyzjl.GetModel(currentOperator.yhid, tbname,jzid.ToString());
                        if (_model != null)
                        {
                            _json.Append(JsonHelper.SerializeObject(_model));
                        }
                    
                }
                }
                // strCode is 200 whether or not a photo was found.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
