/*
 * Creates, updates and soft-deletes a premarital basic record, along with a linked woman record
 * (FeeBasicRecord) and partner record (SecondPersonInfo). The constructor resolves the operator
 * and user level, and may rewrite a menu URL based on a per-user setting. In jbzlSaveCallBack,
 * jbzlSave finds or builds the record and fills it from the request through grxxHqbjWriteModel.
 * The two linked records are then derived from it, and insert or update SQL, a log entry and
 * optional photo rows go into one list. That list runs as a single transaction only when
 * jbzlSaveVal returns no errors. JbzlDelete sets zt=1 and writes its log in a background task,
 * while strCode, strMsg and _json collect what JString.CallBackCode returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Web;
using DataModels;
using JGeneral;
using AppInterFace;
using JDBGeneral;
using Newtonsoft.Json;
using BusinessLogic;
using AppPhoto;
using System.Threading.Tasks;

namespace App.MarriageExam
{
    /// <summary>
    ///基本资料 
    /// </summary>
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Set in the constructor, either from the object passed in or loaded from the czyid and
        /// czyksid request values; every later query is scoped by its yhid.
        /// </summary>
        private loginCzy currentOperator;
        private HttpRequest requst;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// JSON placed in the response's data part; only a successful save appends to it, and a
        /// trailing comma is trimmed when the response is built.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        private int _pageCurrent = 1;
        private int _pageSize = 1500;
        private int rowStart = 1;
        private int rowEnd = 20;
        /// <summary>
        /// Default level, replaced in the constructor by the level loaded for the operator's yhid.
        /// </summary>
        private int userLevel = 4;

        public PremaritalBasicHandler(HttpRequest request, object _Czy)
        {
            requst = request;
            // Starts at 400, so any path that never reaches a success branch reports failure with
            // whatever message was set.
            strCode = StatusCode._400;
            strMsg = string.Empty;

            if (_Czy != null)
            {
                // An as-cast: if the object is not a loginCzy, currentOperator becomes null rather
                // than an exception being thrown here.
                currentOperator = _Czy as loginCzy;
            }
            else
            {
                currentOperator = bLoginCzy.LoadCzy(requst["czyid"], requst["czyksid"]);
            }
            userLevel = bDmxtglyhxlh.LoadYhlx(currentOperator.yhid);

            // Reads the operator's local setting keyed "202003" for this user and unit; a null or
            // empty value leaves the menu untouched.
            var val = bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202003");
            if (!string.IsNullOrEmpty(val))
            {
                // Exact, case-sensitive comparison: any value other than "True", such as "true",
                // takes the else branch.
                if (val == "True")
                {
                    // Points menu entry 2020101 of module 202 at the zkb page, but only for this
                    // user's active (zt=0) menu rows; the else branch points the same entry at the
                    // plain page.
                    DbHelper.ExecuteSql("update " + DbHelper._DM + ".dbo.dm_xtgl_cd set url='hjyy/sj_hjyy_jbzl_zkb/sj_hjyy_jbzl_zkb' where zt=0 and mkid='202' and cdid='2020101' and yhid='" + SqlText(currentOperator.yhid) + "'  ");
                }
                else
                {
                    DbHelper.ExecuteSql("update " + DbHelper._DM + ".dbo.dm_xtgl_cd set url='hjyy/sj_hjyy_jbzl/sj_hjyy_jbzl' where zt=0 and mkid='202' and cdid='2020101' and yhid='" + SqlText(currentOperator.yhid) + "'  ");

                }
            }
        }
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, for example
            // O'Neil becomes O''Neil; null stays null, which string concatenation then turns into
            // empty text.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 基本资料保存
        /// </summary>
        /// <returns></returns>
        public PremaritalBasicRecord jbzlSave()
        {
            // All three lookups match active rows by ID number: the basic record and woman record
            // by sfz_hm, the partner record by n_sfz_hm.
            PremaritalBasicRecord model = this.grxxExsitGrid(requst["sfz_hm"]);//是否已经存在
            FeeBasicRecord fybjModel = this.grxxFybjExsitGrid(requst["sfz_hm"]);
            SecondPersonInfo arfybjModel = this.grxxarFybjExsitGrid(requst["n_sfz_hm"]);
            // A new record gets a fresh daid, and reuses the grid of an existing woman record when
            // there is one, so both rows refer to the same person; n_grid follows the same rule
            // with the partner record.
            if (model == null)
            {
                model = new PremaritalBasicRecord();
                model.yhid = currentOperator.yhid;
                model.zt = 0;
                model.dwid = currentOperator.dwid;
                model.daid = JImportData.GetTableid(currentOperator.dwid);

                if (fybjModel == null)
                {
                    model.grid = JImportData.GetTableid(currentOperator.dwid);
                }
                else
                {
                    model.grid = fybjModel.grid;
                }

                if (arfybjModel == null)
                {
                    model.n_grid = JImportData.GetTableid(currentOperator.dwid);
                }
                else
                {
                    model.n_grid = arfybjModel.grid;
                }


            }

            // Runs for both new and existing records, so request values overwrite stored values on
            // an existing record.
            this.grxxHqbjWriteModel(model, fybjModel);
            return model;
        }
        /// <summary>
        /// 基本资料保存 回调
        /// </summary>
        /// <returns></returns>
        public string jbzlSaveCallBack()
        {
            try
            {

                // Add mode unless a non-empty daid is posted, in which case the call is an edit.
                bool intype = true;
                string _daid = requst["daid"];

                //添加图片基本接口

                AppPhoto.sj_photo_img Photo = new AppPhoto.sj_photo_img(requst, currentOperator);
                DataModels.sj_photo_img _sjphoto_imgV = new DataModels.sj_photo_img();
                DataModels.sj_photo_img _sjphoto_imgN = new DataModels.sj_photo_img();

                if (!string.IsNullOrEmpty(_daid))
                {
                    intype = false;
                }

                ArrayList save_list = new ArrayList();
                // Turns the add/edit flag into the operation name passed to the permission check.
                string czfs = JString.boolToCzfs(intype);

                // The check reports its result through the ref strCode and strMsg; if it fails,
                // nothing is queued or saved, and the response carries those values.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", czfs, ref strCode, ref strMsg))
                {

                    PremaritalBasicRecord model_new = new PremaritalBasicRecord();

                    PremaritalBasicRecord _SjHjyyJbzl = new PremaritalBasicRecord();
                    FeeBasicRecord grxxModel = new FeeBasicRecord();
                    SecondPersonInfo grxxarModel = new SecondPersonInfo();
                    // Looked up before the save so the add branch can tell whether the linked
                    // woman and partner rows already exist.
                    FeeBasicRecord fybjModel = this.grxxFybjExsitGrid(requst["sfz_hm"]);

                    //根据保存方式赋值正确id号
                    model_new = jbzlSave();

                    // A second lookup by ID number; in add mode its grid and n_grid replace
                    // whatever jbzlSave assigned.
                    PremaritalBasicRecord model = this.grxxExsitGrid(requst["sfz_hm"]);
                    // Both linked records are new objects filled entirely from model_new, so an
                    // update writes every copied column from the basic record's values.
                    grxxModel = grxxFybjWriteModel(grxxModel, model_new);
                    grxxarModel = grxxarWriteModel(grxxarModel, model_new);
                    if (!intype)
                    {
                        // In edit mode, model_new.daid is the daid of the record jbzlSave found by
                        // ID number, or a freshly generated one if none was found; the stored row
                        // loaded here feeds the ownership checks in jbzlSaveVal.
                        _SjHjyyJbzl = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, model_new.daid);
                    }

                    if (intype)
                    {
                        model_new.cjczyid = currentOperator.ryid;
                        model_new.cjczyxm = currentOperator.xm;
                        model_new.cjrq = DateTime.Now;

                        // When an active record already exists for the same ID number, the new row
                        // shares its person ids but receives its own daid, so it is stored as a
                        // separate record.
                        if (model != null)
                        {
                            model_new.grid = model.grid;
                            model_new.n_grid = model.n_grid;
                            model_new.daid = JImportData.GetTableid(currentOperator.dwid);
                        }
                        // The linked woman and partner rows are inserted only when no active woman
                        // row exists; otherwise they are left as they are on add.
                        if (fybjModel == null)
                        {
                            save_list.Add(BusinessLogic.bSjfybjgrxx.AddSql(grxxModel));//产妇信息表
                            save_list.Add(BusinessLogic.bSjfybjgrxxar.AddSql(grxxarModel));//产夫信息
                        }

                        save_list.Add(BusinessLogic.bSjhjyyjbzl.AddSql(model_new));//基本资料
                        // The log SQL goes into the same list, so it commits or fails together
                        // with the data.
                        save_list.Add(BusinessLogic.bRzsjhjyyjbzl.WrieteRzSql(model_new, currentOperator, "add", "个人基本资料保存"));
                    }
                    else
                    {
                        // Edit mode updates the woman, partner and basic rows and queues an edit
                        // log entry.
                        save_list.Add(BusinessLogic.bSjfybjgrxx.UpdateSql(grxxModel));
                        save_list.Add(BusinessLogic.bSjfybjgrxxar.UpdateSql(grxxarModel));//产夫信息
                        save_list.Add(BusinessLogic.bSjhjyyjbzl.UpdateSql(model_new));
                        save_list.Add(BusinessLogic.bRzsjhjyyjbzl.WrieteRzSql(model_new, currentOperator, "edit", "个人基本资料修改"));
                    }

                    // A missing vimg and an empty vimg both skip the photo; photoWriteModel
                    // reports through isadd whether the row must be inserted or updated, and the
                    // woman's photo is keyed by table sj_fybj_grxx and grid.
                    if (requst["vimg"] != null)
                    {
                        bool isadd = false;
                        if (!string.IsNullOrEmpty(requst["vimg"]))
                        {
                            _sjphoto_imgV = Photo.photoWriteModel("sj_fybj_grxx", model_new.grid, "", requst["vimg"], out isadd);
                            if (isadd)
                            {
                                save_list.Add(BusinessLogic.bSjphotoimg.AddSql(_sjphoto_imgV));
                            }
                            else
                            {
                                save_list.Add(BusinessLogic.bSjphotoimg.UpdateSql(_sjphoto_imgV));
                            }
                        }
                    }

                    // The partner's photo follows the same rule, keyed by table sj_fybj_grxx_ar
                    // and n_grid.
                    if (requst["nimg"] != null)
                    {
                        bool isaddN = false;
                        if (!string.IsNullOrEmpty(requst["nimg"]))
                        {
                            _sjphoto_imgN = Photo.photoWriteModel("sj_fybj_grxx_ar", model_new.n_grid, "", requst["nimg"], out isaddN);
                            if (isaddN)
                            {
                                save_list.Add(BusinessLogic.bSjphotoimg.AddSql(_sjphoto_imgN));
                            }
                            else
                            {
                                save_list.Add(BusinessLogic.bSjphotoimg.UpdateSql(_sjphoto_imgN));
                            }
                        }
                    }

                    // Validation runs after the SQL list has been built; any message discards the
                    // list and leaves strCode at its previous value.
                    strMsg = this.jbzlSaveVal(intype, model_new, _SjHjyyJbzl);
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // Every queued statement runs in one transaction, so a failure in any of
                        // them throws into the catch below.
                        DbHelper.ExecuteSqlTran(save_list);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        _json.Append(JsonHelper.SerializeObject(model_new));
                    }

                }
            }
            catch (Exception err)
            {
                // The exception message becomes strMsg, while strCode keeps its last value.
                strMsg = JString.ReplaceAll(err.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 基本资料检验
        /// </summary> 
        private string jbzlSaveVal(bool isAdd, PremaritalBasicRecord model, PremaritalBasicRecord old)
        {
            // Error messages are appended with no separator, so several failures come back as one
            // concatenated string.
            StringBuilder sbError = new StringBuilder();
            if (string.IsNullOrEmpty(model.xm))
            {
                sbError.Append("姓名不能为空!");
            }
            // An unset date equals the shared null-date sentinel, which is how "empty" is detected
            // for DateTime fields.
            if (model.csrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                sbError.Append("出生日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.lxdh))
            {
                sbError.Append("联系电话不能为空!");
            }

            if (string.IsNullOrEmpty(model.hkdz_dqid))
            {
                sbError.Append("户口地址不能为空!");
            }
            if (string.IsNullOrEmpty(model.xzdz_dqid))
            {
                sbError.Append("现住地址不能为空!");
            }
            if (string.IsNullOrEmpty(model.qsqk))
            {
                sbError.Append("同意书签署不能为空!");
            }
            if (string.IsNullOrEmpty(model.ldrkqk))
            {
                sbError.Append("流动人口情况不能为空!");
            }

            if (string.IsNullOrEmpty(model.fwjg))
            {
                sbError.Append("服务机构不能为空!");
            }
            if (string.IsNullOrEmpty(model.fwys))
            {
                sbError.Append("服务医生不能为空!");
            }
            if (model.fwrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                sbError.Append("服务日期不能为空!");
            }
            if (model.txrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                sbError.Append("填写日期不能为空!");
            }
            if (string.IsNullOrEmpty(model.txys))
            {
                sbError.Append("填写医生不能为空!");
            }

            // Passes only when now is strictly later than the date, so a date equal to or after
            // the current moment is rejected.
            if (!(DateTime.Compare(DateTime.Now, model.csrq) > 0))
            {
                sbError.Append("出生日期不能大于当前日期!");
            }
            if (!(DateTime.Compare(DateTime.Now, model.fwrq) > 0))
            {
                sbError.Append("服务日期不能大于当前日期!");
            }
            if (!(DateTime.Compare(DateTime.Now, model.txrq) > 0))
            {
                sbError.Append("填写日期不能大于当前日期!");
            }

            // Duplicate checks run only on add and only when no other error exists. The first
            // check matches the same name, ID number and service day, comparing only the
            // yyyy-mm-dd part through convert style 120.
            if (isAdd && string.IsNullOrEmpty(sbError.ToString()))
            {
                //身份证号只有一份基本资料
                List<PremaritalBasicRecord> listModel = bSjhjyyjbzl.GetModelFilter(currentOperator.yhid, " and xm='" + SqlText(model.xm) + "' and sfz_hm='" + SqlText(model.sfz_hm) + " '  and  convert(varchar(10),fwrq,120)=convert(varchar(10),'" + model.fwrq.ToString() + "',120)");
                if (listModel.Count > 0)
                {
                    sbError.Append(model.xm + "当日已有档案存在!");
                }
                // The query runs even when lxkkh is empty, but an error is added only when a
                // non-empty card number matches an existing row.
                List<PremaritalBasicRecord> listModelxid = bSjhjyyjbzl.GetModelFilter(currentOperator.yhid, "and  lxkkh='" + SqlText(model.lxkkh) + "' ");
                if (!string.IsNullOrEmpty(model.lxkkh) && listModelxid.Count > 0)
                {
                    sbError.Append("已有相同卡号存在!");
                }
            }
            // An edit needs the stored row to exist, to belong to the operator's unit or a unit
            // under it as checkGxdw decides, and to have fwysid equal to the operator's ryid; only
            // the first failing check is reported.
            if (!isAdd)
            {
                if (old == null)
                {
                    sbError.Append("没有找到对应的基本资料");
                }
                else if (!bLoginCzy.checkGxdw(currentOperator, old.dwid))
                {
                    sbError.Append("非本单位(辖区单位)数据不能修改");
                }
                else if (old.fwysid != currentOperator.ryid)
                {
                    sbError.Append("非当前操作员录入数据不能修改");
                }
            }
            return sbError.ToString();
        }

        /// <summary>
        /// 婚前保健资料赋值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="_fybjGrxx"></param>
        public void grxxHqbjWriteModel(PremaritalBasicRecord model, FeeBasicRecord _fybjGrxx)
        {
            // A yhid in the request keeps the model's current value; only when yhid is absent does
            // the operator's yhid get set.
            model.yhid = requst["yhid"] == null ? currentOperator.yhid : model.yhid;
            // Every field follows the same rule: null means the key was not posted and the old
            // value stays, while a posted value, even an empty one, overwrites it.
            model.xm = requst["xm"] == null ? model.xm : Convert.ToString(requst["xm"]);
            // Always stored as 女, whatever the request says.
            model.xb = "女";//基本信息修改为  女性在先
            model.sfz_lx = requst["sfz_lx"] == null ? model.sfz_lx : Convert.ToString(requst["sfz_lx"]);
            model.sfz_hm = requst["sfz_hm"] == null ? model.sfz_hm : Convert.ToString(requst["sfz_hm"]);
            // Posted dates go through JString.GMTToLocal before being stored.
            model.csrq = requst["csrq"] == null ? model.csrq : JString.GMTToLocal(requst["csrq"]);
            model.nl = requst["nl"] == null ? model.nl : Convert.ToString(requst["nl"]);
            model.lxdh = requst["lxdh"] == null ? model.lxdh : Convert.ToString(requst["lxdh"]);
            model.gj = requst["gj"] == null ? model.gj : Convert.ToString(requst["gj"]);
            model.mz = requst["mz"] == null ? model.mz : Convert.ToString(requst["mz"]);
            model.hkxz = requst["hkxz"] == null ? model.hkxz : Convert.ToString(requst["hkxz"]);
            model.xygx = requst["xygx"] == null ? model.xygx : Convert.ToString(requst["xygx"]);
            model.whcd = requst["whcd"] == null ? model.whcd : Convert.ToString(requst["whcd"]);
            model.zy = requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
            //户口地址赋值
            string arrDqHk = requst["hkdz_arrdqid"] == null ? model.hkdz_arrdqid : Convert.ToString(requst["hkdz_arrdqid"]);
            // GetDqid derives a region id from the posted arrdqid path, and GetModel loads that
            // region; if the region is not found, the three address fields keep their previous
            // values.
            string dqidHk = bDmxtglxzdq.GetDqid(arrDqHk);
            AdminDistrict xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                model.hkdz_arrdqid = xzModel.arrdqid;
                model.hkdz_dqid = xzModel.dqid;
                model.hkdz_dqfhmc = xzModel.dqfhmc;
            }
            // The free-text detail line is set independently of whether the region lookup
            // succeeded.
            model.hkdz_mx = requst["hkdz_mx"] == null ? model.hkdz_mx : Convert.ToString(requst["hkdz_mx"]);
            //现住地址赋值
            string arrDqXz = requst["xzdz_arrdqid"] == null ? model.xzdz_arrdqid : Convert.ToString(requst["xzdz_arrdqid"]);
            // dqidHk is reused here for the current address lookup.
            dqidHk = bDmxtglxzdq.GetDqid(arrDqXz);
            xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                model.xzdz_arrdqid = xzModel.arrdqid;
                model.xzdz_dqid = xzModel.dqid;
                model.xzdz_dqfhmc = xzModel.dqfhmc;
            }
            model.xzdz_mx = requst["xzdz_mx"] == null ? model.xzdz_mx : Convert.ToString(requst["xzdz_mx"]);

            //配偶
            model.n_xm = requst["n_xm"] == null ? model.n_xm : Convert.ToString(requst["n_xm"]);
            model.n_sfz_lx = requst["n_sfz_lx"] == null ? model.n_sfz_lx : Convert.ToString(requst["n_sfz_lx"]);
            model.n_sfz_hm = requst["n_sfz_hm"] == null ? model.n_sfz_hm : Convert.ToString(requst["n_sfz_hm"]);
            model.n_csrq = requst["n_csrq"] == null ? model.n_csrq : JString.GMTToLocal(requst["n_csrq"]);
            model.n_nl = requst["n_nl"] == null ? model.n_nl : Convert.ToString(requst["n_nl"]);
            // When n_lxdh is not posted, the partner's phone falls back to the woman's lxdh rather
            // than to its own old value.
            model.n_lxdh = requst["n_lxdh"] == null ? model.lxdh : Convert.ToString(requst["n_lxdh"]);
            model.n_gj = requst["n_gj"] == null ? model.n_gj : Convert.ToString(requst["n_gj"]);
            model.n_mz = requst["n_mz"] == null ? model.n_mz : Convert.ToString(requst["n_mz"]);
            // Likewise, a missing n_hkxz takes the woman's hkxz.
            model.n_hkxz = requst["n_hkxz"] == null ? model.hkxz : Convert.ToString(requst["n_hkxz"]);
            model.n_xygx = requst["n_xygx"] == null ? model.n_xygx : Convert.ToString(requst["n_xygx"]);
            model.n_whcd = requst["n_whcd"] == null ? model.n_whcd : Convert.ToString(requst["n_whcd"]);
            model.n_zy = requst["n_zy"] == null ? model.n_zy : Convert.ToString(requst["n_zy"]);
            //户口地址赋值
            string n_arrDqHk = requst["n_hkdz_arrdqid"] == null ? model.n_hkdz_arrdqid : Convert.ToString(requst["n_hkdz_arrdqid"]);
            string n_dqidHk = bDmxtglxzdq.GetDqid(n_arrDqHk);
            AdminDistrict n_xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, n_dqidHk);
            if (n_xzModel != null)
            {
                model.n_hkdz_arrdqid = n_xzModel.arrdqid;
                model.n_hkdz_dqid = n_xzModel.dqid;
                model.n_hkdz_dqfhmc = n_xzModel.dqfhmc;
            }
            model.n_hkdz_mx = requst["n_hkdz_mx"] == null ? model.n_hkdz_mx : Convert.ToString(requst["n_hkdz_mx"]);
            //现住地址赋值
            string n_arrDqXz = requst["n_xzdz_arrdqid"] == null ? model.n_xzdz_arrdqid : Convert.ToString(requst["n_xzdz_arrdqid"]);
            string n_dqidXz = bDmxtglxzdq.GetDqid(n_arrDqXz);
            AdminDistrict n_xxModel = bDmxtglxzdq.GetModel(currentOperator.yhid, n_dqidXz);
            if (n_xxModel != null)
            {
                model.n_xzdz_arrdqid = n_xxModel.arrdqid;
                model.n_xzdz_dqid = n_xxModel.dqid;
                model.n_xzdz_dqfhmc = n_xxModel.dqfhmc;
            }
            model.n_xzdz_mx = requst["n_xzdz_mx"] == null ? model.n_xzdz_mx : Convert.ToString(requst["n_xzdz_mx"]);
            // Archive numbers are generated only for records without one, as a yyMMdd prefix
            // followed by a five-digit counter; the woman gets dabh and the partner gets dabh+1.
            if (string.IsNullOrEmpty(model.dabh))
            {
                string dabh = DateTime.Now.ToString("yyMMdd") + "00001";
                // Only the dabh column is searched, so n_dabh values never count as the maximum; a
                // result that converts to 0 falls to the else branch and starts the day at
                // prefix+00001.
                object obj = DbHelper.GetSingle("select max(CAST(dabh as bigint)) as num from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where dabh like '" + DateTime.Now.ToString("yyMMdd") + "%'");
                if (Convert.ToInt64(obj) > 0)
                {
                    long dabh_int = Convert.ToInt64(obj);
                    // The +2 skips the partner number paired with the current maximum. For
                    // example, a maximum of prefix00001 (with partner prefix00002) gives dabh
                    // prefix00003 and n_dabh prefix00004.
                    dabh_int = dabh_int + 2;
                    dabh = dabh_int.ToString();
                    model.dabh = dabh;
                    model.n_dabh = (dabh_int + 1).ToString();
                }
                else
                {
                    model.dabh = dabh;
                    model.n_dabh = (Convert.ToInt64(dabh) + 1).ToString();
                }
            }
            else
            {
                // An existing archive number can be replaced by posted dabh or n_dabh values.
                model.dabh = requst["dabh"] == null ? model.dabh : requst["dabh"];
                model.n_dabh = requst["n_dabh"] == null ? model.n_dabh : requst["n_dabh"];
            }
            // Fills a missing partner number as dabh+1; Convert.ToInt64 throws on a non-numeric
            // dabh, and that exception is caught by jbzlSaveCallBack.
            if (string.IsNullOrEmpty(model.n_dabh))
            {
                if (!string.IsNullOrEmpty(model.dabh))
                {
                    model.n_dabh = (Convert.ToInt64(model.dabh) + 1).ToString();
                }
            }

            model.lxkkh = requst["lxkkh"] == null ? model.lxkkh : Convert.ToString(requst["lxkkh"]);
            model.jhsj = requst["jhsj"] == null ? model.jhsj : JString.GMTToLocal(requst["jhsj"]);
            model.qsqk = requst["qsqk"] == null ? model.qsqk : Convert.ToString(requst["qsqk"]);
            model.ldrkqk = requst["ldrkqk"] == null ? model.ldrkqk : Convert.ToString(requst["ldrkqk"]);
            //服务机构赋值
            model.fwjg = requst["fwjg"] == null ? model.fwjg : Convert.ToString(requst["fwjg"]);
            // The unit name is looked up from the unit code; with no unit code, both the code and
            // the name default to the operator's unit.
            model.fwjgmc = string.IsNullOrEmpty(model.fwjg) ? model.fwjgmc : bDmxtgldwdm.GetModel(currentOperator.yhid, model.fwjg).mc;
            if (string.IsNullOrEmpty(model.fwjg))
            {
                model.fwjg = currentOperator.dwid;
                model.fwjgmc = currentOperator.dwmc;
            }
            else
            {
                //根据名称获取对应县级信息
                OrganizationCode fwjgDm = new OrganizationCode();
                AdminDistrict fwjgXz = new AdminDistrict();
                // The unit and then its region provide the province, city, county and township
                // names; if either lookup returns null, those fields keep their previous values.
                fwjgDm = bDmxtgldwdm.GetModel(currentOperator.yhid, model.fwjg);
                if (fwjgDm != null)
                {
                    fwjgXz = bDmxtglxzdq.GetModel(currentOperator.yhid, fwjgDm.dqid);
                    if (fwjgXz != null)
                    {
                        model.fwjg_sheng_dqmc = fwjgXz.sheng;
                        model.fwjg_shi_dqmc = fwjgXz.shi;
                        model.fwjg_xian_dqmc = fwjgXz.xian;
                        model.fwjg_xian_dwmc = fwjgDm.mc;
                        model.fwjg_xian_dwid = fwjgDm.dwid;
                        model.fwjg_xian_dqid = fwjgXz.dqid;
                        model.fwjg_xiang_dqmc = fwjgXz.xiang;
                    }
                }

            }

            //服务医生赋值
            if (requst["fwysid"] != null)
            {
                // The doctor's name is looked up from the posted id unless the id is empty; with
                // no fwysid posted, the operator becomes the doctor. fwysid matters later, because
                // edit and delete compare it to the operator's ryid.
                model.fwysid = requst["fwysid"];
                model.fwys = string.IsNullOrEmpty(requst["fwysid"]) ? model.fwys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["fwysid"]).xm;
            }
            else
            {
                model.fwysid = currentOperator.ryid;
                model.fwys = currentOperator.xm;
            }
            model.fwrq = requst["fwrq"] == null ? model.fwrq : JString.GMTToLocal(requst["fwrq"]);
            model.txys = requst["txys"] == null ? model.txys : Convert.ToString(requst["txys"]);
            model.txrq = requst["txrq"] == null ? model.txrq : JString.GMTToLocal(requst["txrq"]);
            // Convert.ToByte throws on text outside 0 to 255, and that exception is caught by
            // jbzlSaveCallBack.
            model.zt = requst["zt"] == null ? model.zt : Convert.ToByte(requst["zt"]);
            model.dwid = requst["dwid"] == null ? model.dwid : Convert.ToString(requst["dwid"]);//治疗单位或医院单位


            if (requst["vsf"] != null)
            {
                // Only the exact text 是 sets true; any other posted value sets false, and an
                // absent key keeps the old value.
                model.vsf = requst["vsf"] == "是" ? true : false;
            }
            if (requst["nsf"] != null)
            {
                model.nsf = requst["nsf"] == "是" ? true : false;
            }
            // Stamped on every fill, whether the record is new or existing.
            model.last_modified = DateTime.Now;
        }
        /// <summary>
        /// 判断基本资料是否已存在
        /// </summary>
        /// <param name="sfz_hm"></param>
        /// <returns></returns>
        public PremaritalBasicRecord grxxExsitGrid(string sfz_hm)
        {
            //判断是否已经上报.如果已存在自动提示
            PremaritalBasicRecord model = null;
            // Returns the first active match, or null when there is none; if several rows match,
            // which one comes first depends on the order GetModelFilter returns.
            List<PremaritalBasicRecord> listModel = bSjhjyyjbzl.GetModelFilter(currentOperator.yhid, " and zt=0 and sfz_hm='" + SqlText(sfz_hm) + "'");
            if (listModel.Count > 0)
            {
                model = listModel[0];
            }
            return model;
        }
        /// <summary>
        /// 孕妇信息是否存在
        /// </summary>
        /// <param name="sfz_hm"></param>
        /// <returns></returns>
        public FeeBasicRecord grxxFybjExsitGrid(string sfz_hm)
        {
            //判断是否已经上报.如果已存在自动提示
            FeeBasicRecord model = null;
            // Same lookup pattern, run against the woman table.
            List<FeeBasicRecord> listModel = bSjfybjgrxx.GetModelFilter(currentOperator.yhid, " and zt=0 and sfz_hm='" + SqlText(sfz_hm) + "'");
            if (listModel.Count > 0)
            {
                model = listModel[0];
            }
            return model;
        }
        /// <summary>
        ///  //配偶信息是否存在
        /// </summary>
        /// <param name="n_sfz_hm"></param>
        /// <returns></returns>
        public SecondPersonInfo grxxarFybjExsitGrid(string n_sfz_hm)
        {

            //判断是否已经上报.如果已存在自动提示
            SecondPersonInfo model = null;
            // Same lookup pattern, run against the partner table, using the partner's ID number.
            List<SecondPersonInfo> listModel = bSjfybjgrxxar.GetModelFilter(currentOperator.yhid, " and zt=0 and sfz_hm='" + SqlText(n_sfz_hm) + "'");
            if (listModel.Count > 0)
            {
                model = listModel[0];
            }
            return model;
        }

        /// <summary>
        /// 孕妇信息赋值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="model1"></param>
        /// <returns></returns>
        public FeeBasicRecord grxxFybjWriteModel(FeeBasicRecord model, PremaritalBasicRecord model1)
        {
            // Every field is copied from the basic record; an empty ID type defaults to 居民身份证.
            model.yhid = currentOperator.yhid;
            model.grid = model1.grid;
            model.xm = model1.xm;
            model.xb = "女";
            model.sfz_lx = model1.sfz_lx;
            model.sfz_hm = model1.sfz_hm;
            if (string.IsNullOrEmpty(model.sfz_lx))
            {
                model.sfz_lx = "居民身份证";
            }
            model.csrq = model1.csrq;
            // With no birth date set, the date is read from ID-number characters 6 to 13; for
            // example, digits 19900115 in that position give 1990-01-15. A number that is too
            // short or a date that is invalid is swallowed, and the sentinel date is kept.
            if (model.csrq == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                if (!string.IsNullOrEmpty(model1.sfz_hm))
                {
                    try
                    {
                        string year = model1.sfz_hm.Substring(6, 4);
                        string month = model1.sfz_hm.Substring(10, 2);
                        string day = model1.sfz_hm.Substring(12, 2);
                        model.csrq = Convert.ToDateTime(year + "-" + month + "-" + day);
                    }
                    catch (Exception)
                    {

                    }
                }

            }
            model.mz = model1.mz;
            model.whcd = model1.whcd;
            model.gj = model1.gj;
            //户口地址
            string arrDqHk = requst["hkdz_dqid"] == null ? model1.hkdz_dqid : Convert.ToString(requst["hkdz_dqid"]);
            string dqidHk = bDmxtglxzdq.GetDqid(arrDqHk);
            AdminDistrict xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                model.hkdz_arrdqid = xzModel.arrdqid;
                model.hkdz_dqid = xzModel.dqid;
                model.hkdz_dqfhmc = xzModel.dqfhmc;
            }
            model.hkdz_mx = requst["hkdz_mx"] == null ? model1.hkdz_mx : Convert.ToString(requst["hkdz_mx"]);
            //现住地址赋值
            string arrDqXz = requst["xzdz_dqid"] == null ? model1.xzdz_dqid : Convert.ToString(requst["xzdz_dqid"]);
            dqidHk = bDmxtglxzdq.GetDqid(arrDqXz);
            xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                // The current address goes into the jtzz fields of the woman record.
                model.jtzz_arrdqid = xzModel.arrdqid;
                model.jtzz_dqid = xzModel.dqid;
                model.jtzz_dqfhmc = xzModel.dqfhmc;
            }
            model.jtzz_mx = requst["xzdz_mx"] == null ? model1.xzdz_mx : Convert.ToString(requst["xzdz_mx"]);

            model.zt = 0;
            model.bz = "婚前保健基本资料建档";
            model.last_modified = DateTime.Now;
            return model;
        }
        public SecondPersonInfo grxxarWriteModel(SecondPersonInfo model, PremaritalBasicRecord model1)
        {
            //配偶
            model.yhid = currentOperator.yhid;
            // The partner row links to the woman through fn_grid, with relation 夫妻; its own id is
            // n_grid, and its sex is always 男.
            model.fn_grid = model1.grid;
            model.fn_gx = "夫妻";
            model.grid = model1.n_grid;
            model.xm = model1.n_xm;
            model.xb = "男";
            model.sfz_lx = model1.n_sfz_lx;
            model.sfz_hm = model1.n_sfz_hm;
            model.csrq = model1.n_csrq;
            model.mz = model1.n_mz;
            model.whcd = model1.n_whcd;
            model.gj = model1.n_gj;
            //户口地址
            string arrDqHk = model1.n_hkdz_dqid;
            // The partner's addresses come only from the basic record, never directly from the
            // request.
            string dqidHk = bDmxtglxzdq.GetDqid(arrDqHk);
            AdminDistrict xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                model.hkdz_arrdqid = xzModel.arrdqid;
                model.hkdz_dqid = xzModel.dqid;
                model.hkdz_dqfhmc = xzModel.dqfhmc;
            }
            model.hkdz_mx = model1.n_hkdz_mx;
            //现住地址赋值
            string arrDqXz = model1.n_xzdz_dqid;
            dqidHk = bDmxtglxzdq.GetDqid(arrDqXz);
            xzModel = bDmxtglxzdq.GetModel(currentOperator.yhid, dqidHk);
            if (xzModel != null)
            {
                model.jtzz_arrdqid = xzModel.arrdqid;
                model.jtzz_dqid = xzModel.dqid;
                model.jtzz_dqfhmc = xzModel.dqfhmc;
            }
            model.jtzz_mx = model1.n_xzdz_mx;

            model.bz = "婚前保健基本资料建档";
            model.zt = 0;
            // The partner row takes the basic record's dwid.
            model.dwid = model1.dwid;
            model.last_modified = DateTime.Now;

            return model;
        }

        /// <summary>
        /// 基本级删除
        /// </summary>
        /// <returns></returns>
        public string JbzlDelete()
        {
            // Data changes and log entries are kept in separate lists because they run separately.
            ArrayList save_list = new ArrayList();
            ArrayList ListRz = new ArrayList();

            // The record is found by the posted daid, scoped to the operator's yhid.
            PremaritalBasicRecord model = BusinessLogic.bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
            if (model != null)
            {
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "delete", ref strCode, ref strMsg))
                {
                    // Delete requires an exact unit match, which is stricter than the jurisdiction
                    // check used on edit, and also that the operator is the service doctor.
                    if (model.dwid != currentOperator.dwid)
                    {
                        strMsg = "非本单位数据不能删除";
                    }
                    else if (model.fwysid != currentOperator.ryid)
                    {
                        strMsg = "非当前操作员录入数据不能删除";
                    }
                    else
                    {
                        // The log SQL is built while zt still holds its old value.
                        ListRz.Add(bRzsjhjyyjbzl.WrieteRzSql(model, currentOperator, "delete ", "婚检孕优基本资料删除"));
                        // A soft delete: the row stays in the table with zt=1, so the zt=0 lookups
                        // no longer find it.
                        model.zt = 1;
                        model.last_modified = DateTime.Now;
                        save_list.Add(BusinessLogic.bSjhjyyjbzl.UpdateSql(model));
                    }
                    // The update runs only if no message has been set by the permission check or
                    // the ownership checks.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        DbHelper.ExecuteSqlTran(save_list);
                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
                        // The log entries run on a background task after the commit; a failure is
                        // written to the exception log and does not change the response.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                if (ListRz.Count > 0)
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                            }
                            catch (Exception ee)
                            {
                                bRzexcption.WriteExcption("HjyyJbzlDelete", ee, currentOperator);
                            }
                        });
                        task.Start();
                    }
                }
            }
            else
            {
                strMsg = "没有找到对应的基本资料";
            }
            // Delete never adds anything to _json, so the data part of the response is empty.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


    }
}
