/*
 * Serves the premarital exam assessment report for web requests. It builds lab and imaging report
 * objects for a visit, lists basic records left-joined to their assessment reports with paging,
 * reads one report, saves it, and soft-deletes it. It also derives a pre-pregnancy finding text by
 * checking history tables against a risk dictionary. All handlers share instance state from the
 * partial class: requst, currentOperator, strCode, strMsg and _json. The search, read, save and
 * delete handlers run their work only after AppCheckOperator passes. The handlers that return text
 * end with CallBackCode over strCode, strMsg and _json. Saving runs _pgbgWriteModel, then
 * pgbgSaveVal, then one ExecuteSqlTran over the collected statements.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace App.MarriageExam
{
    /// <summary>
    /// 婚检预约-基本资料
    /// </summary>
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        /// <summary>
        /// 检查报告单对象
        /// </summary>
        public JObject BuildExamReportObject(DataModels.PremaritalBasicRecord _grxx, DataModels.VisitRecord _jzjl, string _jzid, string _jzkh, string _lx)
        {
            // ls_nl and ln_zs_nl only receive out values from GetYzNlYl; only _nl goes into the
            // report.
            string ls_nl;
            int ln_zs_nl;
            //报告对象
            JObject hyjc = new JObject();
            //化验
            JArray hyjcList = new JArray();
            //影像
            JArray yxjcList = new JArray();
            // When _lx is neither "bsxwn" nor "bsxwv", these stay empty, so every report item
            // carries an empty name, sex and age.
            string _xm = string.Empty;
            string _xb = string.Empty;
            string _nl = string.Empty;
            if (_lx == "bsxwn")
            {
                _xb = "男";
                // For "bsxwn" the n_-prefixed birth date and name are used and sex is 男. Age is
                // computed at the visit date jzrq, or at the current time when no visit record is
                // passed.
                JGeneral.JString.GetYzNlYl("nl", _grxx.n_csrq, _jzjl == null ? DateTime.Now : _jzjl.jzrq, out _nl, out ln_zs_nl, out ls_nl);
                _xm = _grxx.n_xm;
            }
            else if (_lx == "bsxwv")
            {
                _xb = "女";
                // For "bsxwv" the unprefixed birth date and name are used and sex is 女, with the
                // same visit-date rule for age.
                JGeneral.JString.GetYzNlYl("nl", _grxx.csrq, _jzjl == null ? DateTime.Now : _jzjl.jzrq, out _nl, out ln_zs_nl, out ls_nl);
                _xm = _grxx.xm;
            }
            // Loads every report view row for the visit; yzfl then decides whether a row becomes a
            // lab item, an imaging item, or is skipped by the default branch.
            List<DataModels.ExamOrderReportView> ListBgd = BusinessLogic.bVwfybjyzjlbgd.GetModelFilter(currentOperator.yhid, " and jzid='" + EscapeSqlText(_jzid) + "'");
            foreach (var item in ListBgd)
            {
                switch (item.yzfl)
                {
                    case "化验": //化验检查
                        JObject hy = new JObject();
                        // The row is serialized and parsed back so each of its properties becomes
                        // a JObject key. JObject.Add throws if the serialized row already has a
                        // property named like any key added below.
                        hy = JObject.Parse(JGeneral.JsonHelper.SerializeObject(item));
                        hy.Add("xm", _xm);
                        hy.Add("nl", _nl);
                        hy.Add("xb", _xb);
                        hy.Add("kh", _jzkh);
                        hy.Add("title", item.yzmc); //检查项目
                        // The department name comes from the visit record, or from the current
                        // operator when no visit record is passed.
                        hy.Add("jzksmc", _jzjl == null ? currentOperator.ksmc : _jzjl.jzksmc);
                        JArray jcjg = new JArray();
                        // Finished orders (已完成) get their actual lab results as dataSource.
                        // Unfinished ones get the order's code detail rows sorted by xh, so the
                        // grid still lists the items without results.
                        if (item.process == "已完成")
                        {
                            List<DataModels.ExamOrderLabResult> ls = BusinessLogic.bVwfybjyzjlhyjg.GetModelFilter(currentOperator.yhid, " and yzid='" + item.yzid + "'");
                            jcjg = JArray.Parse(JGeneral.JsonHelper.SerializeObject(ls));
                        }
                        else
                        {
                            List<DataModels.ExamCodeDetail> ls = BusinessLogic.bDmxtglyzdmmx.GetModelFilter(currentOperator.yhid, " and yzid='" + item.yzid + "' order by xh asc");
                            jcjg = JArray.Parse(JGeneral.JsonHelper.SerializeObject(ls));
                        }
                        hy.Add("dataSource", jcjg);
                        hyjcList.Add(hy);
                        break;
                    case "影像":   //影像检查
                        JObject yx = new JObject();
                        yx = JObject.Parse(JGeneral.JsonHelper.SerializeObject(item));
                        yx.Add("xm", _xm);
                        yx.Add("nl", _nl);
                        yx.Add("xb", _xb);
                        yx.Add("kh", _jzkh);
                        yx.Add("title", item.yzmc ); //检查项目
                        yx.Add("jzksmc", _jzjl == null ? currentOperator.ksmc : _jzjl.jzksmc); 
                        if (item.process == "已完成")
                        {
                            // Only imaging rows with a non-null yxlr count. Ordering by img desc
                            // puts a row flagged as having images first, and only that first row
                            // is used.
                            List<DataModels.ExamOrderImagingCheck> ListYx = BusinessLogic.bSjfybjyzjlyxjc.GetModelFilter(currentOperator.yhid, " and yzid='" + item.yzid + "' and jzid='" + item.jzid + "' and yxlr is not null order by img desc");
                            // If a finished order has no such row, neither the result fields nor
                            // httpurl1/httpurl2 are added. Consumers must treat those keys as
                            // optional.
                            if (ListYx.Count>0)
                            {
                                yx.Add("yxlr", ListYx[0].yxlr);
                                yx.Add("yxjl", ListYx[0].yxjl);
                                yx.Add("zxys", ListYx[0].zxys);
                                yx.Add("zxsj", ListYx[0].zxsj);
                                yx.Add("shys", ListYx[0].shys);
                                yx.Add("shsj", ListYx[0].shsj);
                                yx.Add("jglx", ListYx[0].jglx);
                                yx.Add("yxjg", ListYx[0].yxjg);
                                if (ListYx[0].img)
                                {
                                    List<DataModels.ExamImagingItem> listYxImg = BusinessLogic.bSjfybjyzjlyxjcyx.GetModelFilter(currentOperator.yhid, " and yxid='" + ListYx[0].yxid + "'");
                                    // At most two image paths are exposed; a missing first or
                                    // second image becomes an empty string.
                                    yx.Add("httpurl1", listYxImg.Count > 0 ? listYxImg[0].img : "");
                                    yx.Add("httpurl2", listYxImg.Count>1? listYxImg[1].img:"");
                                }
                                else
                                {
                                    yx.Add("httpurl1", string.Empty);
                                    yx.Add("httpurl2", string.Empty);
                                }
                            }
                        }
                        else
                        {
                            // Unfinished imaging orders get only empty image URLs and no result
                            // fields.
                            yx.Add("httpurl1", string.Empty);
                            yx.Add("httpurl2", string.Empty);
                        }
                        yxjcList.Add(yx);
                        break;
                    default:
                        break;
                }
            }
            //病理检查
            List<DataModels.ExamOrder> ListBl = BusinessLogic.bSjfybjyzjl.GetModelFilter(currentOperator.yhid, " and jzid='" + EscapeSqlText(_jzid) + "' order by xh asc");
            // The returned object has the shape {"hyjc": [lab items], "yxjc": [imaging items]}.
            hyjc.Add("hyjc", hyjcList);
            hyjc.Add("yxjc", yxjcList);
            return hyjc;
        }

        /// <summary>
        /// 婚检评估报告-本人信息列表
        /// </summary>
        public string pgbgGrxxSearch()
        {
            try
            {
                // Nothing below runs unless the browse permission passes. Otherwise the response
                // carries whatever strCode and strMsg AppCheckOperator left through its ref
                // parameters, with empty data.
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_pgbg", "browse", ref this.strCode, ref this.strMsg))
                {
                    string fileds_ini = string.Empty;
                    string from_ini = string.Empty;
                    //排序
                    string SortOrder = "desc";
                    string SortName = "jbzl.cjrq";
                    //当前页码
                    if (!string.IsNullOrEmpty(this.requst["page"]))
                    {
                        // A non-numeric page value makes Convert.ToInt32 throw; the catch below
                        // turns the exception message into strMsg.
                        this._pageCurrent = Convert.ToInt32(this.requst["page"]);
                    }
                    //记录数
                    if (!string.IsNullOrEmpty(this.requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(this.requst["pageSize"]);
                        // A page size below 1 becomes 1500.
                        if (_pageSize < 1) { _pageSize = 1500; }
                        //排序方式
                        if (!string.IsNullOrEmpty(this.requst["sortOrder"]))
                        {
                            SortOrder = this.requst["sortOrder"].Equals("asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";
                            // A sortName that fails IsSafeSortColumn silently falls back to the
                            // default jbzl.cjrq.
                            SortName = IsSafeSortColumn(this.requst["sortName"]) ? this.requst["sortName"] : SortName;
                        }
                    }
                    //加载数据开始行
                    if (this._pageCurrent > 0)
                    {
                        // Turns a 1-based page into an inclusive row range: page 3 with size 20
                        // gives rows 41 to 60. When page is 0 or absent, rowStart and rowEnd keep
                        // their current values.
                        rowStart = (_pageCurrent * _pageSize) - _pageSize + 1;
                        rowEnd = _pageCurrent * _pageSize;
                    }
                    StringBuilder sbWhere = new StringBuilder();
                    // Only basic records with zt=0 are listed. The join below also requires
                    // pgbg.zt=0, so a report marked zt=1 by pgbgDelete drops out while its basic
                    // record stays in the list.
                    sbWhere.Append(" and jbzl.zt=0 ");

                    if (!string.IsNullOrEmpty(this.requst["sfz_hm"]))
                    {
                        // Partial match on ID number. The literal is wrapped in doubled quotes,
                        // like every literal in this where string and in fileds_ini, so new
                        // conditions must follow the same form.
                        sbWhere.Append(" and sfz_hm like ''%" + EscapeSqlText(EscapeSqlText(this.requst["sfz_hm"])) + "%''");
                    }
                    if (!string.IsNullOrEmpty(this.requst["xm"]))
                    {
                        sbWhere.Append(" and xm like ''%" + EscapeSqlText(EscapeSqlText(this.requst["xm"])) + "%''");
                    }
                    if (!string.IsNullOrEmpty(this.requst["fwrq"]))
                    {
                        // fwrq is "start,end", and either side may be empty. With "a,b" the start
                        // is a and the end is b; with ",b" only the end bound is applied.
                        string StartTime = this.requst["fwrq"].Split(',').Length > 0 ? this.requst["fwrq"].Split(',')[0] : "";
                        string EndTime = this.requst["fwrq"].Split(',').Length > 1 ? this.requst["fwrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(StartTime))
                        {
                            sbWhere.Append(" and fwrq>=''" + JGeneral.JString.GMTToLocal(StartTime).ToString("yyyy-MM-dd") + "''");
                        }
                        if (!string.IsNullOrEmpty(EndTime))
                        {
                            // The end bound is exclusive and shifted by one day, so records on the
                            // end day itself are included: end day D gives fwrq < D+1.
                            sbWhere.Append(" and fwrq<''" + JGeneral.JString.GMTToLocal(EndTime).AddDays(1).ToString("yyyy-MM-dd") + "''");
                        }
                    }
                    // Results are limited to the operator's own unit.
                    sbWhere.Append(" and  jbzl.dwid = ''" + currentOperator.dwid + "'' ");
                    //需要返回的列
                    fileds_ini = " jbzl.grid,jbzl.n_grid,jbzl.daid,pgbg.sjid,xm,sfz_hm,nl,lxdh,csrq,n_xm,n_sfz_hm,n_nl,n_lxdh,n_csrq,isnull(xzdz_dqfhmc,'''')+ISNULL(xzdz_mx,'''') as xzdz_dqfhmc,ISNULL(hkdz_dqfhmc,'''')+ISNULL(hkdz_mx,'''') as hkdz_dqfhmc,fwjg,fwrq,fwys," +
                        JDBGeneral.DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,''sj_fybj_grxx'',jbzl.grid) as img ";
                    //联立报告
                    from_ini = JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl " +//档案基本信息
                        "left join " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_pgbg pgbg on pgbg.daid=jbzl.daid and pgbg.zt=0 "; //评估报告

                    // jbzl.daid is passed as the key column together with the row range, sort and
                    // where string built above.
                    DataSet dsPgbgs = JDBGeneral.JImportData.JGetDataSet("jbzl.daid", from_ini, fileds_ini, rowStart, rowEnd, SortName,
                        SortOrder, sbWhere.ToString());
                    dsPgbgs.Dispose();
                    _json.Append(JGeneral.JString.DataSetToDataGrid(dsPgbgs));
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                // Only strMsg changes on failure; strCode keeps whatever value it already had.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            // Any trailing comma left in _json is trimmed before it is wrapped as the data field.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 婚检评估报告-读取本人信息
        /// </summary>
        public string pgbgGrxxRead()
        {
            try
            {
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_pgbg", "browse", ref this.strCode, ref this.strMsg))
                {
                    JObject pgbgRecord = new JObject();
                    // Both records are looked up by request ids, and either may be missing.
                    DataModels.PremaritalBasicRecord model = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, this.requst["daid"]);//档案基本信息
                    DataModels.AssessmentRecord model1 = BusinessLogic.bSjhjyypgbg.GetModel(currentOperator.yhid, this.requst["sjid"]);//评估报告
                    // Without a report, pgbgRecord stays an empty object and only the basic fields
                    // below are filled in.
                    if (model1 != null)
                    {
                        pgbgRecord = JObject.Parse(JGeneral.JsonHelper.SerializeObject(model1));
                    }
                    if (model != null)
                    {
                        // Husband and wife fields are merged into the report object. If the
                        // serialized report already had any of these names, Add would throw and
                        // the catch would report it.
                        pgbgRecord.Add("xm", model.xm);
                        pgbgRecord.Add("n_xm", model.n_xm);
                        pgbgRecord.Add("sfz_hm", model.sfz_hm);
                        pgbgRecord.Add("n_sfz_hm", model.n_sfz_hm);
                        pgbgRecord.Add("nl", model.nl);
                        pgbgRecord.Add("n_nl", model.n_nl);
                        pgbgRecord.Add("lxdh", model.lxdh);
                        pgbgRecord.Add("n_lxdh", model.n_lxdh);
                    }
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据读取成功";
                    _json.Append(JGeneral.JsonHelper.SerializeObject(pgbgRecord));
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 婚检评估报告-保存/修改后回传数据
        /// </summary>
        public string pgbgSaveCallBack()
        {
            try
            {
                bool flag = true;

                string daid = this.requst["daid"];//档案编号
                string sjid = this.requst["sjid"];//事件编号

                // An empty sjid means a new report (flag true), and a present one means an edit.
                // boolToCzfs turns that flag into the operation name checked against permissions.
                if (!string.IsNullOrEmpty(sjid))
                {
                    flag = false;
                }
                ArrayList arrList = new ArrayList();
                string CzType = JGeneral.JString.boolToCzfs(flag);
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_pgbg", CzType, ref this.strCode, ref this.strMsg))
                {
                    //评估报告
                    DataModels.AssessmentRecord model = new DataModels.AssessmentRecord();
                    DataModels.AssessmentRecord modelOld = new DataModels.AssessmentRecord();
                    DataModels.PremaritalBasicRecord model1 = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, daid); //档案基本信息
                    DataModels.FemaleHistoryRecord model2 = BusinessLogic.bSjhjyybsxwv.GetModel(currentOperator.yhid, sjid);//病史询问女基本信息
                    // model1 must exist, because _pgbgWriteModel reads its grid, n_grid and daid.
                    // An unknown daid ends in an exception caught below. That method also calls
                    // insetTjfxywData for the chosen risk group at this point, before pgbgSaveVal
                    // runs.
                    model = _pgbgWriteModel(model, model1);
                    if (flag == false)
                    {
                        model.sjid = sjid;
                        // On edit, creator fields and dwid are copied from the stored record,
                        // replacing the dwid that _pgbgWriteModel set. pgbgSaveVal then checks
                        // ownership against these stored values. An unknown sjid leaves modelOld
                        // null, and reading it throws.
                        modelOld = BusinessLogic.bSjhjyypgbg.GetModel(currentOperator.yhid, model.sjid);//原值
                        model.cjczyid = modelOld.cjczyid; model.cjczyxm = modelOld.cjczyxm; model.cjrq = modelOld.cjrq; model.dwid = modelOld.dwid;

                    }
                    if (flag)
                    {
                        model.cjczyid = currentOperator.ryid;
                        model.cjczyxm = currentOperator.xm;
                        model.cjrq = DateTime.Now;
                        // A new record gets its id from GetTableid for the operator's unit before
                        // the insert statement is built.
                        model.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                        //保存
                        arrList.Add(BusinessLogic.bSjhjyypgbg.AddSql(model));
                        //日志保存
                        arrList.Add(BusinessLogic.bRzsjhjyypgbg.WrieteRzSql(model, currentOperator, "add", "评估报告数据保存"));
                    }
                    else
                    {
                        model.gxczyid = currentOperator.ryid;
                        model.gxczyxm = currentOperator.xm;
                        model.gxrq = DateTime.Now;
                        arrList.Add(BusinessLogic.bSjhjyypgbg.UpdateSql(model));
                        arrList.Add(BusinessLogic.bRzsjhjyypgbg.WrieteRzSql(model, currentOperator, "edit", "评估报告数据修改"));
                    }
                    // Statements are only collected up to this point. They run in one transaction
                    // only when validation returns an empty message, so the report and its log row
                    // are written together or not at all.
                    strMsg = pgbgSaveVal(flag, model);
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        //保存数据
                        JDBGeneral.DbHelper.ExecuteSqlTran(arrList);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JGeneral.JsonHelper.SerializeObject(model));
                        //app端信息
                        AppOpenIFS.OpenIFS.yyMessageSend(model1.sfz_hm,model1.fwjgmc, model);
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 保存检查
        /// </summary>
        private string pgbgSaveVal(bool isNew, DataModels.AssessmentRecord model)
        {
            // All failed checks are concatenated into one message, each ending in "!". An empty
            // result means the model is valid.
            StringBuilder strMsg = new StringBuilder();
            if (string.IsNullOrEmpty(model.jcjg))
            {
                strMsg.Append("检查结果不能为空!");
            }
            if (string.IsNullOrEmpty(model.jgpd))
            {
                strMsg.Append("结果判定不能为空!");
            }
            if (string.IsNullOrEmpty(model.ysjy))
            {
                strMsg.Append("医生建议不能为空!");
            }
            if (string.IsNullOrEmpty(model.fxrq))
            {
                strMsg.Append("风险人群不能为空!");
            }
            if (string.IsNullOrEmpty(model.zxzdjg))
            {
                strMsg.Append("咨询指导结果不能为空!");
            }
            if (string.IsNullOrEmpty(model.qz_qm))
            {
                strMsg.Append("受检人签名(妻子)不能为空!");
            }
            // A date equal to DefaultValueForNullDate counts as not filled in.
            if (model.qz_txrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                strMsg.Append("妻子填写日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.zf_qm))
            {
                strMsg.Append("受检人签名(丈夫)不能为空!");
            }
            if (model.zf_txrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                strMsg.Append("丈夫填写日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.pgqk))
            {
                strMsg.Append("评估情况不能为空!");
            }
            if (string.IsNullOrEmpty(model.ysqm))
            {
                strMsg.Append("医生签名不能为空!");
            }
            if (model.ys_txrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                strMsg.Append("医生填写日期不能为空!");
            }
            // DateTime.Compare must be positive, so each fill-in date has to be strictly earlier
            // than now; the same message is added once per failing date.
            if (!(System.DateTime.Compare(System.DateTime.Now, model.qz_txrq) > 0))
            {
                strMsg.Append("填写日期不能大于当前日期!");
            }
            if (!(System.DateTime.Compare(System.DateTime.Now, model.zf_txrq) > 0))
            {
                strMsg.Append("填写日期不能大于当前日期!");
            }
            if (!(System.DateTime.Compare(System.DateTime.Now, model.ys_txrq) > 0))
            {
                strMsg.Append("填写日期不能大于当前日期!");
            }
            // The duplicate check runs only for new reports that passed every other check. A
            // report for the same daid with the same ys_txrq, compared via ToString, blocks the
            // insert.
            if (isNew)
            {
                if (string.IsNullOrEmpty(strMsg.ToString()))
                {
                    List<DataModels.AssessmentRecord> listBs = BusinessLogic.bSjhjyypgbg.GetModelFilter(currentOperator.yhid, " and daid='" + model.daid + "' and ys_txrq='" + model.ys_txrq.ToString() + "'");
                    if (listBs.Count > 0)
                    {
                        strMsg.Append("该日已有检查记录存在!");
                    }
                }
            }
            else
            {
                // On edit, the unit is checked first through checkGxdw and then the creator must
                // be the current operator. Only the first of these two failures is reported.
                if (!BusinessLogic.bLoginCzy.checkGxdw(currentOperator, model.dwid))
                {
                    strMsg.Append("非本单位(辖区单位)数据不能修改");
                }
                else if (model.cjczyid != currentOperator.ryid)
                {
                    strMsg.Append("非当前操作员录入数据不能修改 ");
                }
            }
            return strMsg.ToString();
        }

        /// <summary>
        /// 评估报告-数据加载
        /// </summary>
        public DataModels.AssessmentRecord _pgbgWriteModel(DataModels.AssessmentRecord model, DataModels.PremaritalBasicRecord _jbzl)
        {
            // Owner and person ids always come from the operator and the basic record, whatever
            // the request holds.
            model.yhid = currentOperator.yhid;
            model.grid = _jbzl.grid;
            model.n_grid = _jbzl.n_grid;
            model.daid = _jbzl.daid;
            // Each field is overwritten only when its request key is present. An empty string
            // still overwrites, which then fails the matching check in pgbgSaveVal.
            model.jcjg = this.requst["jcjg"] == null ? model.jcjg : Convert.ToString(this.requst["jcjg"]);
            model.jgpd = this.requst["jgpd"] == null ? model.jgpd : Convert.ToString(this.requst["jgpd"]);
            model.yxyj = this.requst["yxyj"] == null ? model.yxyj : Convert.ToString(this.requst["yxyj"]);
            model.ysjy = this.requst["ysjy"] == null ? model.ysjy : Convert.ToString(this.requst["ysjy"]);
            model.fxrq = this.requst["fxrq"] == null ? model.fxrq : Convert.ToString(this.requst["fxrq"]);
            // Risk group 女方 adds female risk data, 男方 adds male, and 双方 adds both. 无, an absent
            // key or any other value adds none.
            if (this.requst["fxrq"] != null && this.requst["fxrq"] != "无")
            {
                if (model.fxrq == "女方")
                {
                    insetTjfxywData(model.daid, "女", "yqys", "fxys", false, true);
                }
                else if (model.fxrq == "男方")
                {
                    insetTjfxywData(model.daid, "男", "yqys", "fxys", false, true);
                }
                else if (model.fxrq == "双方")
                {
                    insetTjfxywData(model.daid, "男", "yqys", "fxys", false, true);
                    insetTjfxywData(model.daid, "女", "yqys", "fxys", false, true);
                }
            }
            model.zxzdjg = this.requst["zxzdjg"] == null ? model.zxzdjg : Convert.ToString(this.requst["zxzdjg"]);
            model.qz_qm = this.requst["qz_qm"] == null ? model.qz_qm : Convert.ToString(this.requst["qz_qm"]);
            // Fill-in dates arrive in GMT form and are converted to local time.
            model.qz_txrq = this.requst["qz_txrq"] == null ? model.qz_txrq : JGeneral.JString.GMTToLocal(this.requst["qz_txrq"]);
            model.zf_qm = this.requst["zf_qm"] == null ? model.zf_qm : Convert.ToString(this.requst["zf_qm"]);
            model.zf_txrq = this.requst["zf_txrq"] == null ? model.zf_txrq : JGeneral.JString.GMTToLocal(this.requst["zf_txrq"]);
            model.pgqk = this.requst["pgqk"] == null ? model.pgqk : Convert.ToString(this.requst["pgqk"]);
            model.ysqm = this.requst["ysqm"] == null ? model.ysqm : Convert.ToString(this.requst["ysqm"]);
            model.ys_txrq = this.requst["ys_txrq"] == null ? model.ys_txrq : JGeneral.JString.GMTToLocal(this.requst["ys_txrq"]);
            // zt=0 keeps the record active; pgbgDelete later sets it to 1.
            model.zt = 0;
            // The record is stamped with the operator's unit. On edit, pgbgSaveCallBack replaces
            // this with the stored unit afterwards.
            model.dwid = currentOperator.dwid;
            model.last_modified = DateTime.Now;
            return model;
        }
        /// <summary>
        /// 婚检评估报告-删除
        /// </summary>
        public string pgbgDelete()
        {
            // Unlike the other handlers, this method has no try/catch, so exceptions reach its
            // caller.
            ArrayList arrList = new ArrayList();
            ArrayList ListRz = new ArrayList();//日志
            // When no report matches sjid, nothing is checked or changed and the response uses
            // strCode and strMsg as they currently stand.
            DataModels.AssessmentRecord model = BusinessLogic.bSjhjyypgbg.GetModel(currentOperator.yhid, this.requst["sjid"]);
            if (model != null)
            {
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_pgbg", "delete", ref this.strCode, ref this.strMsg))
                {
                    // Deletion requires exact unit equality, which is stricter than the checkGxdw
                    // test used on edit.
                    if (model.dwid != currentOperator.dwid)
                    {
                        this.strMsg = "非本单位数据不能删除";
                    }
                    else if (model.cjczyid != currentOperator.ryid)
                    {
                        this.strMsg = "非当前操作员录入数据不能删除";
                    }
                    else
                    {
                        // The log statement is built from the record before zt and the deletion
                        // fields change, and it is kept apart from the delete transaction.
                        ListRz.Add(BusinessLogic.bRzsjhjyypgbg.WrieteRzSql(model, currentOperator, "delete ", "病史询问女资料删除"));
                        // Deleting is a soft delete: zt becomes 1 and the deleting operator and
                        // time are stored through UpdateSql.
                        model.zt = 1;
                        model.scczyid = currentOperator.ryid;
                        model.scczyxm = currentOperator.xm;
                        model.scrq = DateTime.Now;
                        model.last_modified = DateTime.Now;
                        arrList.Add(BusinessLogic.bSjhjyypgbg.UpdateSql(model));
                    }
                    // This relies on strMsg being empty after a passing AppCheckOperator, so only
                    // the ownership messages above block the commit.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        //删除评估报告
                        JDBGeneral.DbHelper.ExecuteSqlTran(arrList);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据删除成功";
                        // The log is written on a background task after the delete commits. A log
                        // failure is recorded through WriteExcption and does not change the
                        // response already prepared.
                        Task writeLog = new Task(() =>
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
                                BusinessLogic.bRzexcption.WriteExcption("bsxwvDelete", ex, currentOperator);
                            }
                        });
                        writeLog.Start();
                    }
                }
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 孕优评估判断
        /// </summary>
        public string GetAssessmentResults()
        {
            // valBs and valBv gather male and female findings, sbzdlr gathers guidance text, and
            // sbstr notes a side that has no history record.
            string valBs = string.Empty;
            string valBv = string.Empty;
            string val = string.Empty;
            StringBuilder sbzdlr = new StringBuilder();
            StringBuilder sbstr = new StringBuilder();
            // A missing daid makes ToString throw; no try/catch surrounds this method.
            string daid = EscapeSqlText(this.requst["daid"].ToString());
            //病史询问

            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            // One active 孕优 history record per side is looked up for this archive and tenant.
            object bsxwnSjid = JDBGeneral.DbHelper.GetSingle("select top 1 sjid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwn where daid='"
                                                                       + daid + "' and yhid='" + currentOperator.yhid + "' and zt=0 and jclx='孕优' ");
            object bsxwvSjid = JDBGeneral.DbHelper.GetSingle("select top 1 sjid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwv where daid='"
                                                                       + daid + "' and yhid='" + currentOperator.yhid + "' and zt=0 and jclx='孕优'");
            // Without a record, dt keeps a column-less empty table, so that side matches no
            // dictionary row and yields no findings.
            if (bsxwnSjid != null)
            {
                dt = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwn where daid='" + daid + "' and sjid='"
                                                          + bsxwnSjid + "' and yhid='" + currentOperator.yhid + "' and zt=0  ").Tables[0];
                dt.Dispose();
            }
            else
            {
                sbstr.Append("男方还没有进行病史询问");
            }
            if (bsxwvSjid != null)
            {
                dt1 = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.sj_hjyy_bsxwv where daid='" + daid + "' and sjid='"
                                                         + bsxwvSjid + "' and yhid='" + currentOperator.yhid + "' and zt=0 and jclx='孕优' ").Tables[0];
                dt1.Dispose();
            }
            else
            {
                sbstr.Append("女方还没有进行病史询问");
            }
            //返回体检结果
            DataSet dsSet = JDBGeneral.DbHelper.Query("select distinct fxys.xmmc,fxys.jtxx,fxys.dw,colunm_id,fxys.fxid,convert(varchar(max),fxys.fxys ) as fxys,fxys.ycsm,convert(varchar(max),fxys.zczfw) as zczfw,fxys.dbzz,fxys.gbzz,convert(varchar(max),fxys.zzbx) as zzbx,convert(varchar(max),jkzd.zdlr) as zdlr " +
                " from " + JDBGeneral.DbHelper._DM + ".dbo.dm_xtgl_fxyszd fxys left join " + JDBGeneral.DbHelper._DM + ".dbo.dm_xtgl_jkzd jkzd on jkzd.fxid=fxys.fxid and jkzd.zt=0 and jkzd.ty=0  where fxys.zt=0 and fxys.ty=0  order by xmmc");
            dsSet.Dispose();
            if (dsSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dsSet.Tables[0].Rows)
                {
                    //男结论
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (column.ColumnName == dr["colunm_id"].ToString())
                        {
                            foreach (DataRow srrow in dt.Rows)
                            {
                                string ls_title = string.Empty;
                                // A row without a normal range records a finding when the value
                                // equals jtxx and the row has ycsm or zzbx. A row with a range
                                // goes through CompareExamValue, where "1" means high and uses
                                // gbzz, and "2" means low and uses dbzz.
                                if (string.IsNullOrEmpty(dr["zczfw"].ToString()))//无正常值范围
                                {
                                    if ((srrow[column.ColumnName].ToString() == dr["jtxx"].ToString()) && (string.IsNullOrEmpty(dr["zczfw"].ToString())))//体检记录和结果相同
                                    {
                                        if (!string.IsNullOrEmpty(dr["ycsm"].ToString()) || !string.IsNullOrEmpty(dr["zzbx"].ToString()))//异常说明
                                        {
                                            valBs = valBs + dr["fxys"].ToString() + ";" + dr["ycsm"].ToString() + dr["zzbx"].ToString() + ";";
                                        }
                                    }
                                }
                                else //判断是否在正常值范围之内
                                {
                                    CompareExamValue(dr["zczfw"].ToString(), srrow[column.ColumnName].ToString(), out ls_title);
                                    if (ls_title == "1")
                                    {
                                        // Example: range ">=3.5;<=5.5" with value 6 returns "1",
                                        // giving "xmmc:检查结果为：6dw;gbzz;" with those fields filled
                                        // in.
                                        valBs = valBs + dr["xmmc"].ToString() + ":检查结果为：" + srrow[column.ColumnName].ToString() + dr["dw"].ToString() + ";" + dr["gbzz"].ToString() + ";";
                                    }
                                    else if (ls_title == "2")
                                    {
                                        valBs = valBs + dr["xmmc"].ToString() + ":检查结果为：" + srrow[column.ColumnName].ToString() + dr["dw"].ToString() + ";" + dr["dbzz"].ToString() + ";";
                                    }
                                }
                            }
                            //指导
                            object diag = JDBGeneral.DbHelper.GetSingle("select top 1 zdlr from  " + JDBGeneral.DbHelper._DM + ".dbo.dm_xtgl_jkzd where zt=0 and ty=0 and fxid='" + dr["fxid"].ToString() + "'");
                            if (diag != null)
                            {
                                sbzdlr.Append("男方：" + diag.ToString() + ";");
                            }
                        }
                    }
                    //女结论
                    foreach (DataColumn colunm in dt1.Columns)
                    {
                        if (colunm.ColumnName == dr["colunm_id"].ToString())
                        {
                            foreach (DataRow srrow in dt1.Rows)
                            {
                                string ls_title = string.Empty;
                                // Unlike the male branch, exact match and empty range are tested
                                // together. A range-less row whose value differs from jtxx goes to
                                // CompareExamValue with an empty range; "" splits into one
                                // element, so it returns "" and nothing is added.
                                if ((srrow[colunm.ColumnName].ToString() == dr["jtxx"].ToString()) && (string.IsNullOrEmpty(dr["zczfw"].ToString())))//体检记录和结果相同
                                {
                                    if (!string.IsNullOrEmpty(dr["ycsm"].ToString()) || !string.IsNullOrEmpty(dr["zzbx"].ToString()))//异常说明
                                    {
                                        valBv = valBv + dr["fxys"].ToString() + ";" + dr["ycsm"].ToString() + dr["zzbx"].ToString() + ";";
                                    }
                                }
                                else //判断是否在正常值范围之内
                                {
                                    CompareExamValue(dr["zczfw"].ToString(), srrow[colunm.ColumnName].ToString(), out ls_title);
                                    if (ls_title == "1")
                                    {
                                        valBv = valBv + dr["xmmc"].ToString() + ":检查结果为：" + srrow[colunm.ColumnName].ToString() + dr["dw"].ToString() + ";" + dr["gbzz"].ToString() + ";";
                                    }
                                    else if (ls_title == "2")
                                    {
                                        valBv = valBv + dr["xmmc"].ToString() + ":检查结果为：" + srrow[colunm.ColumnName].ToString() + dr["dw"].ToString() + ";" + dr["dbzz"].ToString() + ";";
                                    }
                                }
                            }
                            //指导
                            object diag = JDBGeneral.DbHelper.GetSingle("select top 1 zdlr from  " + JDBGeneral.DbHelper._DM + ".dbo.dm_xtgl_jkzd where zt=0 and ty=0 and fxid='" + dr["fxid"].ToString() + "'");
                            if (diag != null)
                            {
                                sbzdlr.Append("女方：" + diag.ToString() + ";");
                            }
                        }
                    }
                }
            }
            //结论
            if (!string.IsNullOrEmpty(valBs))
            {
                val = val + "男方：" + valBs + ";";
            }
            if (!string.IsNullOrEmpty(valBv))
            {
                val = val + "女方：" + valBv + ";";
            }

            strCode = JGeneral.StatusCode._200;
            strMsg = "数据读取成功";
            // JsonConvert.ToString quotes and escapes both strings, giving
            // {"jcjg":"...","zdlr":"..."}.
            _json.AppendFormat("{{\"jcjg\":{0},\"zdlr\":{1}}}", Newtonsoft.Json.JsonConvert.ToString(val), Newtonsoft.Json.JsonConvert.ToString(sbzdlr.ToString()));
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }
        /// <summary>
        /// 孕优评估正常值范围判断
        /// </summary>
        private string CompareExamValue(string fw, string sjz, out string val)
        {
            // The result stays empty for an empty value, a range that lacks two bounds, an empty
            // bound, or a value inside the range.
            val = string.Empty;
            if (!string.IsNullOrEmpty(sjz))
            {
                // Strips >, <, = and x, then splits on ';'. ">=3.5;<=5.5" becomes 3.5 and 5.5, but
                // a form like "3.5<x<5.5" collapses to "3.55.5" and yields no classification.
                string[] arrFw = fw.Replace(">", "").Replace("<", "").Replace("=", "").Replace("x", "").Split(';');
                if (arrFw.Length > 1)
                {
                    string szj1 = JGeneral.JString.ReplaceAll(arrFw[0]);
                    string szj2 = JGeneral.JString.ReplaceAll(arrFw[1]);
                    if (!string.IsNullOrEmpty(szj1) && !string.IsNullOrEmpty(szj2))
                    {

                        decimal iMin = Convert.ToDecimal(Convert.ToDouble(szj1));
                        decimal iMax = Convert.ToDecimal(Convert.ToDouble(szj2));
                        // Both bounds are inclusive: a value equal to the minimum or maximum
                        // counts as normal.
                        if (Convert.ToDecimal(Convert.ToDouble(sjz)) > iMax)
                        {
                            val = "1"; //偏高
                        }
                        if (Convert.ToDecimal(Convert.ToDouble(sjz)) < iMin)
                        {
                            val = "2"; //偏低
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// 排序列名校验
        /// </summary>
        private static bool IsSafeSortColumn(string name)
        {
            // A null or empty name is rejected, so the caller keeps its default sort column.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                // Only letters, digits, '_' and '.' are accepted, and char.IsLetterOrDigit also
                // admits non-Latin letters. "jbzl.cjrq" passes, while "cjrq desc" fails on the
                // space.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
