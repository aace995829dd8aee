/*
 * Writes premarital exam data for the current operator in three ways. It keeps statistics records
 * keyed by archive, sex, category and type. It saves patient signature images for the selected
 * forms as paired male and female records in one transaction. It copies lab results from visit
 * records into male exam records. The statistics helpers and the signature save read the instance
 * fields currentOperator and requst, while the lab write-back is static and builds its own
 * operator from the request it is given. SQL is built by string concatenation, and every quoted
 * value in the SQL shown here passes through SqlEscape first. Signature and lab writes collect
 * statements in an ArrayList and run them with ExecuteSqlTran, while statistics writes run one
 * statement at a time.
 */
using BusinessLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        #region 提交妇科数据
        /// <summary>
        /// 提交统计分析数据
        /// </summary>
        private void insetTjfxywData(string daid, string xb, string lb, string lx, bool zc, bool yc)
        {
            // This fresh instance is used only when no record matches; otherwise each loop pass
            // replaces it with a reloaded record.
            DataModels.PremaritalStatRecord tjfx = new DataModels.PremaritalStatRecord();
            // The filter matches on all four keys at once, so a record is found only when daid,
            // xb, lb and lx are all equal.
            List<DataModels.PremaritalStatRecord> tjfxList = bSjhjyytjfxyw.GetModelFilter(currentOperator.yhid, "and daid='" + SqlEscape(daid) + "' and xb='" + SqlEscape(xb) + "' and lb='" + SqlEscape(lb) + "'and lx='" + SqlEscape(lx) + "'");

            if (tjfxList.Count > 0)
            {
                foreach (DataModels.PremaritalStatRecord item in tjfxList)
                {
                    // Each match is reloaded by its sjid before editing, and a null result skips
                    // that item. Each update runs as its own statement, so a failure partway
                    // through leaves the earlier rows already updated.
                    tjfx = bSjhjyytjfxyw.GetModel(currentOperator.yhid, item.sjid);
                    if (tjfx != null)
                    {
                        tjfx.zc = zc;
                        tjfx.yc = yc;
                        tjfx.last_modified = DateTime.Now;
                        // Setting zt to 0 on update means a matched record that deleteTjfxYw had
                        // marked 1 becomes active again.
                        tjfx.zt = 0;

                        JDBGeneral.DbHelper.ExecuteSql(bSjhjyytjfxyw.UpdateSql(tjfx));
                    }
                }
            }
            else
            {
                // When nothing matches, exactly one new record is inserted with a new id from
                // GetTableid for the operator's unit and zt 0.
                tjfx.yhid = currentOperator.yhid;
                tjfx.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                tjfx.daid = daid;
                tjfx.xb = xb;
                tjfx.lb = lb;
                tjfx.lx = lx;
                tjfx.zc = zc;
                tjfx.yc = yc;
                tjfx.last_modified = DateTime.Now;
                tjfx.zt = 0;
                JDBGeneral.DbHelper.ExecuteSql(bSjhjyytjfxyw.AddSql(tjfx));
            }
        }
        /// <summary>
        /// 删除统计分析数据
        /// </summary>
        /// <param name="daid"></param>
        /// <param name="xb"></param>
        /// <param name="lb"></param>
        /// <param name="lx"></param>
        private void deleteTjfxYw(string daid, string xb, string lb, string lx)
        {
            // Works as a soft delete: matching rows are kept but get zt 1 and a new timestamp.
            // When nothing matches, no statement runs.
            DataModels.PremaritalStatRecord tjfx = new DataModels.PremaritalStatRecord();
            List<DataModels.PremaritalStatRecord> tjfxList = bSjhjyytjfxyw.GetModelFilter(currentOperator.yhid, "and daid='" + SqlEscape(daid) + "' and xb='" + SqlEscape(xb) + "' and lb='" + SqlEscape(lb) + "'and lx='" + SqlEscape(lx) + "'");

            if (tjfxList.Count > 0)
            {
                foreach (DataModels.PremaritalStatRecord item in tjfxList)
                {
                    // A reload that returns null skips that row, and each row is updated in its
                    // own statement rather than in one transaction.
                    tjfx = bSjhjyytjfxyw.GetModel(currentOperator.yhid, item.sjid);
                    if (tjfx != null)
                    {
                        tjfx.last_modified = DateTime.Now;
                        tjfx.zt = 1;
                        JDBGeneral.DbHelper.ExecuteSql(bSjhjyytjfxyw.UpdateSql(tjfx));
                    }
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value stays inside its quoted literal; for
            // example, ab'c becomes ab''c. A null input returns null, and concatenating null
            // yields an empty string, so the filter then compares against ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 知情同意书保存
        /// <summary>
        /// 知情同意书保存
        /// </summary>
        /// <returns></returns>
        public string signSaveCallBack()
        {
            try
            {
                // Two separate ids are generated, one per person. Each becomes the signgroupid of
                // that person's records and is also passed to Base64toHttpUrl along with that
                // person's image.
                string nSignid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);//男性身份id
                // The folder defaults to FINGER when folderName is missing or empty, and the same
                // folder is used for both the male and the female image.
                string nfolderName = string.IsNullOrEmpty(requst["folderName"]) ? "FINGER" : requst["folderName"];
                string nUrl = requst["nUrl"];
                string nhttpUrl = JGeneral.JString.Base64toHttpUrl(requst, nUrl, nSignid, nfolderName);//男性知情同意书路径

                string vUrl = requst["vUrl"];
                string vSignid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);//女性身份id
                string vhttpUrl = JGeneral.JString.Base64toHttpUrl(requst, vUrl, vSignid, nfolderName);//女性知情同意书路径


                ArrayList sqlSignList = new ArrayList();
                // If checkedValues is absent, Split throws; the catch below turns that into the
                // returned message. Names other than the five cases are skipped, and a name listed
                // twice produces its records twice.
                string[] strArr = requst["checkedValues"].Split(',');
                foreach (string strItem in strArr)
                {

                    switch (strItem)
                    {
                        case "男性婚前医学检查表":
                            DataModels.sj_sign_img signItemM = new DataModels.sj_sign_img();
                            // signWriteModel changes and returns the same object. The male insert
                            // and its log statement are added before the object is overwritten for
                            // the female pass, so this order must be kept for each form.
                            signItemM = signWriteModel(signItemM, "n", strItem, nhttpUrl, vhttpUrl, nSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemM));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemM, currentOperator, "add", "新增病人签名"));

                            signItemM = signWriteModel(signItemM, "v", strItem, nhttpUrl, vhttpUrl, vSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemM));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemM, currentOperator, "add", "新增病人签名"));
                            break;
                        case "女性婚前医学检查表":
                            DataModels.sj_sign_img signItemMY = new DataModels.sj_sign_img();
                            signItemMY = signWriteModel(signItemMY, "n", strItem, nhttpUrl, vhttpUrl, nSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemMY));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemMY, currentOperator, "add", "新增病人签名"));

                            signItemMY = signWriteModel(signItemMY, "v", strItem, nhttpUrl, vhttpUrl, vSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemMY));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemMY, currentOperator, "add", "新增病人签名"));
                            break;
                        case "知情同意书":
                            DataModels.sj_sign_img signItemZQ = new DataModels.sj_sign_img();
                            signItemZQ = signWriteModel(signItemZQ, "n", strItem, nhttpUrl, vhttpUrl, nSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemZQ));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemZQ, currentOperator, "add", "新增病人签名"));

                            signItemZQ = signWriteModel(signItemZQ, "v", strItem, nhttpUrl, vhttpUrl, vSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemZQ));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemZQ, currentOperator, "add", "新增病人签名"));
                            break;
                        case "评估结果告知书":
                            DataModels.sj_sign_img signItemPG = new DataModels.sj_sign_img();
                            signItemPG = signWriteModel(signItemPG, "n", strItem, nhttpUrl, vhttpUrl, nSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemPG));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemPG, currentOperator, "add", "新增病人签名"));

                            signItemPG = signWriteModel(signItemPG, "v", strItem, nhttpUrl, vhttpUrl, vSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemPG));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemPG, currentOperator, "add", "新增病人签名"));
                            break;
                        case "地贫筛查同意书":
                            DataModels.sj_sign_img signItemDP = new DataModels.sj_sign_img();
                            signItemDP = signWriteModel(signItemDP, "n", strItem, nhttpUrl, vhttpUrl, nSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemDP));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemDP, currentOperator, "add", "新增病人签名"));

                            signItemDP = signWriteModel(signItemDP, "v", strItem, nhttpUrl, vhttpUrl, vSignid);
                            sqlSignList.Add(bSjsignimg.AddSql(signItemDP));
                            sqlSignList.Add(bRzsjsignimg.WrieteRzSql(signItemDP, currentOperator, "add", "新增病人签名"));
                            break;
                    }
                }

                // An empty list means no listed name matched. In that case nothing is executed and
                // strCode is not set here, so it keeps whatever value the class field already
                // holds.
                if (sqlSignList.Count > 0)
                {
                    // All inserts and log entries for every selected form run in one transaction,
                    // so either all of them are saved or none is.
                    JDBGeneral.DbHelper.ExecuteSqlTran(sqlSignList);
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "签名提交成功";
                }
                else
                {
                    strMsg = "没有需要执行的请求";
                }
            }
            catch (Exception ex)
            {
                // The exception text goes through ReplaceAll before being returned as the message;
                // strCode is not changed here.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            // The response wraps strCode, strMsg and the class field _json with its trailing comma
            // trimmed; this method does not add anything to _json.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// Fills the signature model for one person: lb n uses the male url and n_grid, lb v uses
        /// the female url and grid. Request fields are copied only when present, so on the female
        /// pass a missing grid keeps the n_grid value left from the male pass.
        /// </summary>
        public DataModels.sj_sign_img signWriteModel(DataModels.sj_sign_img model, string lb, string value, string _nUrl, string _vUrl, string _groupId)
        {
            if (lb == "n")
            {
                model.url = _nUrl;
                model.grid = requst["n_grid"] == null ? model.grid : requst["n_grid"];
                model.fwmc = value;
                model.daid = requst["daid"] == null ? model.daid : requst["daid"];
                model.yhid = currentOperator.yhid;
                // A new signid is drawn on every call, so each record gets its own id, while
                // signgroupid ties the record to one person.
                model.signid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                model.signgroupid = _groupId;
                model.txlx = requst["txlx"] == null ? model.txlx : requst["txlx"];
                model.fwyyid = currentOperator.dwid;
                model.fwyymc = currentOperator.dwmc;
                model.fwrq = DateTime.Now;
                model.cjr = currentOperator.xm;
                model.cjrid = currentOperator.ryid;
                model.dyb = requst["dyb"] == null ? model.dyb : requst["dyb"];
                model.dybid = requst["dybid"] == null ? model.dybid : requst["dybid"];
                model.txsm = requst["txsm"] == null ? model.txsm : requst["txsm"];
                model.dwid = currentOperator.dwid;
                model.zt = 0;
                model.last_modified = DateTime.Now;
            }
            else if (lb == "v")
            {
                // This branch differs from the male branch only in the url argument and in reading
                // grid instead of n_grid.
                model.url = _vUrl;
                model.grid = requst["grid"] == null ? model.grid : requst["grid"];
                model.fwmc = value;
                model.daid = requst["daid"] == null ? model.daid : requst["daid"];
                model.yhid = currentOperator.yhid;
                model.signid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                model.signgroupid = _groupId;
                model.txlx = requst["txlx"] == null ? model.txlx : requst["txlx"];
                model.fwyyid = currentOperator.dwid;
                model.fwyymc = currentOperator.dwmc;
                model.fwrq = DateTime.Now;
                model.cjr = currentOperator.xm;
                model.cjrid = currentOperator.ryid;
                model.dyb = requst["dyb"] == null ? model.dyb : requst["dyb"];
                model.dybid = requst["dybid"] == null ? model.dybid : requst["dybid"];
                model.txsm = requst["txsm"] == null ? model.txsm : requst["txsm"];
                model.dwid = currentOperator.dwid;
                model.zt = 0;
                model.last_modified = DateTime.Now;
            }
            // Any lb other than n or v returns the model unchanged.
            return model;
        }
        #endregion

        #region 检验检查结果保存
        /// <summary>
        /// 检验检查结果保存
        /// </summary>
        /// <param name="res"></param>
        public static void yzjlWriteBack(System.Web.HttpRequest res)
        {
            // Static entry point: the operator is built from request fields with a fixed czyid and
            // xm. It is used to attribute log entries and exception records.
            string dwid = res["dwid"];
            string yhid = res["yhid"];
            string dwmc = res["dwmc"];
            DataModels.loginCzy Czy = new DataModels.loginCzy();

            Czy.yhid = yhid;
            Czy.dwid = dwid;
            Czy.dwmc = dwmc;
            Czy.czyid = "000000";
            Czy.xm = "admin";
            try
            {
                StringBuilder sj_id = new StringBuilder();
                // jzjlList is a JSON array of visit records; the dybid of each visit becomes a
                // lookup key.
                List<DataModels.VisitRecord> ljList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DataModels.VisitRecord>>(res["jzjlList"]);
                if (ljList.Count > 0)
                {
                    foreach (DataModels.VisitRecord item in ljList)
                    {
                        // Builds a quoted key list; for example, dybids A1 and B2 give 'A1','B2',
                        // with the final comma trimmed where the list is used.
                        sj_id.Append("'" + SqlEscape(item.dybid) + "',");
                    }
                    // A record matches when either its sjid or its daid is in the key list, for
                    // both the male and the female tables.
                    List<DataModels.ExamRecord> bsxwnList = bSjhjyybsxwn.GetModelFilter(yhid, " and (sjid in (" + sj_id.ToString().TrimEnd(',') + ") or daid in (" + sj_id.ToString().TrimEnd(',') + "))");
                    List<DataModels.FemaleHistoryRecord> bsxwvList = bSjhjyybsxwv.GetModelFilter(yhid, " and (sjid in (" + sj_id.ToString().TrimEnd(',') + ") or daid in (" + sj_id.ToString().TrimEnd(',') + "))");


                    foreach (DataModels.ExamRecord bsxwn in bsxwnList)
                    {
                        // Every record is processed with the jzid of the first visit in the list.
                        // An exception thrown by the query in LoadMaleExamResults, which runs
                        // outside its own try, ends the whole loop.
                        LoadMaleExamResults(bsxwn, Czy, res, ljList[0].jzid);
                    }

                    foreach (DataModels.FemaleHistoryRecord bsxwv in bsxwvList)
                    {
                        LoadLabResults(bsxwv, Czy, res, ljList[0].jzid);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed JSON, is logged with WriteExcption and not
                // rethrown, so the caller returns normally.
                BusinessLogic.bRzexcption.WriteExcption("yzjlWriteBack", ex, Czy);
            }
        }

        /// <summary>
        ///  男--化验数据更新
        /// </summary>
        /// <param name="bsxwn"></param>
        /// <param name="Czy"></param>
        /// <param name="res"></param>
        /// <param name="jzid"></param>
        private static void LoadMaleExamResults(DataModels.ExamRecord bsxwn, DataModels.loginCzy Czy, System.Web.HttpRequest res, string jzid)
        {
            ArrayList sqlList = new ArrayList();

            // Reads the lab result view for this archive, visit and user, keeping only rows whose
            // result jg is not null.
            DataTable dt = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_jzjl_hyjg where jg is not null and daid='" + SqlEscape(bsxwn.daid) + "' and jzid='" + SqlEscape(jzid) + "' and yhid='" + SqlEscape(bsxwn.yhid) + "'").Tables[0];
            dt.Dispose();

            //血常规
            object xcgScalarobj = JDBGeneral.DbHelper.GetSingle("select  top 1 hyjc.hyjg from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid   where  yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='血常规'     and yzjl.jzid='" + SqlEscape(jzid) + "' and yzjl.yhid='" + SqlEscape(bsxwn.yhid) + "'");
            //尿液分析
            object ncgScalarobj = JDBGeneral.DbHelper.GetSingle("select top 1 hyjc.hyjg  from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid  where   yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='尿液分析'     and yzjl.jzid='" + SqlEscape(jzid) + "' and yzjl.yhid='" + SqlEscape(bsxwn.yhid) + "'");

            // With no view rows, the record is not updated at all, even when a blood or urine
            // result was found above.
            if (dt.Rows.Count > 0)
            {
                //艾滋病
                try
                {
                    // Rows are sorted newest first by jzrq, so index 0 is the latest result. Only
                    // 阳性 or + counts as positive; any other text, such as - or 弱阳性, is stored as
                    // 阴性.
                    DataRow[] row_HIV = dt.Select("ywsx='HIV'", "jzrq desc");
                    if (row_HIV.Length > 0)
                    {
                        if (row_HIV[0]["jg"].ToString() == "阳性" || row_HIV[0]["jg"].ToString() == "+")
                            bsxwn.hivscjg = "阳性";
                        else
                            bsxwn.hivscjg = "阴性";
                    }
                    //乙肝
                    //e抗体有无
                    //e抗体检测结果
                    DataRow[] row_HBeAb = dt.Select("ywsx='HBeAb'", "jzrq desc");
                    if (row_HBeAb.Length > 0)
                    {
                        // The presence flag is set to 有 whenever an HBeAb row exists, whatever its
                        // result.
                        bsxwn.ygbmky_zx = "有";
                        if (row_HBeAb[0]["jg"].ToString() == "阳性" || row_HBeAb[0]["jg"].ToString() == "+")
                        {
                            bsxwn.ygykt_jg = "阳性";
                            bsxwn.hbeab = "阳性";
                        }
                        else
                        {
                            bsxwn.ygykt_jg = "阴性";
                            bsxwn.hbeab = "阴性";
                        }
                    }
                    //e抗原检测结果
                    DataRow[] row_HBeAg = dt.Select("ywsx='HBeAg'", "jzrq desc");
                    if (row_HBeAg.Length > 0)
                    {
                        // Like the other markers, each result is written to both of its field
                        // pairs, so the two fields always carry the same value.
                        if (row_HBeAg[0]["jg"].ToString() == "阳性" || row_HBeAg[0]["jg"].ToString() == "+")
                        {
                            bsxwn.ygeky_jg = "阳性";
                            bsxwn.hbeag = "阳性";
                        }
                        else
                        {
                            bsxwn.ygeky_jg = "阴性";
                            bsxwn.hbeag = "阴性";
                        }
                    }


                    DataRow[] row_HBsAb = dt.Select("ywsx='HBsAb'", "jzrq desc");
                    if (row_HBsAb.Length > 0)
                    {
                        if (row_HBsAb[0]["jg"].ToString() == "阳性" || row_HBsAb[0]["jg"].ToString() == "+")
                        {
                            bsxwn.ygbmkt_jg = "阳性";
                            bsxwn.hbsab = "阳性";
                        }
                        else
                        {
                            bsxwn.ygbmkt_jg = "阴性";
                            bsxwn.hbsab = "阴性";
                        }
                    }

                    DataRow[] row_HBsAg = dt.Select("ywsx='HBsAg'", "jzrq desc");
                    if (row_HBsAg.Length > 0)
                    {
                        if (row_HBsAg[0]["jg"].ToString() == "阳性" || row_HBsAg[0]["jg"].ToString() == "+")
                        {
                            bsxwn.ygbmky_jg = "阳性";
                            bsxwn.hbsag = "阳性";
                        }
                        else
                        {
                            bsxwn.ygbmky_jg = "阴性";
                            bsxwn.hbsag = "阴性";
                        }
                    }

                    DataRow[] row_HBcAb = dt.Select("ywsx='HBcAb'", "jzrq desc");
                    if (row_HBcAb.Length > 0)
                    {
                        if (row_HBcAb[0]["jg"].ToString() == "阳性" || row_HBcAb[0]["jg"].ToString() == "+")
                        {
                            bsxwn.yghxktjg = "阳性";
                            bsxwn.hbcab = "阳性";
                        }
                        else
                        {
                            bsxwn.yghxktjg = "阴性";
                            bsxwn.hbcab = "阴性";
                        }
                    }
                    //梅毒
                    DataRow[] row_TPHA = dt.Select("ywsx='TPHA'", "jzrq desc");
                    if (row_TPHA.Length > 0)
                    {
                        if (row_TPHA[0]["jg"].ToString() == "阳性" || row_TPHA[0]["jg"].ToString() == "+")
                        {
                            bsxwn.mdlxt = "阳性";
                            bsxwn.mdscjg = "阳性";
                            // mdzx is set to 有 on both branches, so it only records that a TPHA
                            // result exists.
                            bsxwn.mdzx = "有";
                        }
                        else
                        {
                            bsxwn.mdlxt = "阴性";
                            bsxwn.mdscjg = "阴性";
                            bsxwn.mdzx = "有";
                        }
                    }
                    //ABO及RH血型
                    DataRow[] row_ABO = dt.Select("ywsx='ABO'", "jzrq desc");
                    if (row_ABO.Length > 0)
                    {
                        // Accepts either the bare letter or the letter followed by 型. Any other
                        // text, such as an empty string, leaves abo unchanged.
                        if (row_ABO[0]["jg"].ToString() == "A" || row_ABO[0]["jg"].ToString() == "A型")
                            bsxwn.abo = "A型";
                        else if (row_ABO[0]["jg"].ToString() == "B" || row_ABO[0]["jg"].ToString() == "B型")
                            bsxwn.abo = "B型";
                        else if (row_ABO[0]["jg"].ToString() == "AB" || row_ABO[0]["jg"].ToString() == "AB型")
                            bsxwn.abo = "AB型";
                        else if (row_ABO[0]["jg"].ToString() == "O" || row_ABO[0]["jg"].ToString() == "O型")
                            bsxwn.abo = "O型";
                    }
                    DataRow[] row_RH = dt.Select("ywsx='RH'", "jzrq desc");
                    if (row_RH.Length > 0)
                    {
                        if (row_RH[0]["jg"].ToString() == "阳性" || row_RH[0]["jg"].ToString() == "+")
                            bsxwn.rh = "阳性";
                        else
                            bsxwn.rh = "阴性";
                    }
                    DataRow[] row_Cr = dt.Select("ywsx='Cr'", "jzrq desc");
                    if (row_Cr.Length > 0)
                    {
                        // The creatinine text is parsed as a decimal into jg; text that does not
                        // parse leaves jg unchanged.
                        if (decimal.TryParse(row_Cr[0]["jg"].ToString(), out decimal cr))
                            bsxwn.jg = cr;
                    }
                    DataRow[] row_LQJSC = dt.Select("ywsx='LQJSC'", "jzrq desc");
                    if (row_LQJSC.Length > 0)
                    {
                        if (row_LQJSC[0]["jg"].ToString() == "阳性" || row_LQJSC[0]["jg"].ToString() == "+")
                        {
                            bsxwn.lqjjc = "阳性";
                        }
                        else
                        {
                            bsxwn.lqjjc = "阴性";
                        }
                    }
                    DataRow[] row_GB = dt.Select("ywsx='ALT'", "jzrq desc");
                    if (row_GB.Length > 0)
                    {
                        // The numeric value goes to gbzam and the raw text to zam_yc. For example,
                        // 52 is above 40, so zam becomes 异常, while 35 leaves zam at its previous
                        // value.
                        if (decimal.TryParse(row_GB[0]["jg"].ToString(), out decimal alt))
                        {
                            bsxwn.gbzam = alt;
                            bsxwn.zam_yc = row_GB[0]["jg"].ToString();
                            if (alt > 40)
                            {
                                bsxwn.zam = "异常";
                            }
                        }
                    }

                    if (ncgScalarobj != null)
                    {
                        // 未见异常 and 正常 both map to 正常, and only the exact text 异常 maps to 异常; any
                        // other text leaves the field unchanged.
                        if (ncgScalarobj.ToString() == "未见异常" || ncgScalarobj.ToString() == "正常")
                        {
                            bsxwn.ncg = "正常";
                        }
                        else if (ncgScalarobj.ToString() == "异常")
                        {
                            bsxwn.ncg = "异常";
                        }
                    }
                    if (xcgScalarobj != null)
                    {
                        if (xcgScalarobj.ToString() == "未见异常" || xcgScalarobj.ToString() == "正常")
                        {
                            bsxwn.xcg = "正常";
                        }
                        else if (xcgScalarobj.ToString() == "异常")
                        {
                            bsxwn.xcg = "异常";
                        }
                    }

                    // The update statement is built from the whole modified object, so fields left
                    // unchanged above are written back with their current values.
                    sqlList.Add(bSjhjyybsxwn.UpdateSql(bsxwn));


                    // The log model is reloaded by sjid before the transaction runs, so the log
                    // entry is built from the stored row rather than from the edited bsxwn.
                    DataModels.ExamRecord logModel = bSjhjyybsxwn.GetModel(bsxwn.yhid, bsxwn.sjid);
                    sqlList.Add(bRzsjhjyybsxwn.WrieteRzSql(logModel, Czy, "edit", "化验数据更新"));
                    // The update and its log entry run together in one transaction per record.
                    JDBGeneral.DbHelper.ExecuteSqlTran(sqlList);

                }
                catch (Exception ex)
                {
                    // Errors from the result mapping and the save are logged per record, so the
                    // calling loop goes on to the next record.
                    BusinessLogic.bRzexcption.WriteExcption("nhyjgLoad[化验数据更新]", ex, Czy);
                }

            }
        }
        #endregion
    }
}
