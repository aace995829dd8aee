/*
 * Handles a delete request for one exam record. It reads lx, mklx and sjid from requst and loads
 * the record through BusinessLogic.bSjhjyybsxwn.GetModel, using the operator's yhid. Once
 * AppCheckOperator grants "delete" on "sj_hjyy_bsxwn", the record's jclx selects the "婚检" or the
 * "孕优" branch. In either branch, lx == "all" marks the whole record with zt = 1; any other lx lets
 * mklx pick one section whose fields are reset. Each path that changes data first builds a log
 * statement, then commits the record update on the request thread, then writes the log in a
 * separate Task that nothing waits for. The result reaches the caller only through the strCode and
 * strMsg members, which CallBackCode packs into the returned string.
 */
using AppInterFace;
using DataModels;
using System;
using System.Web;
using System.Threading.Tasks;
using System.Collections;


namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 婚检病史询问删除接口
        /// </summary>
        public string bsxwnDelete()
        {
            // sqllist holds the statement for the record itself and ListRz holds the log
            // statement. Keeping them apart lets the record update commit in one transaction on
            // the request thread while the log goes through a second transaction later, on another
            // thread. Every path that writes adds exactly one statement to each list, and no path
            // adds more.
            ArrayList sqllist = new ArrayList();
            ArrayList ListRz = new ArrayList();
            // lx is compared only to the exact string "all". Any other value sends the request to
            // the per-section switch on mklx instead of the whole-record path.
            string lx = requst["lx"];
            // The record is looked up by the operator's yhid together with the sjid request
            // parameter. If GetModel yields null, nothing is checked or written. The method then
            // goes straight to the return and sends back whatever strCode and strMsg already hold.
            ExamRecord model = BusinessLogic.bSjhjyybsxwn.GetModel(currentOperator.yhid, requst["sjid"]);
            // mklx is used only when lx is not "all". It must equal one of the case labels in the
            // switch for the branch that runs. Otherwise no case matches, no data changes and no
            // message is set.
            string mklx = requst["mklx"];
            if (model != null)
            {
                //权限查询
                if (BusinessLogic.bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_bsxwn", "delete", ref strCode, ref strMsg))
                {
                    // Permission has already passed at this point. AppCheckOperator takes strCode
                    // and strMsg by ref, so any text it leaves in strMsg also fails every later
                    // IsNullOrEmpty(strMsg) test and blocks the write. jclx must be exactly "婚检"
                    // or "孕优". A record with any other jclx is left untouched, and the response
                    // carries whatever the permission check left behind.
                    if (model.jclx == "婚检")
                    {
                        #region 婚检
                        // Whole-record path for 婚检. It checks only that the record's dwid equals
                        // the operator's dwid. It does not look at who entered any section, so any
                        // operator of the same dwid who holds delete permission can mark the whole
                        // record.
                        if (lx == "all")
                        {
                            if (model.dwid != currentOperator.dwid)
                            {
                                // A request is rejected by putting a message in strMsg. The guard
                                // below treats any non-empty message as a refusal, and strCode is
                                // left as it was, so the caller gets this text with whatever code
                                // was already set.
                                strMsg = "非本单位数据不能删除";
                            }

                            // Continues only when no earlier step placed a message in strMsg.
                            // Every write in this method is guarded by this same test, placed
                            // after the checks for that path.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                //删除日志
                                ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检整体数据删除"));
                                // The row is not removed. zt = 1 is set on the loaded model and
                                // saved through UpdateSql, so every other field keeps its value.
                                // The log statement was built just above, before this assignment,
                                // so any values WrieteRzSql read from model during that call were
                                // still the stored ones.
                                model.zt = 1;
                                sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                // The record update commits synchronously here. If ExecuteSqlTran
                                // throws, the exception leaves bsxwnDelete before strCode becomes
                                // 200 and before the log Task is created, so no log row is written
                                // for the failed attempt either.
                                JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                // Success is reported as soon as the record update has committed.
                                // The log has not been written yet, and its outcome never changes
                                // this response.
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                                // The log write is wrapped in a Task that is created unstarted and
                                // then launched with Start, so it runs on the thread pool. The
                                // method neither awaits nor waits on it, so the response can be
                                // returned before the log is saved. The lambda captures ListRz and
                                // currentOperator, and ListRz is not modified again after Start.
                                var ta = new Task(() =>
                                {
                                    // The try covers only the log transaction. The record change
                                    // has already committed, so any failure caught here cannot
                                    // roll it back.
                                    try
                                    {
                                        // The count check keeps ExecuteSqlTran from being called
                                        // with an empty list. On this path one log statement was
                                        // always added before the Task was built, so in practice
                                        // the transaction always runs.
                                        if (ListRz.Count > 0)
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A failure while saving the log is recorded through
                                        // bRzexcption.WriteExcption under the label "bsxwnDelete"
                                        // together with the operator. It is not rethrown, and the
                                        // caller, which has already been told the delete
                                        // succeeded, never learns about it.
                                        BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                    }
                                });
                                ta.Start();

                            }
                        }
                        else
                        {
                            // Per-section path for 婚检. mklx selects "bsxw", "tgjc", "nkjc",
                            // "sysjc" or "jcxx". Each case checks the unit and then checks that
                            // the current operator entered that particular section. It then logs,
                            // resets only that section's fields and leaves the rest of the row,
                            // including zt, unchanged. For example, with jclx "婚检", lx "one" and
                            // mklx "tgjc": if dwid matches and tgjc_jcysid equals ryid, strMsg
                            // stays empty, the physical-exam fields are reset, and one update and
                            // one log statement are queued.
                            switch (mklx)
                            {
                                case "bsxw":
                                    #region 病史
                                    // Both checks run one after the other, and each overwrites
                                    // strMsg. When the unit and the entering operator both differ,
                                    // the caller sees only the second message, "非本操作员录入数据不能删除".
                                    // The same order holds in every section case below.
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // Ownership of this section is the bsxw_jcysid stored on the
                                    // record, compared with the operator's ryid. Each section has
                                    // its own id field, so an operator can clear only the sections
                                    // they entered. Once a clear has set bsxw_jcysid to null, a
                                    // repeat request fails here for any operator whose ryid is not
                                    // null.
                                    if (model.bsxw_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    // Reached only when both the unit test and the ownership test
                                    // left strMsg empty, and when the permission call left nothing
                                    // in it either.
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检病史询问删除"));
                                        // Resets the 婚检 history answers to null. Fields that
                                        // cannot hold null, such as n_jws_jsjb_fbcs, n_zn_n and
                                        // n_zn_v, are given DefaultValueForInt instead, and the
                                        // dates are given DefaultValueForNullDate.
                                        model.n_xygx = null;
                                        model.n_jwhys = null;
                                        model.n_zn = null;
                                        model.n_jws = null;
                                        model.n_sss = null;
                                        model.n_sss_mx = null;
                                        model.n_jzycs = null;
                                        model.n_ycshzgx = null;
                                        model.n_xbs = null;
                                        model.n_qksm = null;
                                        model.n_jqhps = null;
                                        model.bsxw_jcysid = null;
                                        model.bsxw_jcys = null;
                                        // The entry date is set to DefaultValueForNullDate rather
                                        // than null. A cleared date therefore reads back as that
                                        // value, not as a missing one, and the same holds for
                                        // every date reset in this method.
                                        model.bsxw_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.bsxw_jcjgid = null;
                                        model.bsxw_jcjg = null;
                                        // bsxw_hqbj goes back to false together with the entry
                                        // operator, name, date and the bsxw_jcjg fields. After the
                                        // clear, nothing on the row records who entered this
                                        // section or when.
                                        model.bsxw_hqbj = false;
                                        model.n_jws_jbmc = null;
                                        model.n_jws_jsjb_fbcs = eroStandComm.DefaultValue.DefaultValueForInt;
                                        model.n_jws_jsjb_fbrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.shsynl = null;
                                        model.n_sss_ssrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.n_zn_n = eroStandComm.DefaultValue.DefaultValueForInt;
                                        model.n_zn_v = eroStandComm.DefaultValue.DefaultValueForInt;
                                        model.ycxjb_zn = null;
                                        model.n_xygx_qt = null;
                                        model.ycxjb_zn_mc = null;
                                        // UpdateSql is built from the model after all the
                                        // assignments above. The log statement was built earlier
                                        // from this same object, before any field was cleared.
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        // As on the whole-record path, the update commits before
                                        // strCode becomes 200. An exception here skips both the
                                        // success status and the log Task.
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        // This Task follows the same pattern as the whole-record
                                        // one. It is started and not awaited, and a log failure is
                                        // only recorded, never reported to the caller.
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    // After the break, nothing else runs before the return. The
                                    // response therefore carries either a rejection message or
                                    // "数据删除成功".
                                    break;
                                // tgjc resets the physical-exam fields. Its ownership test uses
                                // tgjc_jcysid, which is independent of whoever entered the history
                                // section, so two operators can each clear only their own part of
                                // the same record.
                                case "tgjc":
                                    #region 体格检查
                                    // Same unit test as in every other case. If it fails, the
                                    // ownership test below can still overwrite the message.
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.tgjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检体格检查删除"));
                                        // Each finding is cleared together with its _yc companion,
                                        // for example jszt with jszt_yc and tstt with tstt_yc,
                                        // through szjz with szjz_yc. xy1, xy2 and xl are given
                                        // DefaultValueForByte rather than null.
                                        model.sg = null;
                                        model.tz = null;
                                        model.tzzs = null;
                                        model.xy1 = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.xy2 = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jszt = null;
                                        model.jszt_yc = null;
                                        model.tstt = null;
                                        model.tstt_yc = null;
                                        model.wg = null;
                                        model.wg_yc = null;
                                        model.tsmr = null;
                                        model.tsmr_yc = null;
                                        model.pf = null;
                                        model.pf_yc = null;
                                        model.jzx = null;
                                        model.jzx_yc = null;
                                        model.zy = null;
                                        model.zy_yc = null;
                                        model.fei = null;
                                        model.fei_yc = null;
                                        model.gan = null;
                                        model.gan_yc = null;
                                        model.szjz = null;
                                        model.szjz_yc = null;
                                        model.zl = null;
                                        model.bsnl = null;
                                        model.xn = null;
                                        model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.slz = null;
                                        model.sly = null;
                                        // The entry fields are cleared along with the data, so the
                                        // row no longer names an operator or date for this
                                        // section. A repeat clear then fails the ownership test.
                                        model.tgjc_jcysid = null;
                                        model.tgjc_jcys = null;
                                        model.tgjc_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.tgjc_hqbj = false;
                                        // The reset model becomes a single update in sqllist. That
                                        // update is committed on its own, before the log.
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // nkjc resets the 男科检查 section. Ownership is checked against
                                // nkjc_jcysid.
                                case "nkjc":
                                    #region 男科检查
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.nkjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检男科检查删除"));
                                        // In the 婚检 branch, this case also clears fg_z, fg_z_yc,
                                        // fg_y, fg_y_yc, gwz, gwy, jsjmqz_z and jsjmqz_y. The 孕优
                                        // version of the same case leaves those fields as they
                                        // are.
                                        model.hj = null;
                                        model.bp = null;
                                        model.ym = null;
                                        model.yinj = null;
                                        model.gw = null;
                                        // tjz, tjy, jjz and jjy are reset to DefaultValueForByte
                                        // rather than null, as xy1, xy2 and xl are in the tgjc
                                        // case.
                                        model.tjz = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.tjy = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jjz = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jjy = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.fg = null;
                                        model.jsjmqz = null;
                                        model.bw = null;
                                        model.cd = null;
                                        model.ndxl = null;
                                        model.qtnkjc = null;
                                        model.nkjc_jcysid = null;
                                        model.nkjc_jcys = null;
                                        model.nkjc_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        // nkjc_hqbj is cleared here. The nkjc_yqys flag, which the
                                        // 孕优 branch resets, is not touched by this case.
                                        model.nkjc_hqbj = false;
                                        model.fg_z = null;
                                        model.fg_z_yc = null;
                                        model.fg_y = null;
                                        model.fg_y_yc = null;
                                        model.gwz = null;
                                        model.gwy = null;
                                        model.jsjmqz_z = null;
                                        model.jsjmqz_y = null;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // sysjc resets the 婚检 laboratory fields, with ownership checked
                                // against sys_jcysid. The 孕优 sysjc case uses the same sys_ entry
                                // fields.
                                case "sysjc":
                                    #region 实验室检查
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.sys_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检实验室检查删除"));
                                        // Results are cleared together with their _yc companions.
                                        // Note that dzh_px pairs with dzhpx_yc, which has no
                                        // underscore. The fields from mdzx through ygbmxdz, plus
                                        // kycxjb and qtjcyc, have no _yc companion and are simply
                                        // set to null.
                                        model.xbts = null;
                                        model.xbts_yc = null;
                                        model.kyfjh = null;
                                        model.kyfjh_yc = null;
                                        model.xcg = null;
                                        model.xcg_yc = null;
                                        model.dzh_px = null;
                                        model.dzhpx_yc = null;
                                        model.ncg = null;
                                        model.ncg_yc = null;
                                        model.zam = null;
                                        model.zam_yc = null;
                                        model.lqjjc = null;
                                        model.lqjjc_yc = null;
                                        model.jsjb = null;
                                        model.jsjb_yc = null;
                                        model.mdzx = null;
                                        model.mdscjg = null;
                                        model.hivzx = null;
                                        model.hivscjg = null;
                                        model.ygbmky_zx = null;
                                        model.ygbmky_jg = null;
                                        model.ygbmkt_jg = null;
                                        model.ygeky_jg = null;
                                        model.ygykt_jg = null;
                                        model.yghxktjg = null;
                                        model.ygbmxdz = null;
                                        model.kycxjb = null;
                                        model.qtjcyc = null;
                                        // The entry fields carry the sys_ prefix, while the flag
                                        // reset below is sysjc_hqbj, so both prefixes belong to
                                        // this one section.
                                        model.sys_jcysid = null;
                                        model.sys_jcys = null;
                                        model.sys_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.sysjc_hqbj = false;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // jcxx exists only in the 婚检 branch. Under 孕优, a request with mklx
                                // "jcxx" matches no case and changes nothing. Ownership here uses
                                // the record's jcysid, which has no section prefix.
                                case "jcxx":
                                    #region 检查信息
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // The record-level jcysid is the ownership field here. The
                                    // history, physical-exam, 男科 and laboratory sections each have
                                    // their own id field.
                                    if (model.jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男婚检检查信息删除"));
                                        // Clears the conclusion fields: jcjg and jcjg_qt, hqwszx,
                                        // zxzdjg, yxyj, jcjgid and jcjgmc, the jcys entry, zz with
                                        // its zzjgid, zzjgmc and zzrq, yyrq, jbzd, bcbs and the
                                        // jyb_jcjy and jyjc fields.
                                        model.jcjg = null;
                                        model.jcjg_qt = null;
                                        model.hqwszx = null;
                                        model.zxzdjg = null;
                                        model.yxyj = null;
                                        model.jcjgid = null;
                                        model.jcjgmc = null;
                                        model.jcysid = null;
                                        model.jcys = null;
                                        // Three dates are reset in this case, jcrq, zzrq and yyrq,
                                        // and each one gets DefaultValueForNullDate.
                                        model.jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.zz = null;
                                        model.zzjgid = null;
                                        model.zzjgmc = null;
                                        model.zzrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.yyrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.jcxx_hqbj = false;
                                        model.jbzd = null;
                                        model.bcbs = null;
                                        model.jyb_jcjy = null;
                                        model.jyjcxm = null;
                                        model.jyjc_td = null;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                            }
                        }
                        #endregion
                    }
                    else if (model.jclx == "孕优")
                    {
                        #region 孕优
                        // Whole-record path for 孕优. It follows the same rules as the 婚检 one: only
                        // dwid is checked and zt = 1 is written. The only difference is the text
                        // passed to WrieteRzSql.
                        if (lx == "all")
                        {
                            if (model.dwid != currentOperator.dwid)
                            {
                                strMsg = "非本单位数据不能删除";
                            }
                            // The guard also catches any message left by AppCheckOperator, in the
                            // same way as in the 婚检 branch.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                //删除日志
                                ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男孕优整体数据删除"));
                                // After this update, the record differs from its earlier state
                                // only in zt. All section data and entry fields stay as stored.
                                model.zt = 1;
                                sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                                var ta = new Task(() =>
                                {
                                    try
                                    {
                                        if (ListRz.Count > 0)
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                    }
                                });
                                ta.Start();

                            }
                        }
                        else
                        {
                            // 孕优 per-section switch, with four cases: "bsxw", "tgjc", "nkjc" and
                            // "sysjc". Each section's flag here is the _yqys field instead of the
                            // _hqbj field, and the history and laboratory field sets differ from
                            // those of 婚检.
                            switch (mklx)
                            {
                                // The ownership test and the order of the checks are the same as
                                // in the 婚检 history case. Only the fields cleared afterwards
                                // differ.
                                case "bsxw":
                                    #region 病史
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    // bsxw_jcysid must equal the operator's ryid. When the unit
                                    // test has also failed, only this message reaches the caller.
                                    if (model.bsxw_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男孕优病史询问删除"));
                                        // The 孕优 history answers share no data fields with the 婚检
                                        // history case. Only the bsxw_ entry fields (jcysid, jcys,
                                        // jcrq, jcjgid and jcjg) are common, so this case leaves
                                        // every 婚检 history answer unchanged.
                                        model.n_chb = null;
                                        model.n_chb_qt = null;
                                        model.n_csqx = null;
                                        model.n_csqx_jtbm = null;
                                        model.nkjb = null;
                                        model.nkjb_qt = null;
                                        model.fyyw = null;
                                        model.zsym = null;
                                        model.zsym_qt = null;
                                        model.jsrl = null;
                                        model.yssc = null;
                                        model.sysrsh = null;
                                        model.xy = null;
                                        model.xyzs = null;
                                        model.bdxy = null;
                                        model.bdxyfz = null;
                                        model.yj = null;
                                        model.yjl = null;
                                        model.sydp = null;
                                        model.dpmc = null;
                                        model.hjys = null;
                                        model.hjys_qt = null;
                                        model.gzyl = null;
                                        model.tsgx = null;
                                        model.jjyl = null;
                                        model.hyzb = null;
                                        model.bsxw_jcysid = null;
                                        model.bsxw_jcys = null;
                                        model.bsxw_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        model.bsxw_jcjgid = null;
                                        model.bsxw_jcjg = null;
                                        // The flag reset here is bsxw_yqys. bsxw_hqbj, which the
                                        // 婚检 case resets, is left as it is.
                                        model.bsxw_yqys = false;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // Clears exactly the same physical-exam fields as the 婚检 tgjc
                                // case. The only difference is that tgjc_yqys is reset instead of
                                // tgjc_hqbj.
                                case "tgjc":
                                    #region 体格检查
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.tgjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男孕优体格检查删除"));
                                        model.sg = null;
                                        model.tz = null;
                                        model.tzzs = null;
                                        model.xy1 = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.xy2 = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jszt = null;
                                        model.jszt_yc = null;
                                        model.tstt = null;
                                        model.tstt_yc = null;
                                        model.wg = null;
                                        model.wg_yc = null;
                                        model.tsmr = null;
                                        model.tsmr_yc = null;
                                        model.pf = null;
                                        model.pf_yc = null;
                                        model.jzx = null;
                                        model.jzx_yc = null;
                                        model.zy = null;
                                        model.zy_yc = null;
                                        model.fei = null;
                                        model.fei_yc = null;
                                        model.gan = null;
                                        model.gan_yc = null;
                                        model.szjz = null;
                                        model.szjz_yc = null;
                                        model.zl = null;
                                        model.bsnl = null;
                                        model.xn = null;
                                        model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.slz = null;
                                        model.sly = null;
                                        model.tgjc_jcysid = null;
                                        model.tgjc_jcys = null;
                                        model.tgjc_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        // tgjc_hqbj keeps its value when the section is cleared
                                        // through this branch.
                                        model.tgjc_yqys = false;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // Clears a shorter field set than the 婚检 nkjc case. The left and
                                // right fields, from fg_z through jsjmqz_y, keep their values.
                                case "nkjc":
                                    #region 男科检查
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.nkjc_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男孕优男科检查删除"));
                                        // The fields reset here, from hj through qtnkjc, are the
                                        // same as the first part of the 婚检 nkjc list, with the
                                        // same DefaultValueForByte handling for tjz, tjy, jjz and
                                        // jjy.
                                        model.hj = null;
                                        model.bp = null;
                                        model.ym = null;
                                        model.yinj = null;
                                        model.gw = null;
                                        model.tjz = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.tjy = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jjz = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.jjy = eroStandComm.DefaultValue.DefaultValueForByte;
                                        model.fg = null;
                                        model.jsjmqz = null;
                                        model.bw = null;
                                        model.cd = null;
                                        model.ndxl = null;
                                        model.qtnkjc = null;
                                        model.nkjc_jcysid = null;
                                        model.nkjc_jcys = null;
                                        model.nkjc_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        // nkjc_yqys is the flag cleared here. nkjc_hqbj is not
                                        // touched.
                                        model.nkjc_yqys = false;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                                // 孕优 laboratory section. Its field set differs from the 婚检 sysjc
                                // case; it shares only ncg, ncg_yc and the sys_ entry fields with
                                // it. Clearing either laboratory section therefore also resets
                                // those shared fields for the other.
                                case "sysjc":
                                    #region 实验室检查
                                    if (model.dwid != currentOperator.dwid)
                                    {
                                        strMsg = "非本单位数据不能删除";
                                    }
                                    if (model.sys_jcysid != currentOperator.ryid)
                                    {
                                        strMsg = "非本操作员录入数据不能删除";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        //删除日志
                                        ListRz.Add(BusinessLogic.bRzsjhjyybsxwn.WrieteRzSql(model, currentOperator, "delete ", "男孕优实验室检查删除"));
                                        // The hb fields and hivsc, abo, rh and mdlxt are set to
                                        // null. Unlike the 婚检 laboratory results, these have no
                                        // _yc companions.
                                        model.hbsag = null;
                                        model.hbsab = null;
                                        model.hbeag = null;
                                        model.hbeab = null;
                                        model.hbcab = null;
                                        // gbzam and jg are given DefaultValueForDecimal instead of
                                        // null. These are the only decimal resets in this method.
                                        model.gbzam = eroStandComm.DefaultValue.DefaultValueForDecimal;
                                        model.jg = eroStandComm.DefaultValue.DefaultValueForDecimal;
                                        model.hivsc = null;
                                        model.abo = null;
                                        model.rh = null;
                                        model.mdlxt = null;
                                        // ncg and ncg_yc are the same fields that the 婚检 sysjc
                                        // case clears, so either branch resets them.
                                        model.ncg = null;
                                        model.ncg_yc = null;
                                        model.sys_jcysid = null;
                                        model.sys_jcys = null;
                                        model.sys_jcrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                                        // sysjc_yqys is the flag reset here, not sysjc_hqbj.
                                        model.sysjc_yqys = false;
                                        sqllist.Add(BusinessLogic.bSjhjyybsxwn.UpdateSql(model));
                                        JDBGeneral.DbHelper.ExecuteSqlTran(sqllist);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数据删除成功";
                                        var ta = new Task(() =>
                                        {
                                            try
                                            {
                                                if (ListRz.Count > 0)
                                                {
                                                    JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                BusinessLogic.bRzexcption.WriteExcption("bsxwnDelete", e, currentOperator);
                                            }
                                        });
                                        ta.Start();

                                    }
                                    #endregion
                                    break;
                            }
                        }
                        #endregion
                    }
                }
            }
            // Every path ends here, including those that changed nothing. This method never writes
            // to _json, so the data part carries whatever _json already holds, with trailing
            // commas removed by TrimEnd(','). For example, "a,b,," becomes "a,b". When no branch
            // set them, strCode and strMsg are returned exactly as they stood, as happens for a
            // null model, an unmatched jclx or an unmatched mklx.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
