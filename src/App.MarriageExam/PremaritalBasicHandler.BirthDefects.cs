using AppInterFace;
using DataModels;
using BusinessLogic;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 查询全缺陷登记列表
        /// </summary>
        /// <returns></returns>
        public string qxeallSearch()
        {
            // Returns one page of active (zt=0) sj_ycf_ck_xsedj rows joined to sj_hjyy_jbzl,
            // keeping only rows whose qxys is filled and differs from the literal none text,
            // limited to the operator's region, plus a computed djzt column. Any exception message
            // replaces strMsg, and the response is still built from the shared fields.
            try
            {
                // Nothing is queried unless the operator may browse sj_hjyy_jbzl; on refusal
                // AppCheckOperator fills strCode and strMsg by reference and the empty _json is
                // returned.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string fields = string.Empty;
                    string tables = string.Empty;
                    string sortOrder = "desc";
                    string sortName = "jbzl.cjrq";
                    // page and pageSize are stored in shared fields, so when a parameter is absent
                    // the value the handler already holds is used; a non-numeric value makes
                    // Convert.ToInt32 throw, which ends in the catch block.
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A size of zero or less becomes 1500 rows per page.
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        // The sort parameters are read only inside the pageSize branch, so a
                        // request without pageSize sorts by jbzl.cjrq descending.
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            // Any sortOrder other than asc, in any letter case, becomes desc, and
                            // sortName replaces the default only when IsSafeSortField accepts it.
                            sortOrder = string.Equals(requst["sortOrder"], "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";
                            sortName = IsSafeSortField(requst["sortName"]) ? requst["sortName"] : sortName;
                        }
                    }
                    // Converts the 1-based page into an inclusive row range; for example, page 3
                    // with pageSize 20 gives rows 41 to 60. For page 0 or less, rowStart and
                    // rowEnd keep whatever values they already held.
                    if (_pageCurrent > 0)
                    {
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder sqlWhere = new StringBuilder();
                    // Literals in this where fragment are written with doubled single quotes, and
                    // each condition appended below keeps that form; adding a condition with plain
                    // single quotes would not match the rest of the text.
                    sqlWhere.Append(" and jbzl.zt=0 and xsedj.zt=0 and xsedj.qxys is not null and xsedj.qxys!=''无'' ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        // Single quotes are stripped from the search text before it is wrapped in
                        // a contains pattern, so ab'c searches for abc.
                        sqlWhere.Append(" and sfz_hm like ''%" + requst["sfz_hm"].Replace("'", "") + "%''");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sqlWhere.Append(" and jbzl.xm like ''%" + requst["xm"].Replace("'", "") + "%''");
                    }

                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        // fwrq holds start,end. A value with no comma gives only a start bound,
                        // and a value that begins with a comma gives only an end bound.
                        string startDate = requst["fwrq"].Split(',').Length != 0 ? requst["fwrq"].Split(',')[0] : "";
                        string endDate = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(startDate))
                        {
                            // The date is parsed by JString.GMTToLocal and cut to yyyy-MM-dd, so
                            // any time part is dropped.
                            sqlWhere.Append(" and fwrq>=''" + JString.GMTToLocal(startDate).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(endDate))
                        {
                            // The end bound is exclusive at the following day, so rows at any time
                            // on the chosen end day are still included.
                            sqlWhere.Append(" and fwrq<''" + JString.GMTToLocal(endDate).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }
                    // Keeps rows whose xzdz_dqid starts with the prefix derived from the
                    // operator's czyjb and dqid, so every region code under that prefix matches.
                    sqlWhere.Append("  and xzdz_dqid like ''" + JString.ShorDqid(JString.GetDqid_xq(currentOperator.czyjb, currentOperator.dqid)) + "%''  ");
                    // djzt is computed per row by counting active sj_ycf_ck_qxedj_mx rows for the
                    // child's etid: one or more gives the registered label, none gives the
                    // unregistered one.
                    fields = " jbzl.grid,jbzl.n_grid,jbzl.cjrq,xsedj.etid, case when  (select count (*) from " + DbHelper._FN + ".dbo.sj_ycf_ck_qxedj_mx  where  etid=xsedj.etid and zt=0 )>0 then ''已登记'' else ''未登记'' end as djzt ,jbzl.ycfid,jbzl.ckid,jbzl.daid,jbzl.xm as mq_xm,sfz_hm,nl,lxdh,csrq,xsedj.xm ,xsedj.cssj,xsedj.csyz,xsedj.jkzk,xsedj.sc,xsedj.tz,xsedj.tw,xsedj.qxys";
                    // The inner join drops sj_hjyy_jbzl rows that have no sj_ycf_ck_xsedj row with
                    // the same ckid, and a ckid with several such rows yields one output row for
                    // each.
                    tables = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl " +
                        "inner  join " + DbHelper._FN + ".dbo.sj_ycf_ck_xsedj xsedj on xsedj.ckid=jbzl.ckid    ";
                    // JGetDataSet receives jbzl.daid first, then the join, the field list, the row
                    // range, the sort and the where fragment; the result is turned into grid JSON
                    // in the shared _json buffer.
                    DataSet dataSet = JImportData.JGetDataSet("jbzl.daid", tables, fields, rowStart, rowEnd, sortName, sortOrder, sqlWhere.ToString());
                    dataSet.Dispose();
                    _json.Append(JString.DataSetToDataGrid(dataSet));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // The trailing comma is trimmed from _json before it is wrapped in the callback
            // envelope together with strCode and strMsg.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 查询未登记缺陷列表
        /// </summary>
        /// <returns></returns>
        public string wdjqxeSearch()
        {
            // Uses the same paging, sorting, text, date and region rules as qxeallSearch, with one
            // extra condition: only children whose etid has no active sj_ycf_ck_qxedj record are
            // returned, so no djzt column is needed.
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "browse", ref strCode, ref strMsg))
                {
                    string fields = string.Empty;
                    string tables = string.Empty;
                    string sortOrder = "desc";
                    string sortName = "jbzl.cjrq";
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortOrder = string.Equals(requst["sortOrder"], "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";
                            sortName = IsSafeSortField(requst["sortName"]) ? requst["sortName"] : sortName;
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder sqlWhere = new StringBuilder();
                    sqlWhere.Append(" and jbzl.zt=0 and xsedj.zt=0 and xsedj.qxys is not null and xsedj.qxys!=''无'' ");
                    // The correlated count must be zero, which excludes any child that already has
                    // an sj_ycf_ck_qxedj row with zt=0. A record that qxeDelete set to zt=1 does
                    // not count, so that child appears here again.
                    sqlWhere.Append(" and (select count(*) from " + DbHelper._FN + ".dbo.sj_ycf_ck_qxedj qxedj " +
                        " where  qxedj.etid=xsedj.etid  and qxedj.zt=0)=0 ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sqlWhere.Append(" and sfz_hm like ''%" + requst["sfz_hm"].Replace("'", "") + "%''");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sqlWhere.Append(" and jbzl.xm like ''%" + requst["xm"].Replace("'", "") + "%''");
                    }

                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        string startDate = requst["fwrq"].Split(',').Length != 0 ? requst["fwrq"].Split(',')[0] : "";
                        string endDate = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(startDate))
                        {
                            sqlWhere.Append(" and fwrq>=''" + JString.GMTToLocal(startDate).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(endDate))
                        {
                            sqlWhere.Append(" and fwrq<''" + JString.GMTToLocal(endDate).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }
                    // This is the same region prefix filter as in the full search.
                    sqlWhere.Append("  and xzdz_dqid like ''" + JString.ShorDqid(JString.GetDqid_xq(currentOperator.czyjb, currentOperator.dqid)) + "%''  ");
                    fields = " jbzl.grid,jbzl.n_grid,jbzl.cjrq,xsedj.etid,jbzl.ycfid,jbzl.ckid,jbzl.daid,jbzl.xm as mq_xm,sfz_hm,nl,lxdh,csrq,xsedj.xm ,xsedj.cssj,xsedj.csyz,xsedj.jkzk,xsedj.sc,xsedj.tz,xsedj.tw,xsedj.qxys";
                    tables = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl " +
                        "inner  join "+DbHelper._FN+ ".dbo.sj_ycf_ck_xsedj xsedj on xsedj.ckid=jbzl.ckid   ";
                    DataSet dataSet = JImportData.JGetDataSet("jbzl.daid", tables, fields, rowStart, rowEnd, sortName, sortOrder, sqlWhere.ToString());
                    dataSet.Dispose();
                    _json.Append(JString.DataSetToDataGrid(dataSet));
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

        /// <summary>
        /// Builds the form data for one child's defect registration from etid. It returns the
        /// stored DefectRecord if one exists, otherwise a new one prefilled from the operator and
        /// the NewbornRecord, in both cases with birth fields and the ordered detail list added.
        /// </summary>
        public string qxedjInit()
        {
            try
            {
                string etid = requst["etid"];
                JObject model = new JObject();
                NewbornRecord xsedj = bSjycfckxsedj.GetModel(currentOperator.yhid, etid);
                // Without a NewbornRecord for etid nothing is built, and only the not-found
                // message is returned, with strCode left as it was.
                if (xsedj != null)
                {
                    DefectRecord qxedj = bSjycfckqxedj.GetModel(currentOperator.yhid, etid);
                    // A new record is not saved here; it only carries defaults for the form: the
                    // operator's unit and person, the current time, and the child's etid, ckid, xm
                    // and xb.
                    if (qxedj == null)
                    {
                        qxedj = new DefectRecord();
                        qxedj.tbjgid = currentOperator.dwid;
                        qxedj.tbysid = currentOperator.ryid;
                        qxedj.tbrq = DateTime.Now;
                        qxedj.etid = xsedj.etid;
                        qxedj.ckid = xsedj.ckid;
                        qxedj.xm = xsedj.xm;
                        qxedj.xb = xsedj.xb;
                    }


                    // Serializing and reparsing turns the record into a JObject so extra keys can
                    // be added. JObject.Add throws if a property of the same name already exists,
                    // so these keys must not clash with DefectRecord's serialized property names.
                    model = JObject.Parse(JsonHelper.SerializeObject(qxedj));
                    model.Add("cssj", xsedj.cssj);
                    model.Add("csyz", xsedj.csyz);
                    model.Add("tz", xsedj.tz);
                    // The NewbornRecord field csjj is sent under the key rsjj.
                    model.Add("rsjj", xsedj.csjj);
                    //查询明细列表
                    JArray mxlist = new JArray();
                    // Detail rows are matched by etid, escaped through EscapeSqlText, and ordered
                    // with the oldest modification first.
                    List<DefectDetail> mxtemp = bSjycfckqxedjmx.GetModelFilter(currentOperator.yhid, " and etid='" + EscapeSqlText(etid) + "' order by last_modified asc");
                  
                    if (mxtemp.Count > 0)
                    {
                        foreach (DefectDetail mx in mxtemp)
                        {
                            mxlist.Add( JObject.Parse(JsonHelper.SerializeObject(mx)));
                        }

                    }
                    // qxmxlist is always present; it is an empty array when no detail rows exist.
                    model.Add("qxmxlist", mxlist);
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(model));
                }
                else
                {
                    strMsg = "没有找到对应的缺陷儿登记信息";
                }

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Saves one child's defect record and its detail rows. Whether a DefectRecord already
        /// exists for etid decides between add and edit. Every insert, update and log statement is
        /// built into list, the record is checked, and the whole list runs in one
        /// DbHelper.ExecuteSqlTran call only when the checks leave strMsg empty.
        /// </summary>
        public string qxedjSave()
        {
            try
            {
                bool isAdd = true;
                String etid = requst["etid"];
                // model is the stored record, or null on the first save; it is used only to choose
                // between add and edit and as the old values for the edit rules in qxedjSaveVal.
                DefectRecord model=  bSjycfckqxedj.GetModel(currentOperator.yhid,etid);
                NewbornRecord xsedj = bSjycfckxsedj.GetModel(currentOperator.yhid, etid);

                if (model != null)
                {
                    isAdd = false;
                }


                ArrayList list = new ArrayList();
                string czfs = JString.boolToCzfs(isAdd);
                // qxedj starts as a new DefectRecord rather than a copy of model, so the fallbacks
                // below read the new object's values, and a field missing from the request is
                // written with that value on update.
                DefectRecord qxedj = new DefectRecord();
                DefectDetail qxedjmx = new DefectDetail();


                // The operation name checked against sj_ycf_ck_qxedj comes from isAdd through
                // JString.boolToCzfs, so permission to add and permission to edit are checked
                // separately.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_ck_qxedj", czfs, ref strCode, ref strMsg))
                {
                    if (xsedj != null)
                    {

                        qxedj.yhid = currentOperator.yhid;
                        qxedj.etid = xsedj.etid;
                        qxedj.ckid = xsedj.ckid;
                        qxedj.xm = xsedj.xm;
                        qxedj.xb = xsedj.xb;

                        // A key absent from the request keeps the current value, while a key that
                        // is present but empty sets an empty string, which validation then reports
                        // for zdyj.
                        qxedj.zdyj = requst["zdyj"] == null ? qxedj.zdyj : requst["zdyj"];
                        qxedj.zdyj_qt = requst["zdyj_qt"] == null ? qxedj.zdyj_qt : requst["zdyj_qt"];
                        qxedj.jxqzsj = requst["jxqzsj"] == null ? qxedj.jxqzsj : JString.GMTToLocal(requst["jxqzsj"]);
                        qxedj.tbjgid = requst["tbjgid"] == null ? qxedj.tbjgid : requst["tbjgid"];
                        // The unit name is looked up from tbjgid; when tbjgid is empty, both id
                        // and name fall back to the operator's own unit on the next lines.
                        qxedj.tbjgmc = string.IsNullOrEmpty(qxedj.tbjgid) ? qxedj.tbjgmc : bDmxtgldwdm.GetModel(currentOperator.yhid, qxedj.tbjgid).mc;
                        if (string.IsNullOrEmpty(qxedj.tbjgid))
                        {
                            qxedj.tbjgid = currentOperator.dwid;
                            qxedj.tbjgmc = currentOperator.dwmc;
                        }
                        // If the tbysid key is present but empty, the id is cleared and tbys is
                        // left unchanged; if the key is absent, the operator becomes the form
                        // filler.
                        if (requst["tbysid"] != null)
                        {
                            qxedj.tbysid = requst["tbysid"];
                            qxedj.tbys = string.IsNullOrEmpty(requst["tbysid"]) ? qxedj.tbys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tbysid"]).xm;
                        }
                        else
                        {
                            qxedj.tbysid = currentOperator.ryid;
                            qxedj.tbys = currentOperator.xm;
                        }
                        // Without tbrq the date keeps the new object's value, which the validator
                        // compares against DefaultValue.DefaultValueForNullDate.
                        qxedj.tbrq = requst["tbrq"] == null ? qxedj.tbrq : JString.GMTToLocal(requst["tbrq"]);
                        qxedj.dwid = currentOperator.dwid;
                        qxedj.zt = 0;
                        qxedj.last_modified = DateTime.Now;
                        //各个细项
                        if (!string.IsNullOrEmpty(requst["list"]))
                        {
                            // The list parameter is a JSON array of DefectDetailJson items. Each
                            // item either names an existing detail by RecordId or, when no row
                            // matches, creates a new one.
                            List<DefectDetailJson> qxlist = JsonHelper.DeserializeJsonToList<DefectDetailJson>(requst["list"]);
                            foreach (DefectDetailJson qx in qxlist)
                            {
                                bool isAddMx = false;
                                // An unmatched RecordId creates a detail with a fresh sjid from
                                // JImportData.GetTableid, so the client's RecordId is not kept as
                                // the key.
                                qxedjmx = bSjycfckqxedjmx.GetModel(currentOperator.yhid, qx.RecordId);
                                if (qxedjmx == null)
                                {
                                    qxedjmx = new DefectDetail();
                                    isAddMx = true;
                                    qxedjmx.yhid = currentOperator.yhid;
                                    qxedjmx.sjid = JImportData.GetTableid(currentOperator.dwid);
                                    qxedjmx.etid = xsedj.etid;
                                    qxedjmx.dwid = currentOperator.dwid;
                                    qxedjmx.zt = 0;
                                    qxedjmx.last_modified = DateTime.Now;
                                }
                                else
                                {

                                    // For an existing detail, an update log statement is queued
                                    // before zdxm and zdxm_mx are overwritten, so it is built from
                                    // the stored values; an edit log follows after the change.
                                    list.Add(bRzsjycfckqxedjmx.WrieteRzSql(qxedjmx, currentOperator, "update", qx.FieldItem+"数据更新"));
                                }

                                qxedjmx.zdxm = qx.FieldItem;
                                qxedjmx.zdxm_mx = qx.FieldItemDetail;

                                // Detail statements precede the header statements in list, and all
                                // of them run in the single ExecuteSqlTran call below.
                                if (isAddMx)
                                {
                                    list.Add(bSjycfckqxedjmx.AddSql(qxedjmx));
                                    list.Add(bRzsjycfckqxedjmx.WrieteRzSql(qxedjmx, currentOperator, "add", "缺陷登记明细保存"));
                                }
                                else
                                {
                                    list.Add(bSjycfckqxedjmx.UpdateSql(qxedjmx));
                                    list.Add(bRzsjycfckqxedjmx.WrieteRzSql(qxedjmx, currentOperator, "edit", "缺陷登记明细修改"));
                                }
                            }
                        }
                        if (isAdd)// 执行添加
                        {
                            list.Add(bSjycfckqxedj.AddSql(qxedj));
                            list.Add(bRzsjycfckqxedj.WrieteRzSql(qxedj, currentOperator, "add", "缺陷儿登记保存"));
                        }
                        else     // 已存在执行修改
                        {
                            list.Add(bSjycfckqxedj.UpdateSql(qxedj));
                            list.Add(bRzsjycfckqxedj.WrieteRzSql(qxedj, currentOperator, "edit", "缺陷儿登记修改"));
                        }

                        //执行值校验
                        strMsg = qxedjSaveVal(isAdd, qxedj, model);


                    }
                    else
                    {
                        // Without a NewbornRecord no statements are queued, and this message keeps
                        // the save from running.
                        strMsg = "没有找到对应的儿童数据";
                    }


                    // Any message from validation or from the missing-child branch skips the
                    // transaction and is returned as it stands.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // If the transaction throws, the catch block reports its message and
                        // strCode is not set to 200.
                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The response carries the saved header as JSON; detail rows are not
                        // included.
                        _json.Append(JsonHelper.SerializeObject(qxedj));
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
        /// Collects every failed rule as concatenated messages and returns them as one string; an
        /// empty result means the record may be saved. model is the record about to be written and
        /// old is the stored one, which the caller supplies as non-null whenever isAdd is false.
        /// </summary>
        private string qxedjSaveVal(bool isAdd, DefectRecord model, DefectRecord old)
        {
            StringBuilder valmsg = new StringBuilder();



            if (string.IsNullOrEmpty(model.xm))
            {
                valmsg.Append("姓名不能为空!");
            }
            if (string.IsNullOrEmpty(model.zdyj))
            {
                valmsg.Append("诊断依据不能为空!");
            }
            // Unset dates are recognized by comparing with DefaultValue.DefaultValueForNullDate,
            // not by null.
            if (model.jxqzsj == DefaultValue.DefaultValueForNullDate)
            {
                valmsg.Append("畸形确诊时间不能为空!");
            }
            if (string.IsNullOrEmpty(model.tbjgid))
            {
                valmsg.Append("填表机构不能为空!");
            }
            if (string.IsNullOrEmpty(model.tbys))
            {
                valmsg.Append("填表医生不能为空!");
            }
            if (model.tbrq == DefaultValue.DefaultValueForNullDate)
            {
                valmsg.Append("填表日期不能为空!");
            }
            // DateTime.Compare(now, date) <= 0 means the date equals or is later than the current
            // moment, so a future date is rejected while any earlier moment passes.
            if (DateTime.Compare(DateTime.Now, model.tbrq) <= 0)
            {
                valmsg.Append("填表不能大于当前日期!");
            }
            if (DateTime.Compare(DateTime.Now, model.jxqzsj) <= 0)
            {
                valmsg.Append("畸形确诊时间不能大于当前日期!");
            }
            // The duplicate check queries the database only on add and only when every other rule
            // passed; it matches existing records by both xm and etid.
            if (isAdd && string.IsNullOrEmpty(valmsg.ToString()))
            {
                List<DefectRecord> registered = bSjycfckqxedj.GetModelFilter(currentOperator.yhid, " and xm='" + EscapeSqlText(model.xm) + "' and etid='"+EscapeSqlText(model.etid)+" '");
                if (registered.Count > 0)
                {
                    valmsg.Append("当前儿童已有登记记录!");
                }
            }
            // On edit, bLoginCzy.checkGxdw must accept the stored record's dwid for the operator,
            // and the stored tbysid must equal the operator's ryid; both messages can appear
            // together.
            if (!isAdd)
            {
                if (!bLoginCzy.checkGxdw(currentOperator, old.dwid))
                {
                    valmsg.Append("非本单位(辖区单位)数据不能修改");
                }
                if (old.tbysid != currentOperator.ryid)
                {
                    valmsg.Append("非当前操作员录入数据不能修改");
                }
            }

            return valmsg.ToString();
        }





        /// <summary>
        /// 删除缺陷登记和明细
        /// </summary>
        /// <returns></returns>
        public string qxeDelete()
        {
            // Marks records with zt=1. lx=xm marks the child's DefectRecord and every detail row
            // with its etid, and lx=mx marks one detail row chosen by sjid. Data statements and
            // log statements go into separate lists, and there is no try block here, so an
            // exception leaves this method.
            ArrayList ListSql = new ArrayList();
            ArrayList ListRz = new ArrayList();
            string lx = requst["lx"];
            // The header is loaded for both lx values; without one, even a single detail cannot be
            // removed.
            DefectRecord qxmodel = bSjycfckqxedj.GetModel(currentOperator.yhid, requst["etid"]);
            if (qxmodel != null)
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_ck_qxedj", "delete", ref strCode, ref strMsg))
                {
                   
                    // Here dwid must equal the operator's dwid exactly, unlike the checkGxdw rule
                    // used for edits, and the stored tbysid must be the operator's ryid.
                    if (qxmodel.dwid != currentOperator.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    else if (qxmodel.tbysid != currentOperator.ryid)
                    {
                        strMsg = "非当前操作员录入数据不能删除";
                    }
                    else
                    {
                        if (lx == "xm")
                        {
                            ListRz.Add(bRzsjycfckqxedj.WrieteRzSql(qxmodel, currentOperator, "delete ", "缺陷儿登记删除"));
                            qxmodel.zt = 1;
                            ListSql.Add(bSjycfckqxedj.UpdateSql(qxmodel));
                            // Details are marked by a direct update on etid, which covers every
                            // detail of the child without loading them and without a log row per
                            // detail.
                            ListSql.Add("update " + DbHelper._FN + ".dbo.sj_ycf_ck_qxedj_mx set zt=1 where etid='" + EscapeSqlText(requst["etid"]) + "'");
                        }
                        else if (lx == "mx")
                        {
                            DefectDetail qxedjmx = bSjycfckqxedjmx.GetModel(currentOperator.yhid, requst["sjid"]);
                            // A sjid with no matching detail, or an lx other than xm and mx,
                            // leaves ListSql empty; strMsg is still empty, so the branch below
                            // runs.
                            if (qxedjmx != null)
                            {
                                qxedjmx.zt = 1;
                                ListSql.Add(bSjycfckqxedjmx.UpdateSql(qxedjmx));
                                ListRz.Add(bRzsjycfckqxedjmx.WrieteRzSql(qxedjmx, currentOperator, "delete ", "缺陷儿登记明细删除"));
                            }
                        }
                    }

                    // This runs only when the permission check passed and neither ownership rule
                    // set a message.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        DbHelper.ExecuteSqlTran(ListSql);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
                        // Log statements run on a separate task after the data transaction and are
                        // not awaited, so the response returns first; a log failure is recorded
                        // only through bRzexcption and is never reported to the client.
                        Task t = new Task(
                            () =>
                            {
                                try
                                {
                                    if (ListRz.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The lambda captures currentOperator for the error record.
                                    bRzexcption.WriteExcption("YcfQxedjDelete", ex, currentOperator);
                                }
                            });
                        t.Start();
                    }
                }
            }
            else
            {
                strMsg = "没有对应的缺陷儿登记数据不能删除";
            }


            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 风险因素字典初始化
        /// </summary>
        /// <returns></returns>
        public string dmglFxysTree()
        {
            // Returns a fixed tree of two open nodes, male risk and female risk, each holding the
            // same four child categories tagged with its xb value; nothing is read from the
            // database.
            try
            {
                // AppendFormat needs doubled braces to produce literal JSON braces. Each node ends
                // with a comma, and the whole list is trimmed and bracketed in the return.
                _json.AppendFormat("{{\"title\":\"{0}\",\"key\":\"{1}\",\"state\":\"{2}\",\"children\":{3}}},", "男性风险", "", "open", "[" + BuildRiskFactorItems("男").Trim(',') + "]");
                _json.AppendFormat("{{\"title\":\"{0}\",\"key\":\"{1}\",\"state\":\"{2}\",\"children\":{3}}},", "女性风险", "", "open", "[" + BuildRiskFactorItems("女").Trim(',') + "]");
                strCode = StatusCode._200;
                strMsg = "数据获取成功！";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // Trim removes the comma after the second node, so the two nodes form a valid JSON
            // array.
            return JString.CallBackCode(strCode, strMsg, "data", "[" + _json.ToString().Trim(',') + "]");
        }

        private string BuildRiskFactorItems(string xb)
        {
            StringBuilder json = new StringBuilder();
            // Each sex gets these four titles in this order with an empty key. Every item ends
            // with a comma that the caller trims, so four items leave three separators inside the
            // brackets.
            string[] arrxm = { "病史询问", "体格检查", "化验检查", "影像检查" };
            foreach (string xm in arrxm)
            {
                json.AppendFormat("{{\"title\":\"{0}\",\"key\":\"{1}\",\"xb\":\"{2}\"}},", xm, "", xb);
            }

            return json.ToString();
        }
        /// <summary>
        /// 风险因素保存
        /// </summary>
        /// <returns></returns>
        public string fxysSave()
        {
            // Adds or edits one entry in dm_xtgl_fxyszd. A present fxid means the stored row is
            // edited; an absent one means a new row with a generated fxid and a two-digit dm code.
            // Text fields are copied from the request, item and detail names are looked up by key,
            // and the row is written and logged only when no validation message was set.
            try
            {
                bool isAdd = true;
                string fxid = requst["fxid"];
                string zdlbid = requst["zdlbid"];
                if (!string.IsNullOrEmpty(fxid))
                {
                    isAdd = false;
                }
                string czfs = JString.boolToCzfs(isAdd);
                dm_xtgl_fxyszd model = new dm_xtgl_fxyszd();//本身
                dm_xtgl_fxyszd_xm xmodel = new dm_xtgl_fxyszd_xm();//大项
                dm_xtgl_fxyszd_xm_mx xmmodel = new dm_xtgl_fxyszd_xm_mx();

                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd", czfs, ref strCode, ref strMsg))
                {
                    if (!isAdd)
                    {
                        // On edit the stored row is loaded and last_modified is refreshed; the
                        // request fields below then overwrite it, while zdlbid and dm stay as
                        // stored.
                        model = bDmxtglfxyszd.GetModel(currentOperator.yhid, fxid);
                        model.last_modified = DateTime.Now;
                    }
                    else
                    {
                        model.yhid = currentOperator.yhid;
                        // New entries get their fxid from JImportData.GetTableid with the
                        // operator's dwid, the same generator used for detail sjid values.
                        model.fxid = JImportData.GetTableid(currentOperator.dwid);
                        model.zdlbid = zdlbid;
                        
                        model.last_modified = DateTime.Now;
                        model.zt = 0;
                        model.sd = false;
                        model.ty = false;
                    }

                    // These assignments apply to both add and edit; an absent request parameter
                    // sets its property to null.
                    model.xb = requst["xb"];
                    // requst["xmmc"] is passed to GetModel as a key. When a match is found, ssxm
                    // and xmmc come from it; otherwise xmmc keeps its current value and may fail
                    // validation.
                    xmodel = bDmxtglfxyszdxm.GetModel(currentOperator.yhid,requst["xmmc"]);
                    if (xmodel != null)
                    {
                        model.ssxm = xmodel.zdlb;
                        model.xmmc=xmodel.mc;
                    }
                    // jtxx is also a key, and its name fills model.jtxx only when a match is
                    // found.
                    xmmodel = bDmxtglfxyszdxmmx.GetModel(currentOperator.yhid,requst["jtxx"]);
                    if (xmmodel != null)
                    {
                        model.jtxx=xmmodel.mc;
                    }
                    model.colunm_id = requst["colunm_id"];
                    model.fxys = requst["fxysmc"];
                    model.ycsm = requst["ycsm"];
                    model.zczfw = requst["zczfw"];
                    model.dw = requst["dw"];
                    model.dbzz = requst["dbzz"];
                    model.gbzz = requst["gbzz"];
                    model.zzbx = requst["zzbx"];

                    if (isAdd)
                    {
                        // Codes are ordered numerically with convert(int, dm), so the top row
                        // holds the largest code among active entries of this zdlbid and yhid.
                        object maxdm = DbHelper.GetSingle("select top 1 dm from " + DbHelper._DM + ".dbo.dm_xtgl_fxyszd" +
                            " where zdlbid='" + EscapeSqlText(model.zdlbid) + "' and yhid='" + currentOperator.yhid + "' and zt=0 order by convert(int,dm) desc");
                        if (maxdm != null)
                        {
                            int maxint = Convert.ToInt32(maxdm);
                            maxint++;
                            // The next code is the largest plus one, padded to two digits: 3
                            // becomes 04, 09 becomes 10 and 99 becomes 100. With no existing entry
                            // the first code is 01.
                            if (maxint.ToString().Length == 1)
                            {
                                model.dm = "0" + maxint.ToString();
                            }
                            else
                            {
                                model.dm = maxint.ToString();
                            }
                        }
                        else
                        {
                            model.dm = "01";
                        }
                    }
                    // Only the first failing rule sets strMsg; operators whose czyjb exceeds
                    // userLevel are refused last in this chain.
                    if (string.IsNullOrEmpty(zdlbid))
                    {
                        strMsg = "所属项目不能为空";
                    }
                    else if (string.IsNullOrEmpty(model.xmmc))
                    {
                        strMsg = "项目名称不能为空";
                    }
                    else if (string.IsNullOrEmpty(model.xb))
                    {
                        strMsg = "性别不能为空";
                    }
                    else if (string.IsNullOrEmpty(model.fxys))
                    {
                        strMsg = "风险因素不能为空";
                    }
                    else if (currentOperator.czyjb > userLevel)
                    {
                        strMsg = "平台项目只能由平台管理员维护";
                    }
                    // On add, an active entry with the same fxys, xmmc and xb for this yhid counts
                    // as a duplicate, and its message replaces any earlier one.
                    if (isAdd)
                    {
                        object maxfxid = DbHelper.GetSingle("select fxid from " + DbHelper._DM + ".dbo.dm_xtgl_fxyszd" +
                    " where fxys='" + EscapeSqlText(model.fxys) + "' and xmmc='" + EscapeSqlText(model.xmmc) + "' and xb='" + EscapeSqlText(model.xb) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                        if (maxfxid != null)
                        {
                            strMsg = "已有相同名称的字典值存在";
                        }
                    }
                    // dm is generated before validation, but nothing is stored unless strMsg is
                    // still empty at this point.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (isAdd)
                        {
                            bDmxtglfxyszd.Add(model);
                        }
                        else
                        {
                            bDmxtglfxyszd.Update(model);
                        }

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The log records the saved model together with the operation name and the
                        // success message.
                        bRzdmxtglfxyszd.WrieteRz(model, currentOperator, czfs, strMsg);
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
        /// 风险字典表格查询
        /// </summary>
        /// <returns></returns>
        public string fxzdGrid()
        {
            // Returns all active dm_xtgl_fxyszd rows of the operator's yhid for one zdlbid,
            // ordered by dm, as grid JSON; strMsg is not set on success.
            try
            {                
                string zdlbid = requst["zdlbid"];
                
                DataTable dt = DbHelper.Query("select * from " + DbHelper._DM + ".dbo.dm_xtgl_fxyszd" +
                   " where zt=0 and yhid='" + currentOperator.yhid + "' and zdlbid='"+EscapeSqlText(zdlbid)+"' order by dm asc").Tables[0];
                dt.Dispose();
                strCode = StatusCode._200;
                _json.Append(JString.DataTableToDataGrid(dt));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 风险因素状态操作
        /// </summary>
        /// <returns></returns>
        public string fxysStatus()
        {
            // Deletes a dictionary entry or toggles its ty or sd flag, depending on lx; the
            // permission operation is delete for lx=delete and edit otherwise.
            try
            {
                string lx = requst["lx"];
                string czfs = lx == "delete" ? "delete" : "edit";
                if (bLoginCzy.AppCheckOperator(currentOperator, "dm_xtgl_fxyszd", czfs, ref strCode, ref strMsg))
                {
                    string fxid = requst["fxid"];

                    dm_xtgl_fxyszd model = bDmxtglfxyszd.GetModel(currentOperator.yhid, fxid);
                    // rzmodel comes from its own GetModel call and is the object the log receives,
                    // while model is the one toggled and updated.
                    dm_xtgl_fxyszd rzmodel = bDmxtglfxyszd.GetModel(currentOperator.yhid, fxid);
                    if (model != null)
                    {
                        // Operators whose czyjb exceeds userLevel are refused before any change is
                        // made.
                        if (currentOperator.czyjb > userLevel)
                        {
                            strMsg = "平台项目只能由平台管理员维护";
                        }
                        else if (lx == "delete")
                        {
                            // Deletion here is a call to bDmxtglfxyszd.Delete by yhid and fxid,
                            // rather than setting zt as qxeDelete does.
                            bDmxtglfxyszd.Delete(currentOperator.yhid, fxid);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        else
                        {
                            if (lx == "ty")
                            {
                                // Each call flips the flag, so sending lx=ty twice restores the
                                // original value; an lx other than delete, ty and sd changes
                                // nothing yet reports success.
                                model.ty = !model.ty;
                                bDmxtglfxyszd.Update(model);
                            }
                            if (lx == "sd")
                            {
                                model.sd = !model.sd;
                                bDmxtglfxyszd.Update(model);
                            }
                            strCode = StatusCode._200;
                            strMsg = "状态更新成功";
                        }
                        // Once the entry is found, the log is written for every outcome, including
                        // the refusal, with strCode in brackets as its message.
                        bRzdmxtglfxyszd.WrieteRz(rzmodel, currentOperator, czfs, "[" + strCode + "]");

                    }
                    else
                    {
                        strMsg = "固定字典只能有开发人员维护";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的字典";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 风险字典树表查询
        /// </summary>
        /// <returns></returns>
        public string fxysWhTree()
        {
            // Builds the root level of the maintenance tree from active dm_xtgl_fxyszd_lb rows
            // whose zdlbid_f is -1. There is one root per distinct mkid and mc pair, each with a
            // fixed title, key mkid, pid -1 and children from sjzdTreeLeaf.
            try
            {
                DataTable dt0 = DbHelper.Query("select distinct lb.mkid, mc from " + DbHelper._DM + ".dbo.dm_xtgl_fxyszd_lb lb " +
                    " where lb.zt=0 and lb.yhid='" + currentOperator.yhid + "' and zdlbid_f='-1'").Tables[0];
                dt0.Dispose();

                foreach (DataRow dr in dt0.Rows)
                {
                    // The children text has its trailing comma trimmed before it is bracketed; the
                    // roots' own trailing comma is trimmed in the return.
                    _json.AppendFormat("{{\"title\":\"{0}\",\"key\":\"{1}\",\"pid\":\"{2}\",\"children\":{3}}},", "婚检孕优", dr["mkid"], "-1", "[" + sjzdTreeLeaf("-1", dr["mkid"].ToString()).TrimEnd(',') + "]");
                }

                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", "[" + _json.ToString().TrimEnd(',') + "]");
        }

        /// <summary>
        /// Returns true only for a non-empty string made entirely of ASCII letters, digits,
        /// underscores and dots: jbzl.cjrq passes, cjrq desc fails on the space, and a null or
        /// empty value fails at once.
        /// </summary>
        private static bool IsSafeSortField(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "^[A-Za-z0-9_.]+$");
        }
    }

}
