/*
 * Handles the follow-up registration requests of a partial handler class: reading form values from
 * requst, checking operator rights through bLoginCzy.AppCheckOperator, building SQL through
 * business objects and returning a CallBackCode string. The save path runs zysfSaveCallBack, then
 * _zysfWriteModel to fill a record from the request, then zysfSaveVal to validate it; the queued
 * statements run in one ExecuteSqlTran call only when validation returns no message. Deletion is
 * soft: it flags the row with zt=1, commits, then writes its log row on a background task. The
 * methods share the class fields strCode, strMsg, _json and the paging fields _pageCurrent,
 * _pageSize, rowStart and rowEnd. Each public string method ends by trimming the trailing comma
 * from _json and wrapping it in the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using BusinessLogic;
using DataModels;
using JGeneral;
using JDBGeneral;
using eroStandComm;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Web.UI;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        /// <summary>
        /// 判断是否是Int型
        /// </summary>
        /// <param name="strIn"></param>
        /// <returns></returns>


        public bool IsInteger(string strIn)
        {
            // Only the kind of each character is checked, not the size of the number: "007" and
            // "99999999999" return true, while "-5", "1.0" and "" return false. A null argument is
            // not equal to "", so the foreach loop throws NullReferenceException.
            bool Isint = true;
            if (strIn == "")
                Isint = false;
            else
            {
                foreach (char exp in strIn)
                {
                    // Char.IsNumber accepts any Unicode numeric character, not only ASCII 0-9, so
                    // full-width digits also count as numbers.
                    if (!System.Char.IsNumber(exp))
                    {
                        Isint = false;
                        // The first character that is not a number settles the result, so the rest
                        // of the string is not scanned.
                        break;
                    }
                }
            }
            return Isint;
        }

        /// <summary>
        /// 早孕随访登记保存
        /// </summary>
        /// <returns></returns>
        public string zysfSaveCallBack()
        {

            try
            {
                // A non-empty sjid in the request switches the save from insert to update; a
                // missing or empty sjid means a new record.
                bool _isAdd = true;             //暂定
                string grid = requst["grid"];
                string daid = requst["daid"];
                string sjid = requst["sjid"];
                if (!string.IsNullOrEmpty(sjid))
                {
                    _isAdd = false;
                }
                ArrayList ListSql = new ArrayList();
                // The add/edit flag becomes the operation code that the permission check on
                // sj_hjyy_zysfdj requires, so adding and editing are authorised separately.
                string czfs = JString.boolToCzfs(_isAdd);
                // 权限预判
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_zysfdj", czfs, ref strCode, ref strMsg))
                {
                    // oldModel stays a blank instance when adding; zysfSaveVal reads it only in
                    // its edit branch.
                    ProfessionalDiagnosisRecord model = new ProfessionalDiagnosisRecord();
                    ProfessionalDiagnosisRecord oldModel = new ProfessionalDiagnosisRecord();
                    // The basic record for daid supplies grid and daid to the new model; if
                    // GetModel returns null, _zysfWriteModel dereferences it and the exception
                    // ends up in the catch below.
                    PremaritalBasicRecord _jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);
                    // _zysfWriteModel also calls insetTjfxywData, so that call runs before
                    // validation and takes place even when the save is later rejected.
                    model =  _zysfWriteModel(model,_jbzl);
                    //如果sjid不为空  表示修改编辑
                    if (!_isAdd)
                    {
                        model.sjid = sjid;
                        // The stored record is loaded so that the creator fields survive the
                        // update, and so that zysfSaveVal can check the stored unit and doctor.
                        oldModel = bSjhjyyzysfdj.GetModel(currentOperator.yhid, model.sjid);
                        model.cjczyid = oldModel.cjczyid;
                        model.cjczyxm = oldModel.cjczyxm;
                        model.cjrq = oldModel.cjrq;
                    }
                    if (_isAdd)
                    {
                        model.cjczyxm = currentOperator.xm;
                        model.cjczyid = currentOperator.ryid;
                        model.cjrq = DateTime.Now;


                        // A new key is generated from the operator's unit only on insert; an edit
                        // keeps the sjid sent by the client.
                        model.sjid = JImportData.GetTableid(currentOperator.dwid);
                        // The data statement and its log statement go into the same list, so
                        // ExecuteSqlTran commits or fails both together.
                        ListSql.Add(bSjhjyyzysfdj.AddSql(model));
                        ListSql.Add(bRzsjhjyyzysfdj.WrieteRzSql(model, currentOperator, "add", "随访登记数据保存"));
                    }
                    else
                    {
                        model.gxczyxm = currentOperator.xm;
                        model.gxczyid = currentOperator.ryid;
                        model.gxrq = DateTime.Now;
                        // The update carries the gxczy fields for the editor, while the cjczy
                        // fields were copied from the stored row above.
                        ListSql.Add(bSjhjyyzysfdj.UpdateSql(model));
                        ListSql.Add(bRzsjhjyyzysfdj.WrieteRzSql(model, currentOperator, "edit", "随访登记数据修改"));
                    }

                    // The SQL is already built at this point, but nothing runs unless the
                    // validation message is empty.
                    strMsg = zysfSaveVal(_isAdd, model, oldModel);


                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // strCode becomes 200 only after the transaction returns; a failed
                        // transaction throws and leaves the earlier code in place.
                        DbHelper.ExecuteSqlTran(ListSql);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JsonHelper.SerializeObject(model));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed lookup or transaction, is turned into the
                // message text and strCode keeps its previous value.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // Serialised pieces are appended with trailing commas elsewhere, so one trailing comma
            // is trimmed before the data is wrapped.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 录入合法性验证
        /// </summary>
        /// <param name="_isAdd"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private string zysfSaveVal(bool _isAdd, ProfessionalDiagnosisRecord model, ProfessionalDiagnosisRecord oldModel)
        {
            // Every failed rule appends its own message, so the caller gets all problems at once;
            // an empty result means the record passed.
            StringBuilder strout = new StringBuilder();

            // DefaultValueForNullDate marks a date that was never supplied, so comparing with it
            // is the emptiness test for date fields.
            if (model.mcyj == DefaultValue.DefaultValueForNullDate)
            {
                strout.Append("末次月经不能为空!");
            }
            if (string.IsNullOrEmpty(model.jkjcpj))
            {
                strout.Append("健康检查评价不能为空!");
            }
            if (model.sfrq == DefaultValue.DefaultValueForNullDate)
            {
                strout.Append("随访日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.sfjgid))
            {
                strout.Append("随访机构不能为空!");
            }
            if (string.IsNullOrEmpty(model.sfysid))
            {
                strout.Append("随访医生不能为空!");
            }
            // The follow-up date must be strictly earlier than the current time. A date one hour
            // ahead is rejected, and so is a value exactly equal to now; a date at midnight of the
            // current day passes.
            if (DateTime.Compare(DateTime.Now, model.sfrq) <= 0)
            {
                strout.Append("随访日期不能大于当前日期!");
            }
            // The same-day duplicate query runs only for inserts and only when all earlier checks
            // passed, which avoids a database call for input that is already invalid.
            if (_isAdd && string.IsNullOrEmpty(strout.ToString()))
            {
                // A record counts as a duplicate when it has the same grid and an sfrq whose text
                // equals model.sfrq.ToString().
                List<ProfessionalDiagnosisRecord> sameDayList = bSjhjyyzysfdj.GetModelFilter(currentOperator.yhid, " and grid='" + model.grid + "' and sfrq='" + model.sfrq.ToString() + "'");
                if (sameDayList.Count > 0)
                {
                    strout.Append("该日已有检查记录存在!");
                }
            }
            if (!_isAdd)
            {
                // Edits are checked against the unit and doctor of the stored record, not the
                // incoming one. The unit may be any unit that checkGxdw accepts for the operator,
                // but the stored follow-up doctor must be the operator in person.
                if (!bLoginCzy.checkGxdw(currentOperator, oldModel.dwid))
                {
                    strout.Append("非本单位(辖区单位)数据不能修改");
                }
                if (oldModel.sfysid != currentOperator.ryid)
                {
                    strout.Append("非当前操作员录入数据不能修改");
                }
            }
            return strout.ToString();
        }
        /// <summary>
        /// model数据赋值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="_jbzl"></param>
        /// <returns></returns>
        public ProfessionalDiagnosisRecord _zysfWriteModel(ProfessionalDiagnosisRecord model, PremaritalBasicRecord _jbzl)
        {
            // Each request field follows the same rule: an absent key keeps the model's current
            // value, while a present key overwrites it, even with an empty string. Because the
            // caller passes a fresh model, absent keys leave the type defaults.
            model.yhid = currentOperator.yhid;
            model.grid = _jbzl.grid;
            model.daid = _jbzl.daid;
            model.sfhy = requst["sfhy"] == null ? model.sfhy : Convert.ToString(requst["sfhy"]);
            model.sfyy = requst["sfyy"] == null ? model.sfyy : Convert.ToString(requst["sfyy"]);
            // Date fields are converted from the client's GMT text with JString.GMTToLocal instead
            // of being stored as raw strings.
            model.mcyj = requst["mcyj"] == null ? model.mcyj : JString.GMTToLocal(requst["mcyj"]);
            model.mcyjzq = requst["mcyjzq"] == null ? model.mcyjzq : Convert.ToString(requst["mcyjzq"]);
            model.fyys = requst["fyys"] == null ? model.fyys : Convert.ToString(requst["fyys"]);
            model.fyff = requst["fyff"] == null ? model.fyff : Convert.ToString(requst["fyff"]);
            model.jsrl = requst["jsrl"] == null ? model.jsrl : Convert.ToString(requst["jsrl"]);
            model.yssc = requst["yssc"] == null ? model.yssc : Convert.ToString(requst["yssc"]);
            model.zfxy = requst["zfxy"] == null ? model.zfxy : Convert.ToString(requst["zfxy"]);
            model.brxy = requst["brxy"] == null ? model.brxy : Convert.ToString(requst["brxy"]);
            model.zfyj = requst["zfyj"] == null ? model.zfyj : Convert.ToString(requst["zfyj"]);
            model.bryj = requst["bryj"] == null ? model.bryj : Convert.ToString(requst["bryj"]);
            model.jcydys = requst["jcydys"] == null ? model.jcydys : Convert.ToString(requst["jcydys"]);
            model.qtydys = requst["qtydys"] == null ? model.qtydys : Convert.ToString(requst["qtydys"]);
            model.fyyw = requst["fyyw"] == null ? model.fyyw : Convert.ToString(requst["fyyw"]);
            model.ywmc = requst["ywmc"] == null ? model.ywmc : Convert.ToString(requst["ywmc"]);
            model.tjhzz = requst["tjhzz"] == null ? model.tjhzz : Convert.ToString(requst["tjhzz"]);
            model.qtzz = requst["qtzz"] == null ? model.qtzz : Convert.ToString(requst["qtzz"]);
            model.zrzyjg = requst["zrzyjg"] == null ? model.zrzyjg : Convert.ToString(requst["zrzyjg"]);
            model.qtzyjg = requst["qtzyjg"] == null ? model.qtzyjg : Convert.ToString(requst["qtzyjg"]);
            model.qtjg = requst["qtjg"] == null ? model.qtjg : Convert.ToString(requst["qtjg"]);
            model.qtqk = requst["qtqk"] == null ? model.qtqk : Convert.ToString(requst["qtqk"]);
            model.nrssy = requst["nrssy"] == null ? model.nrssy : Convert.ToString(requst["nrssy"]);
            model.bcjcjg = requst["bcjcjg"] == null ? model.bcjcjg : Convert.ToString(requst["bcjcjg"]);
            model.bc_qtqk = requst["bc_qtqk"] == null ? model.bc_qtqk : Convert.ToString(requst["bc_qtqk"]);
            model.hbqk = requst["hbqk"] == null ? model.hbqk : Convert.ToString(requst["hbqk"]);
            model.hbqk_mx = requst["hbqk_mx"] == null ? model.hbqk_mx : Convert.ToString(requst["hbqk_mx"]);
            model.fyqk = requst["fyqk"] == null ? model.fyqk : Convert.ToString(requst["fyqk"]);
            model.fyqk_mx = requst["fyqk_mx"] == null ? model.fyqk_mx : Convert.ToString(requst["fyqk_mx"]);
            model.jcyhys = requst["jcyhys"] == null ? model.jcyhys : Convert.ToString(requst["jcyhys"]);
            model.jcyhys_mx = requst["jcyhys_mx"] == null ? model.jcyhys_mx : Convert.ToString(requst["jcyhys_mx"]);
            model.jkjcpj = requst["jkjcpj"] == null ? model.jkjcpj : Convert.ToString(requst["jkjcpj"]);
            model.sfrq = requst["sfrq"] == null ? model.sfrq : JString.GMTToLocal(requst["sfrq"]);
            model.sfjgid = requst["sfjgid"] == null ? model.sfjgid : Convert.ToString(requst["sfjgid"]);
            // The unit name is looked up before the fallback below, so an empty sfjgid first
            // triggers a lookup and the operator's unit name then replaces the result.
            model.sfjgmc = bDmxtgldwdm.GetModel(currentOperator.yhid, model.sfjgid).mc;
            // With no unit chosen, the operator's own unit and name are used, so the sfjgid rule
            // in zysfSaveVal is met by default.
            if (string.IsNullOrEmpty(model.sfjgid))
            {
                model.sfjgid = currentOperator.dwid;
                model.sfjgmc = currentOperator.dwmc;
            }

            // A present but empty sfysid is kept as empty and the name is left unchanged, which
            // makes zysfSaveVal report a missing doctor. An absent key defaults both id and name
            // to the operator.
            if (requst["sfysid"] != null)
            {
                model.sfysid = requst["sfysid"];
                model.sfys = string.IsNullOrEmpty(requst["sfysid"]) ? model.sfys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sfysid"]).xm;
            }
            else
            {
                model.sfysid = currentOperator.ryid;
                model.sfys = currentOperator.xm;
            }
            insetTjfxywData(model.daid, "女", "yqys", "zysf", true,false);
            // zt=0 marks a live record; zysfDelete sets 1, and the read and search queries filter
            // on zt=0.
            model.zt = 0;
            // The operator's unit is written on every save, edits included, and replaces the unit
            // the record had before.
            model.dwid = currentOperator.dwid;
            model.last_modified = DateTime.Now;
            return model;
        }
        /// <summary>
        /// 早孕随访登记删除
        /// </summary>
        /// <returns></returns>
        public string zysfDelete()
        {
            // Data statements and log statements are kept apart so that the log can be written
            // after the delete commits, on its own task.
            ArrayList ListSql = new ArrayList();
            ArrayList ListRz = new ArrayList();

            // The request's sjid picks the record; there is no try block here, so an exception
            // from this lookup or the transaction goes to the caller.
            ProfessionalDiagnosisRecord _clmodel = bSjhjyyzysfdj.GetModel(currentOperator.yhid, requst["sjid"]);
            if (_clmodel != null)
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_zysfdj", "delete", ref strCode, ref strMsg))
                {
                    // Deletion needs exact unit equality, which is stricter than the checkGxdw
                    // test used for edits, and the stored follow-up doctor must be the operator.
                    if (_clmodel.dwid != currentOperator.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    else if (_clmodel.sfysid != currentOperator.ryid)
                    {
                        strMsg = "非当前操作员录入数据不能删除";
                    }
                    else
                    {
                        // The log statement is built before the fields change, so it records the
                        // row as it was before deletion.
                        ListRz.Add(bRzsjhjyyzysfdj.WrieteRzSql(_clmodel, currentOperator, "delete ", "早孕随访登记删除"));
                        // The row is kept and flagged with zt=1 together with the deleting
                        // operator and time; this is a soft delete through UpdateSql.
                        _clmodel.zt = 1;
                        _clmodel.scczyxm = currentOperator.xm;
                        _clmodel.scczyid = currentOperator.ryid;
                        _clmodel.scrq = DateTime.Now;
                        _clmodel.last_modified = DateTime.Now;
                        ListSql.Add(bSjhjyyzysfdj.UpdateSql(_clmodel));

                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        DbHelper.ExecuteSqlTran(ListSql);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";

                        // The log transaction runs on a separate task after the delete has
                        // committed, so a log failure cannot undo the delete or change the
                        // response. It is recorded through bRzexcption instead.
                        Task write = new Task(() =>
                        {
                            try
                            {
                                if (ListRz.Count > 0)
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);             //写日志有问题进入异常日志file
                                }
                            }
                            catch (Exception rzexp)
                            {
                                bRzexcption.WriteExcption("zysfdjDelete", rzexp, currentOperator);

                            }

                        });
                        // Start is called without waiting, so the method returns while the log
                        // write may still be running.
                        write.Start();
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的随访登记数据";
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 获取最新随访记录及基本信息
        /// </summary>
        /// <returns></returns>
        public string zysfsjRead()
        {
            try
            {
                // Picks the newest live follow-up for the archive by creation time; GetSingle
                // yields null when there is none, and the object then stays empty.
                var _sjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_zysfdj where daid='" + EscapeSqlLiteral(requst["daid"]) + "'  and zt=0" + " order by cjrq desc");
                JObject obj = new JObject();
                if (_sjid != null)
                {
                    var _model = bSjhjyyzysfdj.GetModel(currentOperator.yhid, _sjid.ToString());
                    // The record is serialised and parsed back so that the basic-info fields can
                    // be added as extra properties of the same JSON object.
                    obj = JObject.Parse(JsonHelper.SerializeObject(_model));
                }
                PremaritalBasicRecord _jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);        //取得基本信息
                if (_jbzl != null)
                {
                    // JObject.Add throws if the key is already present, so these names must not
                    // also be properties of the serialised follow-up record.
                    obj.Add("xm", _jbzl.xm);
                    obj.Add("sfz_hm", _jbzl.sfz_hm);
                    obj.Add("lxdh", _jbzl.lxdh);
                    obj.Add("nl", _jbzl.nl);
                }

                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(obj));

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 基本信息查询
        /// </summary>
        /// <returns></returns>
        public string sfdjGrxxSearch()
        {
            try
            {
                // The search is allowed only with browse rights on sj_hjyy_zysfdj; without them,
                // AppCheckOperator fills strCode and strMsg and _json stays empty.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_zysfdj", "browse", ref strCode, ref strMsg))
                {

                    string sql = string.Empty;
                    string tables = string.Empty;
                    string sortOrder = "desc";
                    string sortName = "jbzl.cjrq";
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        // Without a page value, _pageCurrent keeps whatever the field already
                        // holds.
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A page size of zero or less is replaced by 1500. Sort parameters are
                        // read only inside this block, so they take effect only when pageSize is
                        // also sent.
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortOrder = requst["sortOrder"];
                            sortName = requst["sortName"];
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        // Rows are numbered from 1 with inclusive bounds: page 3 with size 20
                        // gives rowStart 41 and rowEnd 60.
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder sbWhere = new StringBuilder();
                    sbWhere.Append(" and jbzl.zt=0 ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        // Quotes in this filter, the column list and the table text are written
                        // doubled, and the user text is escaped twice to match that doubled level.
                        sbWhere.Append(" and sfz_hm like ''%" + EscapeSqlLiteral(EscapeSqlLiteral(requst["sfz_hm"])) + "%''");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        sbWhere.Append(" and xm like ''%" + EscapeSqlLiteral(EscapeSqlLiteral(requst["xm"])) + "%''");
                    }
                   

                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        // fwrq has the form "begin,end" and either side may be empty; ",D" filters
                        // only by end date and "D" only by start date.
                        string dateBegin = requst["fwrq"].Split(',').Length > 0 ? requst["fwrq"].Split(',')[0] : "";
                        string dateEnd = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(dateBegin))
                        {
                            sbWhere.Append(" and fwrq>=''" + JJson.utc2local(dateBegin).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(dateEnd))
                        {
                            // The end date is pushed one day forward and compared with "<", so
                            // records from any time on the end day itself still match.
                            sbWhere.Append(" and fwrq<''" + JJson.utc2local(dateEnd).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }

                    }

                    // Results are always limited to the operator's own unit.
                    sbWhere.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");

                    // 分页获取数据
                    DataSet ds;
                    sql = " jbzl.grid, jbzl.daid,sfdj.sjid,xm,sfz_hm,nl,lxdh,csrq,n_xm,n_sfz_hm,n_nl,n_lxdh,n_csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as xzdz_dqfhmc,ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as hkdz_dqfhmc,fwjg,fwrq,fwys,"+ DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx'',jbzl.grid) as img ";                               //查询字段
                    // The left join keeps people without a follow-up, who come back with a null
                    // sjid, and returns one row per live follow-up for those who have several.
                    tables = DbHelper._FN+".dbo.sj_hjyy_jbzl jbzl left join "+DbHelper._FN+ ".dbo.sj_hjyy_zysfdj sfdj on sfdj.daid=jbzl.daid and sfdj.zt=0 ";
             
                    ds = JImportData.JGetDataSet("jbzl.daid", tables, sql, rowStart, rowEnd, sortName, sortOrder,
                        sbWhere.ToString());
                    // Dispose on a DataSet does not clear its tables, so the data is still read on
                    // the next line.
                    ds.Dispose();
                    _json.Append(JString.DataSetToDataGrid(ds));
                    //返回成功信息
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
        /// 随访登记默认值
        /// </summary>
        /// <returns></returns>
        public string ReadFollowUpDefaults()
        {
            try
            {
                JObject json = new JObject();
                // These keys match the request keys read by _zysfWriteModel, so the client can
                // post the defaults back unchanged.
                json.Add("mcyjzq","是");
                json.Add("fyys", "未服用");
                json.Add("fyff", "未服用");
                json.Add("jsrl", "是");
                json.Add("yssc", "否");
                json.Add("zfxy", "否");
                json.Add("brxy", "否");
                json.Add("zfyj", "不饮酒");
                json.Add("bryj", "不饮酒");
                json.Add("jcydys", "无");
                json.Add("fyyw", "否");
                json.Add("tjhzz", "无");
                // The default follow-up time is the moment of reading; when the form is saved
                // later, that time is in the past and passes the future-date check in zysfSaveVal.
                json.Add("sfrq", DateTime.Now);
                json.Add("sfjgid", currentOperator.dwid);
                json.Add("sfysid", currentOperator.ryid);
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);

            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #region 人随机登记
        /// <summary>
        /// 人随机检查查询
        /// </summary>
        /// <returns></returns>
        public string rsjjSearch()
        {
            try
            {
                // This search uses browse rights on sj_hjyy_rsjjdj, but otherwise pages, sorts and
                // filters exactly as sfdjGrxxSearch does.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_rsjjdj", "browse", ref strCode, ref strMsg))
                {

                    string sql = string.Empty;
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
                            sortOrder = requst["sortOrder"];
                            sortName = requst["sortName"];
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        rowStart = (_pageCurrent - 1) * _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder sbWhere = new StringBuilder();
                    sbWhere.Append(" and jbzl.zt=0 ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sbWhere.Append(" and sfz_hm like ''%" + EscapeSqlLiteral(EscapeSqlLiteral(requst["sfz_hm"])) + "%''");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        // xm is qualified with jbzl here because the column list below reads
                        // jbzl.xm.
                        sbWhere.Append(" and jbzl.xm like ''%" + EscapeSqlLiteral(EscapeSqlLiteral(requst["xm"])) + "%''");
                    }


                    if (!string.IsNullOrEmpty(requst["fwrq"]))
                    {
                        string dateBegin = requst["fwrq"].Split(',').Length > 0 ? requst["fwrq"].Split(',')[0] : "";
                        string dateEnd = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(dateBegin))
                        {
                            sbWhere.Append(" and fwrq>=''" + JJson.utc2local(dateBegin).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(dateEnd))
                        {
                            sbWhere.Append(" and fwrq<''" + JJson.utc2local(dateEnd).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }

                    }

                    sbWhere.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");

                    // 分页获取数据
                    DataSet ds;
                    // Each of the two status columns counts live rows in a related table for the
                    // record's ckid. A null ckid makes the count zero, so the label is the second
                    // one, as it is when no live row exists.
                    sql = 
                        " jbzl.grid,jbzl.n_grid,jbzl.cjrq," +
                        "case when  (select count (*) from " +DbHelper._FN + ".dbo.sj_ycf_ck_fmdj  where  ckid=jbzl.ckid and jbzl.ckid is not null  and zt=0)>0 then ''已登记'' else ''未登记'' end as fmdjzt,"+
                        "case when  (select count (*) from " + DbHelper._FN + ".dbo.sj_ycf_ck_xsedj  where  ckid=jbzl.ckid and jbzl.ckid is not null and zt=0 )>0 then ''已登记'' else ''未登记'' end as xsedjzt,jbzl.ycfid,jbzl.ckid,jbzl.daid,jbzl.xm,sfz_hm,nl,lxdh,csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as xzdz_dqfhmc,ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as hkdz_dqfhmc,fwjg,fwjgmc,fwrq,fwys,"+DbHelper._PH+ ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx'',jbzl.grid) as img ";                               //查询字段
                    // Only the basic table is queried, so each live record gives one row and no
                    // join can duplicate it.
                    tables = DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl  ";

                    ds = JImportData.JGetDataSet("jbzl.daid", tables, sql, rowStart, rowEnd, sortName, sortOrder,
                        sbWhere.ToString());
                    ds.Dispose();
                    _json.Append(JString.DataSetToDataGrid(ds));
                    //返回成功信息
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
        /// 完成建档基础信息完善
        /// </summary>
        /// <returns></returns>
        public string SubmitCompletionReport()
        {
            try
            {
                ArrayList ListSql = new ArrayList();
                string sfz_hm = requst["sfz_hm"];
                string daid= requst["daid"];
                string lx = requst["lx"];
                string ckid = requst["ckid"];

                // The local basic record is loaded first; both branches below read or change it.
                var _jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, daid);    //本地基本资料库

                // Looks for an existing live record in sj_ycf_jbzl with the same ID number; the
                // result decides whether a new one is created.
                var _ycfid = DbHelper.GetSingle("select top 1 ycfid from " + DbHelper._FN + ".dbo.sj_ycf_jbzl where sfz_hm='" + EscapeSqlLiteral(sfz_hm) + "' and zt =0");

                wcbjJson wcbjjson = new wcbjJson();
                // lx "ckid" only stores the given ckid on the basic record; any other lx value
                // takes the creation path.
                if (lx == "ckid")
                {
                    if (_jbzl != null)
                    {
                        _jbzl.ckid = ckid;
                        ListSql.Add(bSjhjyyjbzl.UpdateSql(_jbzl));

                    }
                }
                else
                {
                    // A new record is created through wcbjWjdSave only when no live match exists;
                    // when one exists, this branch does nothing and the stored ycfid is not
                    // changed.
                    if (_ycfid == null)
                    {
                        // If the basic record was not found, _jbzl is null and this line throws
                        // into the catch, so nothing is committed.
                        wcbjjson.grid = _jbzl.grid;
                        wcbjjson.dyb = "sj_hjyy_jbzl";
                        wcbjjson.dybid = _jbzl.daid;
                        wcbjjson.lxdh = _jbzl.lxdh;
                        wcbjjson.mcyj = JString.GMTToLocal(requst["mcyj"]);
                        wcbjjson.jdrq = JString.GMTToLocal(requst["jdrq"]);
                        wcbjjson.fmrq = JString.GMTToLocal(requst["fmrq"]);
                        wcbjjson.hyzk = requst["hyzk"];
                        wcbjjson.ar_xm = _jbzl.n_xm;
                        wcbjjson.ar_sfzhm = _jbzl.n_sfz_hm;
                        wcbjjson.ar_lxdh = _jbzl.n_lxdh;
                        wcbjjson.ar_csrq = _jbzl.n_csrq;
                        wcbjjson.chxydz_arrdqid = requst["chxydz_arrdqid"];
                        // wcbjWjdSave runs on its own, outside the ListSql transaction below; the
                        // update is queued only when it returns a non-empty id.
                        string _cksj_ycfid = bSjycfjbzl.wcbjWjdSave("", wcbjjson, currentOperator);
                        if (!string.IsNullOrEmpty(_cksj_ycfid))
                        {
                            _jbzl.ycfid = _cksj_ycfid;
                            ListSql.Add(bSjhjyyjbzl.UpdateSql(_jbzl));
                        }


                    }
                }

                // insetTjfxywData runs on every path, before the transaction and even when ListSql
                // ends up empty.
                insetTjfxywData(daid, "女", "yqys", "rsjj", true,false);
                DbHelper.ExecuteSqlTran(ListSql);
                strCode = StatusCode._200;
                strMsg = "数据提交成功";
                // The response returns the basic record with any ckid or ycfid set above.
                _json.Append(JsonHelper.SerializeObject(_jbzl));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 靠身份证号和窗口号勾稽ycfid和ckid号
        /// </summary>
        public void LinkPregnancyId(string sfz_hm,string _lx,string _id)
        {
            // Reports only through the strCode and strMsg fields because it returns nothing;
            // strCode becomes 200 only after an update runs.
            try
            {
                ArrayList ListSql = new ArrayList();

                PremaritalBasicRecord sj_Hjyy_Jbzl = new PremaritalBasicRecord();
                // The basic record is found by ID number among live rows, and the value GetSingle
                // returns is used as the daid for GetModel.
                var _daid = DbHelper.GetSingle("select * from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where sfz_hm='" + EscapeSqlLiteral(sfz_hm) + "' and zt =0");
                if (_daid != null)
                {
                    sj_Hjyy_Jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, _daid.ToString());
                }

                if (sj_Hjyy_Jbzl != null)
                {
                    // _lx chooses which link is written; any other value changes no id but still
                    // queues and runs the update.
                    if (_lx== "ycfid")
                    {
                        sj_Hjyy_Jbzl.ycfid = _id;
                    }
                    else if(_lx == "ckid")
                    {
                        sj_Hjyy_Jbzl.ckid = _id;
                    }
                    ListSql.Add(bSjhjyyjbzl.UpdateSql(sj_Hjyy_Jbzl));
                    DbHelper.ExecuteSqlTran(ListSql);
                    strCode = StatusCode._200;
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 初始化类别
        /// </summary>
        /// <returns></returns>
        public string csqxXmTree()
        {
            DataSet ds;
            try
            {
                // Reads the live categories under parent code '0106' for the operator's yhid.
                string sql = " select zdlbid,mc from " + DbHelper._DM + ".dbo.dm_xtgl_sjzd_lb lb  where lb.zt=0 and lb.yhid='" + currentOperator.yhid + "' and zdlbid_f='0106'";
               ds = DbHelper.Query(sql);
                DataTable dt = ds.Tables[0];
                ds.Dispose();
                foreach (DataRow r in dt.Rows)
                {                   
                    // Each row becomes a {value,text} JSON fragment with a trailing comma; the
                    // fragments are joined into an array on return.
                    _json.AppendFormat("{{\"value\":\"{0}\",\"text\":\"{1}\"}},", r["zdlbid"], r["mc"]);
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);

            }
          
            // With no rows, the data is "[]" because the trim leaves an empty string inside the
            // brackets.
            return JString.CallBackCode(strCode, strMsg, "data",  "[" +_json.ToString().TrimEnd(',')+"]");
        }

        /// <summary>
        /// 初始化项目
        /// </summary>
        /// <returns></returns>
        public string csqxmxTree()
        {
            DataSet ds;
            try
            {
                // zdlbid is expected to be one of the values returned by csqxXmTree; an unknown or
                // empty id gives an empty list.
                string zdlbid = requst["zdlbid"];
                string sql = " select zdxmid,mc from " + DbHelper._DM + ".dbo.dm_xtgl_sjzd_xm xm  where xm.zt=0 and xm.yhid='" + currentOperator.yhid + "' and zdlbid='" + EscapeSqlLiteral(zdlbid) + "'";
                ds = DbHelper.Query(sql);
                DataTable dt = ds.Tables[0];
                ds.Dispose();

                foreach (DataRow r in dt.Rows)
                {
                    // Uses the same {value,text} fragment format as csqxXmTree, so the client can
                    // fill both levels the same way.
                    _json.AppendFormat("{{\"value\":\"{0}\",\"text\":\"{1}\"}},", r["zdxmid"], r["mc"]);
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


    }
}
