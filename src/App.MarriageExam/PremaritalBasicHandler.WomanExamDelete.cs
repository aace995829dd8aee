/*
 * Handles a delete request for one stored female exam record, either by marking the whole record
 * deleted or by blanking the fields of one exam module inside it. The record is loaded by the
 * request's sjid for the current user, then the operator's delete permission on sj_hjyy_bsxwv is
 * checked. The record's jclx picks the "婚检" or "孕优" branch, and the request's lx and mklx pick
 * whole-record or per-module handling. Every successful path saves the changed model in one batch,
 * sets a 200 status, then writes the prepared audit SQL on a background task. Rejections show up
 * only through strCode and strMsg, which feed the JSON reply built at the end.
 */
using AppInterFace;
using DataModels;
using BusinessLogic;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Web;
using System.Web.Services;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Returns the callback string built from the shared strCode, strMsg and _json members.
        /// Nothing is returned early: every rejection or unmatched branch falls through to the same
        /// final return. A caller tells success from refusal only by the code and message. If a
        /// record is missing, a jclx is unknown or a module key is unknown, the reply carries
        /// whatever strCode and strMsg held before, because none of those paths assign them.
        /// </summary>
        public string bsxwvDelete()
        {
            // Holds the data-changing SQL. It gets exactly one UpdateSql entry on any success path
            // and is run synchronously before the reply is built.
            ArrayList alSql = new ArrayList();
            ArrayList ListRz = new ArrayList();//先记录一组日志，防止数据执行操作前先执行记录，造成数据和日志不匹配
            // Only the exact, case-sensitive value "all" selects whole-record deletion. Any other
            // value, including null or an empty lx, goes to the per-module switch on mklx.
            string strDeleteType = requst["lx"];
            // Lookup is scoped by both the current operator's yhid and the requested sjid. A
            // record that exists but does not match that pair comes back the same as a missing
            // one, and the method skips straight to the return.
            DataModels.FemaleHistoryRecord sj_Hjyy_Bsxwv = BusinessLogic.bSjhjyybsxwv.GetModel(currentOperator.yhid, this.requst["sjid"]);
            // A null model skips permission, branch and module checks alike. The reply then
            // carries whatever status strCode and strMsg already held.
            if (sj_Hjyy_Bsxwv != null)
            {

                // strCode and strMsg are passed by ref, so a refusal here leaves the permission
                // routine's own code and message in the reply. Every ownership check below tests
                // string.IsNullOrEmpty(strMsg) to decide whether to proceed. Any message already
                // in strMsg at this point would therefore also block the update.
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_bsxwv", "delete", ref strCode, ref strMsg)) //查看操作权限
                {
                    // mklx is read only here and used only by the two switch statements. In the
                    // "all" path it is ignored.
                    string strType = this.requst["mklx"];//前端传入类型
                    #region 孕检数据
                    // jclx is compared as an exact string to "婚检" and then to "孕优". A record with
                    // any other jclx passes the permission check but nothing is changed and no
                    // status is set.
                    if (sj_Hjyy_Bsxwv.jclx == "婚检")//婚检数据
                    {
                        // The whole-record path only compares units; unlike the module cases, it
                        // does not compare any recorder id with the operator's ryid.
                        if (strDeleteType == "all")//判断界面上是否点击的整体删除按钮，如果是执行全部删除，如果不是直接执行每个模块的删除操作
                        {

                            // dwid equality is an ordinal string comparison. Two null dwids
                            // compare equal here, so a null unit on both sides passes this check.
                            if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                            {
                                strMsg = "非本单位数据不能删除";
                            }
                            // strMsg doubles as the error flag: a non-empty value means refusal,
                            // and the update and log are both skipped.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The audit SQL is generated from the model before zt is changed,
                                // so the entry reflects the record as it stood before deletion. It
                                // is only added to ListRz once the unit check has passed.
                                ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检整体数据删除"));
                                // Whole-record deletion does not remove the row here: it sets zt
                                // to 1 and writes the full model back through the same UpdateSql
                                // builder the module cases use.
                                sj_Hjyy_Bsxwv.zt = 1;
                                alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                // This call is not wrapped in try. If it throws, the exception
                                // leaves the method before strCode is set and before the log task
                                // is created, so no audit entry is written for a failed update.
                                JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                // Status and message are set only after the update call returns. A
                                // reply with code 200 therefore means the batch ran without
                                // throwing.
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                                // The audit write runs on a separate task that the method neither
                                // awaits nor observes. The reply can be returned before the log
                                // SQL is executed, and a log failure never changes the reply.
                                Task T = new Task(() =>
                                {
                                    try
                                    {
                                        // ListRz always holds one entry by this point on this
                                        // path. The count test only stops an empty batch from
                                        // being executed.
                                        if (ListRz.Count > 0)
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors from the audit write are caught inside the task
                                        // and recorded through bRzexcption with this method-name
                                        // tag. Without this catch the fault would stay inside an
                                        // unobserved task.
                                        BusinessLogic.bRzexcption.WriteExcption("bsxwvDelete", ex, this.currentOperator);
                                    }
                                });
                                // new Task(...) creates the task cold, so without Start the audit
                                // SQL would never run.
                                T.Start();
                            }
                        }
                        else
                        {
                            // Each case repeats the same shape: queue an audit entry, check the
                            // unit, check the module's own recorder id, then clear that module's
                            // fields and save. A mklx value that matches no case changes nothing
                            // and leaves strCode and strMsg untouched.
                            switch (strType)
                            {
                                case "bsxw"://病史
                                    // The audit entry is queued before the ownership checks so it
                                    // captures field values before they are blanked. If a check
                                    // fails, ListRz is simply never executed.
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检病史询问删除"));
                                    // Unit mismatch only sets the message; execution continues to
                                    // the recorder check below.
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }

                                    // This assignment replaces any unit-mismatch message. Example:
                                    // dwid "A" versus operator unit "B" and a different recorder
                                    // both fail, and the reply reports only "非本操作员录入数据不能删除".
                                    if (sj_Hjyy_Bsxwv.bsxw_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    // Reached with an empty strMsg only when the unit matches and
                                    // bsxw_jcysid equals the operator's ryid.
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // Module clearing is done in memory on the loaded model,
                                        // and UpdateSql then persists the whole model. Fields
                                        // belonging to other modules are written back with the
                                        // values they were loaded with.
                                        sj_Hjyy_Bsxwv.xygx = null;
                                        sj_Hjyy_Bsxwv.jws = null;
                                        sj_Hjyy_Bsxwv.xbs = null;
                                        sj_Hjyy_Bsxwv.qksm = null;
                                        sj_Hjyy_Bsxwv.sss = null;
                                        sj_Hjyy_Bsxwv.cc = null;
                                        sj_Hjyy_Bsxwv.jq = null;
                                        sj_Hjyy_Bsxwv.jq2 = null;
                                        sj_Hjyy_Bsxwv.zq = null;
                                        sj_Hjyy_Bsxwv.zq2 = null;
                                        sj_Hjyy_Bsxwv.yuejl = null;
                                        sj_Hjyy_Bsxwv.tj = null;
                                        // Date fields are reset to
                                        // DefaultValue.DefaultValueForNullDate instead of null.
                                        // The same pattern is used for every date field cleared in
                                        // this method.
                                        sj_Hjyy_Bsxwv.mcfmrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.jwhys = null;
                                        sj_Hjyy_Bsxwv.zns = null;
                                        sj_Hjyy_Bsxwv.cjhy = null;
                                        sj_Hjyy_Bsxwv.hycs = null;
                                        sj_Hjyy_Bsxwv.hccs = null;
                                        sj_Hjyy_Bsxwv.zyhc = null;
                                        sj_Hjyy_Bsxwv.zc = null;
                                        sj_Hjyy_Bsxwv.stsc = null;
                                        sj_Hjyy_Bsxwv.zrlc = null;
                                        sj_Hjyy_Bsxwv.rglc = null;
                                        sj_Hjyy_Bsxwv.jzycs = null;
                                        sj_Hjyy_Bsxwv.ycshzgx = null;
                                        sj_Hjyy_Bsxwv.jqhps = null;
                                        sj_Hjyy_Bsxwv.qfyxzm = null;
                                        sj_Hjyy_Bsxwv.qfsj = DefaultValue.DefaultValueForNullDate;
                                        // Clearing bsxw_jcysid changes later requests. A second
                                        // bsxw delete on the same record compares null with the
                                        // operator's ryid and is refused with the operator
                                        // message, unless that ryid is also null.
                                        sj_Hjyy_Bsxwv.bsxw_jcysid = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcys = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.bsxw_jcjgid = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcjg = null;
                                        // The bsxw_hqbj flag is reset to false alongside the data,
                                        // so the module's flag and its fields are cleared in the
                                        // same update.
                                        sj_Hjyy_Bsxwv.bsxw_hqbj = false;
                                        sj_Hjyy_Bsxwv.jws_jbmc = null;
                                        // Integer fields get DefaultValue.DefaultValueForInt
                                        // rather than null, mirroring the date placeholder
                                        // pattern.
                                        sj_Hjyy_Bsxwv.jws_jsjb_fbcs = DefaultValue.DefaultValueForInt;
                                        sj_Hjyy_Bsxwv.jws_jsjb_fbrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.fyyw = null;
                                        sj_Hjyy_Bsxwv.shsynl = null;

                                        // These remaining history-related fields are cleared in
                                        // the same pass, so one bsxw delete leaves none of them
                                        // behind in the saved model.
                                        sj_Hjyy_Bsxwv.sss_ssrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.zn_n = DefaultValue.DefaultValueForInt;
                                        sj_Hjyy_Bsxwv.zn_v = DefaultValue.DefaultValueForInt;
                                        sj_Hjyy_Bsxwv.ycxjb_zn = null;
                                        sj_Hjyy_Bsxwv.xygx_qt = null;
                                        sj_Hjyy_Bsxwv.ycxjb_zn_mc = null;
                                        sj_Hjyy_Bsxwv.sss_sm = null;
                                        // alSql is local and started empty, so this batch holds
                                        // only this single update.
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        // Same fire-and-forget audit write as the whole-record
                                        // path, started only after the update above has returned
                                        // without throwing.
                                        Task T = new Task(() =>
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
                                                // The error tag passed here differs from the one in
                                                // the whole-record path, so log entries from module
                                                // deletes are filed under "bsxwnDelete".
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The tgjc case follows the bsxw pattern, but ownership is judged
                                // by tgjc_jcysid, the recorder stored for this module, not by the
                                // bsxw recorder.
                                case "tgjc"://体格检查
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检体格检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Only the recorder of this module may clear it. A record
                                    // whose other modules were entered by different operators can
                                    // still have this module cleared by its own recorder.
                                    if (sj_Hjyy_Bsxwv.tgjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // Measurement fields are nulled, while xy1, xy2 and xl
                                        // below are reset to the byte placeholder.
                                        sj_Hjyy_Bsxwv.sg = null;
                                        sj_Hjyy_Bsxwv.tz = null;
                                        sj_Hjyy_Bsxwv.tzzs = null;
                                        // DefaultValue.DefaultValueForByte is the reset value used
                                        // for these numeric fields in both branches.
                                        sj_Hjyy_Bsxwv.xy1 = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.xy2 = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.jszt = null;
                                        sj_Hjyy_Bsxwv.jszt_yc = null;
                                        sj_Hjyy_Bsxwv.tstt = null;
                                        sj_Hjyy_Bsxwv.tstt_yc = null;
                                        sj_Hjyy_Bsxwv.wg = null;
                                        sj_Hjyy_Bsxwv.tstt_yc = null;
                                        sj_Hjyy_Bsxwv.tsmr = null;
                                        sj_Hjyy_Bsxwv.tsmr_yc = null;
                                        sj_Hjyy_Bsxwv.pf = null;
                                        sj_Hjyy_Bsxwv.pf_yc = null;
                                        sj_Hjyy_Bsxwv.jzx = null;
                                        sj_Hjyy_Bsxwv.jzx_yc = null;
                                        sj_Hjyy_Bsxwv.zy = null;
                                        sj_Hjyy_Bsxwv.zy_yc = null;
                                        sj_Hjyy_Bsxwv.fei = null;
                                        sj_Hjyy_Bsxwv.fei_yc = null;
                                        sj_Hjyy_Bsxwv.gan = null;
                                        sj_Hjyy_Bsxwv.gan_yc = null;
                                        sj_Hjyy_Bsxwv.szjz = null;
                                        sj_Hjyy_Bsxwv.szjz_yc = null;
                                        sj_Hjyy_Bsxwv.zl = null;
                                        sj_Hjyy_Bsxwv.bsnl = null;
                                        sj_Hjyy_Bsxwv.xn = null;
                                        sj_Hjyy_Bsxwv.xl = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.slz = null;
                                        sj_Hjyy_Bsxwv.sly = null;
                                        // Clearing tgjc_jcysid means any repeat tgjc delete is
                                        // refused by the recorder check, unless the operator's
                                        // ryid is null.
                                        sj_Hjyy_Bsxwv.tgjc_jcysid = null;
                                        sj_Hjyy_Bsxwv.tgjc_jcys = null;
                                        sj_Hjyy_Bsxwv.tgjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.tgjc_hqbj = false;
                                        // The saved model keeps every non-tgjc field as it was
                                        // loaded, so other modules on the record are unaffected.
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The fkjc case clears the gc_, ydjc_ and rf fields. Ownership
                                // follows fkjc_jcysid.
                                case "fkjc"://妇科检查 
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检妇科检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Same override order as the other cases: a recorder mismatch
                                    // message replaces a unit mismatch message.
                                    if (sj_Hjyy_Bsxwv.fkjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // These fkjc fields are set to null; the only non-null
                                        // reset in this module is the fkjc_jcrq date placeholder.
                                        sj_Hjyy_Bsxwv.gc_wy = null;
                                        sj_Hjyy_Bsxwv.gc_fmw = null;
                                        sj_Hjyy_Bsxwv.gc_zg = null;
                                        sj_Hjyy_Bsxwv.gc_fj = null;
                                        sj_Hjyy_Bsxwv.ydjc_wy = null;
                                        sj_Hjyy_Bsxwv.ydjc_yd = null;
                                        sj_Hjyy_Bsxwv.ydjc_zg = null;
                                        sj_Hjyy_Bsxwv.ydjc_gj = null;
                                        sj_Hjyy_Bsxwv.ydjc_szdjx = null;
                                        sj_Hjyy_Bsxwv.szdzl = null;
                                        sj_Hjyy_Bsxwv.ydjc_fj = null;
                                        sj_Hjyy_Bsxwv.ydjc_ym = null;
                                        sj_Hjyy_Bsxwv.rfqk = null;
                                        sj_Hjyy_Bsxwv.rfqk_yc = null;
                                        // The recorder id, name and date are cleared together with
                                        // the data, so the module no longer records who entered
                                        // it.
                                        sj_Hjyy_Bsxwv.fkjc_jcysid = null;
                                        sj_Hjyy_Bsxwv.fkjc_jcys = null;
                                        sj_Hjyy_Bsxwv.fkjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.fkjc_hqbj = false;
                                        sj_Hjyy_Bsxwv.rf_z = null;
                                        sj_Hjyy_Bsxwv.rf_z_yc = null;
                                        sj_Hjyy_Bsxwv.rf_y = null;
                                        sj_Hjyy_Bsxwv.rf_y_yc = null;
                                        // szqjclx is cleared here only in the "婚检" fkjc case; the
                                        // "孕优" fkjc case further down does not touch it.
                                        sj_Hjyy_Bsxwv.szqjclx = null;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The sysjc case checks ownership against hyjc_ysid, not a
                                // sysjc-prefixed field, because the lab section stores its
                                // recorder under the hyjc_ prefix.
                                case "sysjc"://实验室检查
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检实验室检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Example: hyjc_ysid "r1" with operator ryid "r2" sets the
                                    // operator message and skips the clear and the save.
                                    if (sj_Hjyy_Bsxwv.hyjc_ysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // Each lab result and its _yc companion are nulled in
                                        // pairs, so a result and its companion value are cleared
                                        // together.
                                        sj_Hjyy_Bsxwv.xbts = null;
                                        sj_Hjyy_Bsxwv.xbts_yc = null;
                                        sj_Hjyy_Bsxwv.kyfjh = null;
                                        sj_Hjyy_Bsxwv.kyfjh_yc = null;
                                        sj_Hjyy_Bsxwv.xcg = null;
                                        sj_Hjyy_Bsxwv.xcg_yc = null;
                                        sj_Hjyy_Bsxwv.dzh_px = null;
                                        sj_Hjyy_Bsxwv.dzhpx_yc = null;
                                        sj_Hjyy_Bsxwv.ncg = null;
                                        sj_Hjyy_Bsxwv.ncg_yc = null;
                                        sj_Hjyy_Bsxwv.zam = null;
                                        sj_Hjyy_Bsxwv.zam_yc = null;
                                        sj_Hjyy_Bsxwv.lqjjc = null;
                                        sj_Hjyy_Bsxwv.lqjjc_yc = null;
                                        sj_Hjyy_Bsxwv.jsjb = null;
                                        sj_Hjyy_Bsxwv.jsjb_yc = null;
                                        sj_Hjyy_Bsxwv.ydfwm = null;
                                        sj_Hjyy_Bsxwv.ydfwm_yc = null;
                                        sj_Hjyy_Bsxwv.mdzx = null;
                                        sj_Hjyy_Bsxwv.mdscjg = null;
                                        sj_Hjyy_Bsxwv.hivzx = null;
                                        sj_Hjyy_Bsxwv.hivscjg = null;
                                        sj_Hjyy_Bsxwv.ygbmky_zx = null;
                                        sj_Hjyy_Bsxwv.ygbmky_jg = null;
                                        sj_Hjyy_Bsxwv.ygbmkt_jg = null;
                                        sj_Hjyy_Bsxwv.ygeky_jg = null;
                                        sj_Hjyy_Bsxwv.ygykt_jg = null;
                                        sj_Hjyy_Bsxwv.yghxktjg = null;
                                        sj_Hjyy_Bsxwv.ygbmxdz = null;
                                        sj_Hjyy_Bsxwv.kycxjb = null;
                                        sj_Hjyy_Bsxwv.qtjcyc = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcjgid = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcjgmc = null;
                                        // Nulling hyjc_ysid removes the ownership key this case
                                        // checks, so the same lab module cannot be cleared twice
                                        // by a non-null ryid.
                                        sj_Hjyy_Bsxwv.hyjc_ysid = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcys = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.sysjc_hqbj = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The jcxx case is judged by the record-level jcysid, which is
                                // separate from the per-module recorder ids used by the other
                                // cases.
                                case "jcxx": //检查信息
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检检查信息删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // jcysid is compared exactly like the module recorder ids; a
                                    // null jcysid blocks every operator whose ryid is not null.
                                    if (sj_Hjyy_Bsxwv.jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // Clearing covers the jcjg, zz and related fields. jcrq,
                                        // zzrq and yyrq get the date placeholder instead of null.
                                        sj_Hjyy_Bsxwv.jcjg = null;
                                        sj_Hjyy_Bsxwv.jcjg_qt = null;
                                        sj_Hjyy_Bsxwv.hqwszx = null;
                                        sj_Hjyy_Bsxwv.zxzdjg = null;
                                        sj_Hjyy_Bsxwv.yxyj = null;
                                        sj_Hjyy_Bsxwv.jcjgid = null;
                                        sj_Hjyy_Bsxwv.jcjgmc = null;
                                        sj_Hjyy_Bsxwv.jcysid = null;
                                        sj_Hjyy_Bsxwv.jcys = null;
                                        // jcrq is the record-level date in this module. Like the
                                        // other dates it is reset to the null-date placeholder,
                                        // not to null.
                                        sj_Hjyy_Bsxwv.jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.zz = null;
                                        sj_Hjyy_Bsxwv.zzjgid = null;
                                        sj_Hjyy_Bsxwv.zzjgmc = null;
                                        sj_Hjyy_Bsxwv.zzrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.yyrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.jcxx_hqbj = false;
                                        sj_Hjyy_Bsxwv.jbzd = null;
                                        sj_Hjyy_Bsxwv.bcbs = null;
                                        sj_Hjyy_Bsxwv.jyb_jcjy = null;
                                        sj_Hjyy_Bsxwv.jyjcxm = null;
                                        sj_Hjyy_Bsxwv.jyjc_td = null;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    // Falling out of the switch without a match leaves the model
                                    // unchanged and alSql empty, so nothing is executed.
                                    break;
                            }
                        }
                    }
                    else if (sj_Hjyy_Bsxwv.jclx == "孕优")//孕优数据
                    {
                        // The "孕优" branch repeats the "all" versus per-module split of the "婚检"
                        // branch, with the same unit-only check for whole-record deletion.
                        if (strDeleteType == "all")//判断界面上是否点击的整体删除按钮，如果是执行全部删除，如果不是直接执行每个模块的删除操作
                        {

                            // As in the "婚检" branch, only dwid is compared for a whole-record
                            // delete. The per-module recorder ids are not consulted here.
                            if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                            {
                                strMsg = "非本单位数据不能删除";
                            }
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The audit text passed here is the same one used by the "婚检"
                                // whole-record path, so both branches write this description.
                                ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女婚检整体数据删除"));
                                // Setting zt to 1 is the only change made to the model on this
                                // path; every other field is written back as loaded.
                                sj_Hjyy_Bsxwv.zt = 1;
                                alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                // Throws propagate out of the method, so status stays unset and
                                // the audit task is never started if this call fails.
                                JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                                Task T = new Task(() =>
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
                                        BusinessLogic.bRzexcption.WriteExcption("bsxwvDelete", ex, this.currentOperator);
                                    }
                                });
                                T.Start();
                            }
                        }
                        else
                        {
                            // The "孕优" switch has five cases: it uses the same four module keys as
                            // the "婚检" switch plus bcjc. Each key clears a different set of fields
                            // than its "婚检" counterpart.
                            switch (strType)
                            {
                                case "bsxw"://病史
                                    // The description passed to the audit builder names the "孕优"
                                    // history module. The entry is still built before any
                                    // ownership check.
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女孕优病史询问删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }

                                    // Ownership uses the same bsxw_jcysid field as the "婚检"
                                    // history case, so both branches share one recorder key for
                                    // this module.
                                    if (sj_Hjyy_Bsxwv.bsxw_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // The "孕优" history clear touches a larger, partly
                                        // different field set than the "婚检" one, such as the chb
                                        // and fkjb pairs. Shared fields like cc, jq and zq are
                                        // cleared in both.
                                        sj_Hjyy_Bsxwv.chb = null;
                                        sj_Hjyy_Bsxwv.chb_qt = null;
                                        sj_Hjyy_Bsxwv.fkjb = null;
                                        sj_Hjyy_Bsxwv.fkjb_qt = null;
                                        sj_Hjyy_Bsxwv.fyyw = null;
                                        sj_Hjyy_Bsxwv.fyyw_qt = null;
                                        sj_Hjyy_Bsxwv.zsym = null;
                                        sj_Hjyy_Bsxwv.zsym_qt = null;
                                        sj_Hjyy_Bsxwv.bycs = null;
                                        sj_Hjyy_Bsxwv.bycs_qt = null;
                                        sj_Hjyy_Bsxwv.cxsj = null;
                                        sj_Hjyy_Bsxwv.tybycs = null;
                                        // tysj, mcyj and the other dates here are reset to the
                                        // null-date placeholder; every other field in this module
                                        // is nulled.
                                        sj_Hjyy_Bsxwv.tysj = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.cc = null;
                                        sj_Hjyy_Bsxwv.jq = null;
                                        sj_Hjyy_Bsxwv.zq = null;
                                        sj_Hjyy_Bsxwv.sfgl = null;
                                        sj_Hjyy_Bsxwv.mcyj = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.yuejl = null;
                                        sj_Hjyy_Bsxwv.tj = null;
                                        sj_Hjyy_Bsxwv.mcfmrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.cjhy = null;
                                        sj_Hjyy_Bsxwv.hycs = null;
                                        sj_Hjyy_Bsxwv.hccs = null;
                                        sj_Hjyy_Bsxwv.zyhc = null;
                                        sj_Hjyy_Bsxwv.zc = null;
                                        sj_Hjyy_Bsxwv.stsc = null;
                                        sj_Hjyy_Bsxwv.zrlc = null;
                                        sj_Hjyy_Bsxwv.rglc = null;
                                        sj_Hjyy_Bsxwv.blrs_qt = null;
                                        sj_Hjyy_Bsxwv.blrs_cs = null;
                                        sj_Hjyy_Bsxwv.zns = null;
                                        sj_Hjyy_Bsxwv.znstqk = null;
                                        sj_Hjyy_Bsxwv.jbmc = null;
                                        sj_Hjyy_Bsxwv.rsjb = null;
                                        sj_Hjyy_Bsxwv.qtrsjb = null;
                                        sj_Hjyy_Bsxwv.pgcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.fmqxe = null;
                                        sj_Hjyy_Bsxwv.qxe_mx = null;
                                        sj_Hjyy_Bsxwv.qxebz = null;
                                        sj_Hjyy_Bsxwv.jsrl = null;
                                        sj_Hjyy_Bsxwv.yssc = null;
                                        sj_Hjyy_Bsxwv.sysrsh = null;
                                        sj_Hjyy_Bsxwv.xy = null;
                                        sj_Hjyy_Bsxwv.xyzs = null;
                                        sj_Hjyy_Bsxwv.bdxy = null;
                                        sj_Hjyy_Bsxwv.bdxyfz = null;
                                        sj_Hjyy_Bsxwv.yj = null;
                                        sj_Hjyy_Bsxwv.yjl = null;
                                        sj_Hjyy_Bsxwv.sydp = null;
                                        sj_Hjyy_Bsxwv.dpmc = null;
                                        sj_Hjyy_Bsxwv.kc = null;
                                        sj_Hjyy_Bsxwv.yycx = null;
                                        sj_Hjyy_Bsxwv.hjys = null;
                                        sj_Hjyy_Bsxwv.hjys_qt = null;
                                        sj_Hjyy_Bsxwv.gzyl = null;
                                        sj_Hjyy_Bsxwv.tsgx = null;
                                        sj_Hjyy_Bsxwv.jjyl = null;
                                        sj_Hjyy_Bsxwv.hyzb = null;
                                        // As in the other module cases, clearing the recorder id
                                        // means a repeat bsxw delete is refused by the recorder
                                        // check.
                                        sj_Hjyy_Bsxwv.bsxw_jcysid = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcys = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcrq = DefaultValue.DefaultValueForNullDate;
                                        sj_Hjyy_Bsxwv.bsxw_jcjgid = null;
                                        sj_Hjyy_Bsxwv.bsxw_jcjg = null;
                                        // This branch resets a _yqys flag where the "婚检" branch
                                        // resets the _hqbj flag. Each branch therefore clears only
                                        // its own flag column.
                                        sj_Hjyy_Bsxwv.bsxw_yqys = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The "孕优" tgjc case clears the same measurement fields as the
                                // "婚检" tgjc case. Only the reset flag differs.
                                case "tgjc"://体格检查
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女孕优体格检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // tgjc_jcysid is shared by both branches, so ownership rules
                                    // for this module are identical across jclx values.
                                    if (sj_Hjyy_Bsxwv.tgjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        sj_Hjyy_Bsxwv.sg = null;
                                        sj_Hjyy_Bsxwv.tz = null;
                                        sj_Hjyy_Bsxwv.tzzs = null;
                                        sj_Hjyy_Bsxwv.xy1 = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.xy2 = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.jszt = null;
                                        sj_Hjyy_Bsxwv.jszt_yc = null;
                                        sj_Hjyy_Bsxwv.tstt = null;
                                        sj_Hjyy_Bsxwv.tstt_yc = null;
                                        sj_Hjyy_Bsxwv.wg = null;
                                        sj_Hjyy_Bsxwv.tstt_yc = null;
                                        sj_Hjyy_Bsxwv.tsmr = null;
                                        sj_Hjyy_Bsxwv.tsmr_yc = null;
                                        sj_Hjyy_Bsxwv.pf = null;
                                        sj_Hjyy_Bsxwv.pf_yc = null;
                                        sj_Hjyy_Bsxwv.jzx = null;
                                        sj_Hjyy_Bsxwv.jzx_yc = null;
                                        sj_Hjyy_Bsxwv.zy = null;
                                        sj_Hjyy_Bsxwv.zy_yc = null;
                                        sj_Hjyy_Bsxwv.fei = null;
                                        sj_Hjyy_Bsxwv.fei_yc = null;
                                        sj_Hjyy_Bsxwv.gan = null;
                                        sj_Hjyy_Bsxwv.gan_yc = null;
                                        sj_Hjyy_Bsxwv.szjz = null;
                                        sj_Hjyy_Bsxwv.szjz_yc = null;
                                        sj_Hjyy_Bsxwv.zl = null;
                                        sj_Hjyy_Bsxwv.bsnl = null;
                                        sj_Hjyy_Bsxwv.xn = null;
                                        sj_Hjyy_Bsxwv.xl = DefaultValue.DefaultValueForByte;
                                        sj_Hjyy_Bsxwv.slz = null;
                                        sj_Hjyy_Bsxwv.sly = null;
                                        sj_Hjyy_Bsxwv.tgjc_jcysid = null;
                                        sj_Hjyy_Bsxwv.tgjc_jcys = null;
                                        sj_Hjyy_Bsxwv.tgjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        // tgjc_yqys is reset instead of tgjc_hqbj; the hqbj flag
                                        // keeps its loaded value on this path.
                                        sj_Hjyy_Bsxwv.tgjc_yqys = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The "孕优" fkjc clear covers the gc_, ydjc_ and rfqk fields but
                                // not the rf_z, rf_y or szqjclx fields that the "婚检" fkjc case
                                // also nulls.
                                case "fkjc"://妇科检查 
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女孕优妇科检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (sj_Hjyy_Bsxwv.fkjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        sj_Hjyy_Bsxwv.gc_wy = null;
                                        sj_Hjyy_Bsxwv.gc_fmw = null;
                                        sj_Hjyy_Bsxwv.gc_zg = null;
                                        sj_Hjyy_Bsxwv.gc_fj = null;
                                        sj_Hjyy_Bsxwv.ydjc_wy = null;
                                        sj_Hjyy_Bsxwv.ydjc_yd = null;
                                        sj_Hjyy_Bsxwv.ydjc_zg = null;
                                        sj_Hjyy_Bsxwv.ydjc_gj = null;
                                        sj_Hjyy_Bsxwv.ydjc_szdjx = null;
                                        sj_Hjyy_Bsxwv.szdzl = null;
                                        sj_Hjyy_Bsxwv.ydjc_fj = null;
                                        sj_Hjyy_Bsxwv.ydjc_ym = null;
                                        sj_Hjyy_Bsxwv.rfqk = null;
                                        sj_Hjyy_Bsxwv.rfqk_yc = null;
                                        sj_Hjyy_Bsxwv.fkjc_jcysid = null;
                                        sj_Hjyy_Bsxwv.fkjc_jcys = null;
                                        sj_Hjyy_Bsxwv.fkjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        // fkjc_yqys is the only flag reset here; the date is reset
                                        // to the placeholder on the line above.
                                        sj_Hjyy_Bsxwv.fkjc_yqys = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // The "孕优" lab case clears a different result set from the "婚检"
                                // lab case. It uses decimal placeholders for the numeric results
                                // and nulls the rest.
                                case "sysjc"://实验室检查
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女孕优实验室检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Ownership follows hyjc_ysid in both lab cases, so whoever
                                    // recorded lab data under either branch is the only one who
                                    // can clear it.
                                    if (sj_Hjyy_Bsxwv.hyjc_ysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        sj_Hjyy_Bsxwv.xsxb = null;
                                        sj_Hjyy_Bsxwv.nqjgr = null;
                                        sj_Hjyy_Bsxwv.dcgr = null;
                                        sj_Hjyy_Bsxwv.qjd = null;
                                        sj_Hjyy_Bsxwv.axwsy = null;
                                        sj_Hjyy_Bsxwv.ph = null;
                                        sj_Hjyy_Bsxwv.lqjsc = null;
                                        sj_Hjyy_Bsxwv.syyytsc = null;
                                        // Numeric lab values are reset to
                                        // DefaultValue.DefaultValueForDecimal rather than null,
                                        // consistent with the other typed placeholders.
                                        sj_Hjyy_Bsxwv.xhdb = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.hxb = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.xxb = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.bxb = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.dhxbbl = null;
                                        sj_Hjyy_Bsxwv.lbxbbl = null;
                                        sj_Hjyy_Bsxwv.sjxlxbbl = null;
                                        sj_Hjyy_Bsxwv.ssxlxbbl = null;
                                        sj_Hjyy_Bsxwv.zxxlxbbl = null;
                                        sj_Hjyy_Bsxwv.xt = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.hbsag = null;
                                        sj_Hjyy_Bsxwv.hbsab = null;
                                        sj_Hjyy_Bsxwv.hbeag = null;
                                        sj_Hjyy_Bsxwv.hbeab = null;
                                        sj_Hjyy_Bsxwv.hbcab = null;
                                        sj_Hjyy_Bsxwv.gbzam = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.jg = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.cjzxjs = DefaultValue.DefaultValueForDecimal;
                                        sj_Hjyy_Bsxwv.hivsc = null;
                                        sj_Hjyy_Bsxwv.abo = null;
                                        sj_Hjyy_Bsxwv.rh = null;
                                        sj_Hjyy_Bsxwv.mdlxt = null;
                                        sj_Hjyy_Bsxwv.fzbdigg = null;
                                        sj_Hjyy_Bsxwv.jxbbdigg = null;
                                        sj_Hjyy_Bsxwv.jxbbdigm = null;
                                        sj_Hjyy_Bsxwv.gxtigg = null;
                                        sj_Hjyy_Bsxwv.gxtigm = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcjgid = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcjgmc = null;
                                        sj_Hjyy_Bsxwv.hyjc_ysid = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcys = null;
                                        sj_Hjyy_Bsxwv.hyjc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        // sysjc_yqys is reset here, while the "婚检" lab case resets
                                        // sysjc_hqbj.
                                        sj_Hjyy_Bsxwv.sysjc_yqys = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    break;
                                // bcjc exists only in the "孕优" switch. A "婚检" record given mklx
                                // "bcjc" matches no case and changes nothing.
                                case "bcjc"://B超检查
                                    ListRz.Add(BusinessLogic.bRzsjhjyybsxwv.WrieteRzSql(sj_Hjyy_Bsxwv, this.currentOperator, "delete ", "女孕优妇科B超检查删除"));
                                    if (sj_Hjyy_Bsxwv.dwid != currentOperator.dwid)//判断是否时间操作单位，非本单位数据不能删除
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Ownership is judged by bc_jcysid, the recorder stored with
                                    // the B-mode ultrasound result.
                                    if (sj_Hjyy_Bsxwv.bc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        // The result, its description and the bc_ identity fields
                                        // are cleared together, and bc_jcrq gets the date
                                        // placeholder.
                                        sj_Hjyy_Bsxwv.bcjcjg = null;
                                        sj_Hjyy_Bsxwv.jjyy = null;
                                        sj_Hjyy_Bsxwv.ycms = null;
                                        sj_Hjyy_Bsxwv.bcbz = null;
                                        sj_Hjyy_Bsxwv.bc_jcdh = null;
                                        sj_Hjyy_Bsxwv.bc_jcjgid = null;
                                        sj_Hjyy_Bsxwv.bc_jcjmc = null;
                                        sj_Hjyy_Bsxwv.bc_jcysid = null;
                                        sj_Hjyy_Bsxwv.bc_jcys = null;
                                        sj_Hjyy_Bsxwv.bc_jcrq = DefaultValue.DefaultValueForNullDate;
                                        // Resetting fkbcjc_yqys with the fields keeps the flag in
                                        // step with the cleared ultrasound data.
                                        sj_Hjyy_Bsxwv.fkbcjc_yqys = false;
                                        alSql.Add(BusinessLogic.bSjhjyybsxwv.UpdateSql(sj_Hjyy_Bsxwv));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(alSql);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        Task T = new Task(() =>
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
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", ex, this.currentOperator);
                                            }
                                        });
                                        T.Start();
                                    }
                                    // This is the last case. Any unmatched mklx in the "孕优" branch
                                    // ends here with no update, no audit write and no status
                                    // change.
                                    break;
                            }
                        }
                    }
                    #endregion                    
                }
            }
            // TrimEnd(',') removes every trailing comma from the serialized _json, not just one.
            // For example "a,b,," becomes "a,b" before it is placed under the "data" key.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

    }
}
