/*
 * Fills an exam record from the current request for the sections listed in requst["syyw"], checks
 * each filled section, and returns the record with any error text gathered in strmsg. When
 * requst["sjid"] is given, the stored record is loaded; otherwise the caller's model is filled.
 * The jclx value picks one of two section sets, "婚检" or "孕优". A section is processed only when it
 * is the current section dqyw or when the operator is that section's stored doctor. Each processed
 * section copies its request fields, checks required values and dates, rejects a second same-day
 * record through bSjhjyybsxwn.GetModelFilter, checks edit rights through bLoginCzy.checkGxdw, and
 * then sets its completion flag.
 */
using System;
using System.Collections.Generic;
using AppInterFace;
using DataModels;
using JGeneral;
using eroStandComm;
using JDBGeneral;
using BusinessLogic;
using AppPhoto;
using System.Net.Http;
using AppOpenIFS;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 病史询问、体格检查数据写入方法
        /// </summary>
        public ExamRecord bsxwnWriteModel(ExamRecord model, PremaritalBasicRecord _jbzl, out string strmsg)
        {
            // A non-empty requst["sjid"] replaces the model argument with the stored record for
            // that id, so edits start from saved values. With no sjid, the caller's model is
            // filled as given. Later, a field whose request key is null keeps either the stored
            // value or the passed-in value, depending on which model is in use.
            if (!string.IsNullOrEmpty(requst["sjid"]))
            {
                model = bSjhjyybsxwn.GetModel(currentOperator.yhid, requst["sjid"]);
            }
            // yhid, n_grid and daid are overwritten from the operator and _jbzl on every call.
            // This happens before any section's same-day query uses n_grid and daid in its filter.
            model.yhid = currentOperator.yhid;
            model.n_grid = _jbzl.n_grid;
            model.daid = _jbzl.daid;
            // jclx comes straight from the request and selects the branch below. Any value other
            // than "婚检" or "孕优" skips every section, so only zt, dwid and last_modified at the end
            // change.
            model.jclx = requst["jclx"];
            // dqyw names the section being saved. A listed section is also filled when the
            // operator's ryid equals the doctor id already stored for it, so that doctor's other
            // sections are refreshed in the same request.
            string dqyw = requst["dqyw"];
            // strmsg starts empty and is only appended to, so messages from every processed
            // section build up in one string in loop order.
            strmsg = string.Empty;
            // syyw is a comma-separated list of section codes, such as "bsxw,tgjc". A missing syyw
            // key gives null, and Split then throws. Codes must match exactly, so " tgjc" with a
            // leading space matches no block and is ignored, while a repeated code is processed
            // again.
            string[] syyws = requst["syyw"].Split(',');
            // The "婚检" branch handles five codes: bsxw, tgjc, nkjc, sysjc and jcxx. It marks
            // completion with the *_hqbj flags.
            if (model.jclx == "婚检")
            {
                //病史询问
                for (int i = 0; i < syyws.Length; i++)
                {
                    // Order in syyw matters because strmsg is shared. Once any section adds a
                    // message, every later section skips its same-day query, since that query runs
                    // only while strmsg is still empty.
                    if (syyws[i] == "bsxw")
                    {

                        // Example: stored bsxw_jcysid "D1", operator ryid "D2", and dqyw "tgjc".
                        // Neither test holds, so the continue below leaves every bsxw field as
                        // stored and no bsxw message is added.
                        if (dqyw == "bsxw" || currentOperator.ryid == model.bsxw_jcysid)
                        {
                            // The stored doctor and unit are kept before the request overwrites
                            // them. The ownership checks further down compare against who entered
                            // the data, not against who is named in this request.
                            string bsxwYsid = model.bsxw_jcysid;
                            string bsxwJgid = model.bsxw_jcjgid;
                            // In this section, text fields are set to an empty string when their
                            // request key is missing. Most later sections instead keep the stored
                            // value on null.
                            model.n_xygx = requst["n_xygx"] == null ? "" : requst["n_xygx"];
                            model.n_jwhys = requst["n_jwhys"] == null ? "" : requst["n_jwhys"];
                            model.n_zn = requst["n_zn"] == null ? "" : requst["n_zn"];
                            model.n_jws = requst["n_jws"] == null ? "" : requst["n_jws"];
                            model.n_sss = requst["n_sss"] == null ? "" : requst["n_sss"];
                            model.n_sss_mx = requst["n_sss_mx"] == null ? "" : requst["n_sss_mx"];
                            model.n_jzycs = requst["n_jzycs"] == null ? "" : requst["n_jzycs"];
                            model.n_ycshzgx = requst["n_ycshzgx"] == null ? "" : requst["n_ycshzgx"];
                            model.n_xbs = requst["n_xbs"] == null ? "" : requst["n_xbs"];
                            model.n_qksm = requst["n_qksm"] == null ? "" : requst["n_qksm"];
                            model.n_jqhps = requst["n_jqhps"] == null ? "" : requst["n_jqhps"];
                            // Only a non-empty bsxw_jcysid replaces the doctor. The doctor's
                            // display name is then read from bDmxtgldwrydm.GetModel(...).xm for
                            // that id, so id and name change together.
                            if (!string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                model.bsxw_jcysid = requst["bsxw_jcysid"];
                                model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"]) ? model.bsxw_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                            }
                            // A null date key keeps the stored date. A present key goes through
                            // JGeneral.JString.GMTToLocal before the required and range checks
                            // below test model.bsxw_jcrq.
                            model.bsxw_jcrq = requst["bsxw_jcrq"] == null ? model.bsxw_jcrq : JGeneral.JString.GMTToLocal(requst["bsxw_jcrq"]);
                            // A null unit key keeps the stored unit id, which the empty test below
                            // may then replace with the operator's unit.
                            model.bsxw_jcjgid = requst["bsxw_jcjgid"] == null ? model.bsxw_jcjgid : requst["bsxw_jcjgid"];
                            // With no unit id in either the request or the model, the operator's
                            // own unit id and name are used. Otherwise the unit name is looked up,
                            // and it stays unchanged if the lookup returns null.
                            if (string.IsNullOrEmpty(model.bsxw_jcjgid))
                            {
                                model.bsxw_jcjgid = currentOperator.dwid;
                                model.bsxw_jcjg = currentOperator.dwmc;
                            }
                            else
                            {
                                OrganizationCode dw = bDmxtgldwdm.GetModel(currentOperator.yhid, model.bsxw_jcjgid);
                                if (dw != null)
                                {
                                    model.bsxw_jcjg = dw.mc;
                                }
                            }
                            model.n_jws_jbmc = requst["n_jws_jbmc"] == null ? "" : requst["n_jws_jbmc"];
                            // The count falls back to DefaultValue.DefaultValueForInt when missing
                            // or empty. A non-numeric value makes Convert.ToInt32 throw
                            // FormatException, which ends the whole method instead of adding to
                            // strmsg.
                            model.n_jws_jsjb_fbcs = requst["n_jws_jsjb_fbcs"] != null && requst["n_jws_jsjb_fbcs"] != "" ? Convert.ToInt32(requst["n_jws_jsjb_fbcs"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            // Unlike the counts, these dates keep the stored value when the key is
                            // missing or empty rather than resetting to a default.
                            model.n_jws_jsjb_fbrq = requst["n_jws_jsjb_fbrq"] != null && requst["n_jws_jsjb_fbrq"] != "" ? JGeneral.JString.GMTToLocal(requst["n_jws_jsjb_fbrq"]) : model.n_jws_jsjb_fbrq;
                            // fyyw keeps its stored value on null, while its neighbours here are
                            // blanked on null.
                            model.fyyw = requst["fyyw"] == null ? model.fyyw : requst["fyyw"];
                            model.shsynl = requst["shsynl"] == null ? "" : requst["shsynl"];
                            model.n_sss_ssrq = requst["n_sss_ssrq"] != null && requst["n_sss_ssrq"] != "" ? JGeneral.JString.GMTToLocal(requst["n_sss_ssrq"]) : model.n_sss_ssrq;
                            // Example: n_zn_n "2" stores 2, while "" or a missing key stores
                            // DefaultValue.DefaultValueForInt. So a count cannot be left at its
                            // stored value by omitting the key.
                            model.n_zn_n = requst["n_zn_n"] != null && requst["n_zn_n"] != "" ? Convert.ToInt32(requst["n_zn_n"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            model.n_zn_v = requst["n_zn_v"] != null && requst["n_zn_v"] != "" ? Convert.ToInt32(requst["n_zn_v"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            model.ycxjb_zn = requst["ycxjb_zn"] == null ? "" : requst["ycxjb_zn"];
                            model.n_xygx_qt = requst["n_xygx_qt"] == null ? "" : requst["n_xygx_qt"];
                            model.ycxjb_zn_mc = requst["ycxjb_zn_mc"] == null ? "" : requst["ycxjb_zn_mc"];
                            //必填项
                            if (model.bsxw_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "询问日期不能为空!";
                            }
                            // These required checks read the raw request keys, not the model. A
                            // unit that was filled from the operator above still produces a
                            // message when bsxw_jcjgid is sent empty or missing, and a stored
                            // doctor does not satisfy the doctor check.
                            if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                            {
                                strmsg += "询问机构不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                strmsg += "询问医生不能为空!";
                            }
                            // In this section a date later than DateTime.Now fails and a date
                            // equal to now passes. The other sections use the negated "Now greater
                            // than date" form, which also rejects a date equal to now.
                            if (DateTime.Compare(DateTime.Now, model.bsxw_jcrq) < 0)
                            {
                                strmsg += "询问日期不能大于当前日期!";
                            }
                            //同一天只有一次病史询问数据相关检查
                            if (!model.bsxw_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                // Runs only when bsxw_hqbj is still false and no message has been
                                // gathered yet in this call. The filter passes n_grid and daid
                                // through EscapeSqlLiteral and adds the date as
                                // DateTime.ToString() text. It looks for another record of this
                                // person with the same date and the flag set, and any hit adds a
                                // message.
                                List<ExamRecord> bsxwndata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_hqbj=1  ");
                                if (bsxwndata.Count > 0)
                                {
                                    strmsg += "该人员当日已有病史询问记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.bsxw_hqbj)
                            {
                                // For a section already marked done, the save is treated as an
                                // edit. The stored unit captured earlier goes to checkGxdw, and
                                // the stored doctor must equal the operator's ryid. The two checks
                                // add messages independently, so one failing edit can add both.
                                if (!bLoginCzy.checkGxdw(currentOperator, bsxwJgid))
                                {
                                    strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                                }
                                if (currentOperator.ryid != bsxwYsid)
                                {
                                    strmsg += "非本操作员录入病史询问数据，不能修改！";
                                }
                            }
                            // The flag is set even when strmsg already holds messages, so the
                            // returned model carries it either way and strmsg is the only
                            // validation signal. If "bsxw" appears twice in syyw, the second pass
                            // sees the flag, skips the same-day query, and runs the ownership
                            // checks against values set by the first pass.
                            model.bsxw_hqbj = true;
                        }
                        else
                        {
                            // The continue only moves on to the next code. Each code matches a
                            // single block, so skipping the remaining tests has no other effect.
                            continue;
                        }
                    }
                    if (syyws[i] == "tgjc")
                    {
                        // Same entry rule as bsxw, using the stored tgjc_jcysid. In this section
                        // every text field keeps its stored value when its key is null.
                        if (dqyw == "tgjc" || currentOperator.ryid == model.tgjc_jcysid)
                        {
                            model.sg = requst["sg"] == null ? model.sg : requst["sg"];
                            model.tz = requst["tz"] == null ? model.tz : requst["tz"];
                            model.tzzs = requst["tzzs"] == null ? model.tzzs : requst["tzzs"];
                            // Byte fields take Convert.ToByte of the request text and fall back to
                            // DefaultValue.DefaultValueForByte when empty. Text outside 0 to 255,
                            // such as "300", throws OverflowException, and non-numeric text throws
                            // FormatException.
                            if (!string.IsNullOrEmpty(requst["xy1"]))
                            {
                                model.xy1 = Convert.ToByte(requst["xy1"]);
                            }
                            else
                            {
                                model.xy1 = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["xy2"]))
                            {
                                model.xy2 = Convert.ToByte(requst["xy2"]);
                            }
                            else
                            {
                                model.xy2 = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.jszt = requst["jszt"] == null ? model.jszt : requst["jszt"];
                            model.jszt_yc = requst["jszt_yc"] == null ? model.jszt_yc : requst["jszt_yc"];
                            model.tstt = requst["tstt"] == null ? model.tstt : requst["tstt"];
                            model.tstt_yc = requst["tstt_yc"] == null ? model.tstt_yc : requst["tstt_yc"];
                            model.wg = requst["wg"] == null ? model.wg : requst["wg"];
                            model.wg_yc = requst["wg_yc"] == null ? model.wg_yc : requst["wg_yc"];
                            model.tsmr = requst["tsmr"] == null ? model.tsmr : requst["tsmr"];
                            model.tsmr_yc = requst["tsmr_yc"] == null ? model.tsmr_yc : requst["tsmr_yc"];
                            model.pf = requst["pf"] == null ? model.pf : requst["pf"];
                            model.pf_yc = requst["pf_yc"] == null ? model.pf_yc : requst["pf_yc"];
                            model.jzx = requst["jzx"] == null ? model.jzx : requst["jzx"];
                            model.jzx_yc = requst["jzx_yc"] == null ? model.jzx_yc : requst["jzx_yc"];
                            model.zy = requst["zy"] == null ? model.zy : requst["zy"];
                            model.zy_yc = requst["zy_yc"] == null ? model.zy_yc : requst["zy_yc"];
                            model.fei = requst["fei"] == null ? model.fei : requst["fei"];
                            model.fei_yc = requst["fei_yc"] == null ? model.fei_yc : requst["fei_yc"];
                            model.gan = requst["gan"] == null ? model.gan : requst["gan"];
                            model.gan_yc = requst["gan_yc"] == null ? model.gan_yc : requst["gan_yc"];
                            model.szjz = requst["szjz"] == null ? model.szjz : requst["szjz"];
                            model.szjz_yc = requst["szjz_yc"] == null ? model.szjz_yc : requst["szjz_yc"];
                            model.zl = requst["zl"] == null ? model.zl : requst["zl"];
                            model.bsnl = requst["bsnl"] == null ? model.bsnl : requst["bsnl"];
                            // xn is copied without a null guard, so a save without the xn key sets
                            // it to null, unlike the fields around it.
                            model.xn = requst["xn"];
                            // Example: xl "" or a missing key resets xl to the byte default rather
                            // than keeping the stored value.
                            if (!string.IsNullOrEmpty(requst["xl"]))
                            {
                                model.xl = Convert.ToByte(requst["xl"]);
                            }
                            else
                            {
                                model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.slz = requst["slz"] == null ? model.slz : requst["slz"];
                            model.sly = requst["sly"] == null ? model.sly : requst["sly"];
                            // The stored doctor is kept here, before any overwrite, for the
                            // ownership check later in this section.
                            string tgjcYsid = model.tgjc_jcysid;
                            // Only a non-empty tgjc_jcysid replaces the doctor and triggers the
                            // name lookup.
                            if (!string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                            {
                                model.tgjc_jcysid = requst["tgjc_jcysid"];
                                model.tgjc_jcys = string.IsNullOrEmpty(requst["tgjc_jcysid"]) ? model.tgjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tgjc_jcysid"]).xm;
                            }
                            model.tgjc_jcrq = requst["tgjc_jcrq"] == null ? model.tgjc_jcrq : JGeneral.JString.GMTToLocal(requst["tgjc_jcrq"]);
                            //必填项
                            if (model.tgjc_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "体格检查日期不能为空!";
                            }
                            // As in bsxw, the doctor check reads the request key, so a stored
                            // tgjc_jcysid does not satisfy it when the key is omitted.
                            if (string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                            {
                                strmsg += "体格检查医生不能为空!";
                            }
                            // Example: a tgjc_jcrq equal to DateTime.Now gives Compare 0, the
                            // negated test is true, and the message is added. Only a date strictly
                            // earlier than now passes.
                            if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) > 0))
                            {
                                strmsg += "体格检查日期不能大于当前日期!";
                            }
                            //同一天只有一次体格检查数据相关检查
                            if (!model.tgjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query repeats the bsxw pattern with tgjc_jcrq and
                                // tgjc_hqbj. It is skipped when any earlier section in this call
                                // already added a message.
                                List<ExamRecord> tgjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_hqbj=1");
                                if (tgjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有体格检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.tgjc_hqbj)
                            {
                                // Unlike bsxw, the unit check passes model.dwid. At this point
                                // dwid still holds the loaded or passed-in value, because it is
                                // replaced with the operator's unit only after the loop.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)体格检查数据不能修改!";
                                }
                                if (currentOperator.ryid != tgjcYsid)
                                {
                                    strmsg += "非本操作员录入体格检查数据，不能修改！";
                                }
                            }
                            // The flag is set whether or not this section added messages, as in
                            // bsxw.
                            model.tgjc_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "nkjc")
                    {
                        // Entry rule as before, using the stored nkjc_jcysid. Text fields keep
                        // their stored values on null, and the four byte fields below reset to the
                        // byte default when empty.
                        if (dqyw == "nkjc" || currentOperator.ryid == model.nkjc_jcysid)
                        {
                            model.hj = requst["hj"] == null ? model.hj : requst["hj"];
                            model.bp = requst["bp"] == null ? model.bp : requst["bp"];
                            model.ym = requst["ym"] == null ? model.ym : requst["ym"];
                            model.yinj = requst["yinj"] == null ? model.yinj : requst["yinj"];
                            model.gw = requst["gw"] == null ? model.gw : requst["gw"];
                            if (!string.IsNullOrEmpty(requst["tjz"]))
                            {
                                model.tjz = Convert.ToByte(requst["tjz"]);
                            }
                            else
                            {
                                model.tjz = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["tjy"]))
                            {
                                model.tjy = Convert.ToByte(requst["tjy"]);
                            }
                            else
                            {
                                model.tjy = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["jjz"]))
                            {
                                model.jjz = Convert.ToByte(requst["jjz"]);
                            }
                            else
                            {
                                model.jjz = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["jjy"]))
                            {
                                model.jjy = Convert.ToByte(requst["jjy"]);
                            }
                            else
                            {
                                model.jjy = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.fg = requst["fg"] == null ? model.fg : requst["fg"];
                            model.jsjmqz = requst["jsjmqz"] == null ? model.jsjmqz : requst["jsjmqz"];
                            model.bw = requst["bw"] == null ? model.bw : requst["bw"];
                            model.cd = requst["cd"] == null ? model.cd : requst["cd"];
                            model.ndxl = requst["ndxl"] == null ? model.ndxl : requst["ndxl"];
                            model.qtnkjc = requst["qtnkjc"] == null ? model.qtnkjc : requst["qtnkjc"];
                            string nkjcYsid = model.nkjc_jcysid;
                            // Here the test is only for null. A present but empty nkjc_jcysid sets
                            // the id to "" and keeps the old name, and the required-doctor check
                            // below then reports it.
                            if (requst["nkjc_jcysid"] != null)
                            {
                                model.nkjc_jcysid = requst["nkjc_jcysid"];
                                model.nkjc_jcys = string.IsNullOrEmpty(requst["nkjc_jcysid"]) ? model.nkjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["nkjc_jcysid"]).xm;
                            }
                            // A present nkjc_jcrq key is always converted, including an empty one.
                            // A null key keeps the stored date.
                            model.nkjc_jcrq = requst["nkjc_jcrq"] == null ? model.nkjc_jcrq : JGeneral.JString.GMTToLocal(requst["nkjc_jcrq"]);
                            model.fg_z = requst["fg_z"] == null ? model.fg_z : requst["fg_z"];
                            model.fg_z_yc = requst["fg_z_yc"] == null ? model.fg_z_yc : requst["fg_z_yc"];
                            model.fg_y = requst["fg_y"] == null ? model.fg_y : requst["fg_y"];
                            model.fg_y_yc = requst["fg_y_yc"] == null ? model.fg_y_yc : requst["fg_y_yc"];
                            model.gwz = requst["gwz"] == null ? model.gwz : requst["gwz"];
                            model.gwy = requst["gwy"] == null ? model.gwy : requst["gwy"];
                            model.jsjmqz_z = requst["jsjmqz_z"] == null ? model.jsjmqz_z : requst["jsjmqz_z"];
                            model.jsjmqz_y = requst["jsjmqz_y"] == null ? model.jsjmqz_y : requst["jsjmqz_y"];
                            //必填项
                            if (model.nkjc_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "男科检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["nkjc_jcysid"]))
                            {
                                strmsg += "男科检查医生不能为空!";
                            }
                            // A date equal to or later than DateTime.Now adds the message. A date
                            // one second earlier passes.
                            if (!(DateTime.Compare(DateTime.Now, model.nkjc_jcrq) > 0))
                            {
                                strmsg += "男科检查日期不能大于当前日期!";
                            }
                            //同一天只有一次男科检查数据相关检查
                            if (!model.nkjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query uses nkjc_jcrq and nkjc_hqbj and runs only
                                // while strmsg is empty.
                                List<ExamRecord> nkjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and nkjc_jcrq='" + model.nkjc_jcrq.ToString() + "' and nkjc_hqbj=1");
                                if (nkjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有男科检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.nkjc_hqbj)
                            {
                                // The unit check uses model.dwid and the doctor check uses the id
                                // captured before the overwrite, so whoever first entered this
                                // section is the only one who passes.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)男科检查数据不能修改!";
                                }
                                if (currentOperator.ryid != nkjcYsid)
                                {
                                    strmsg += "非本操作员录入男科检查数据，不能修改！";
                                }
                            }
                            model.nkjc_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "sysjc")
                    {
                        // Entry rule as before, using the stored sys_jcysid.
                        if (dqyw == "sysjc" || currentOperator.ryid == model.sys_jcysid)
                        {
                            // Every field in this block is copied without a null guard, so each
                            // key missing from the request clears its field. A save of this
                            // section needs to send the whole set to keep the existing values.
                            model.xbts = requst["xbts"];
                            model.xbts_yc = requst["xbts_yc"];
                            model.kyfjh = requst["kyfjh"];
                            model.kyfjh_yc = requst["kyfjh_yc"];
                            model.xcg = requst["xcg"];
                            model.xcg_yc = requst["xcg_yc"];
                            model.dzh_px = requst["dzh_px"];
                            model.dzhpx_yc = requst["dzhpx_yc"];
                            model.ncg = requst["ncg"];
                            model.ncg_yc = requst["ncg_yc"];
                            model.zam = requst["zam"];
                            model.zam_yc = requst["zam_yc"];
                            model.lqjjc = requst["lqjjc"];
                            model.lqjjc_yc = requst["lqjjc_yc"];
                            model.jsjb = requst["jsjb"];
                            model.jsjb_yc = requst["jsjb_yc"];
                            model.mdzx = requst["mdzx"];
                            model.mdscjg = requst["mdscjg"];
                            model.hivzx = requst["hivzx"];
                            model.hivscjg = requst["hivscjg"];
                            model.ygbmky_zx = requst["ygbmky_zx"];
                            model.ygbmky_jg = requst["ygbmky_jg"];
                            model.ygbmkt_jg = requst["ygbmkt_jg"];
                            model.ygeky_jg = requst["ygeky_jg"];
                            model.ygykt_jg = requst["ygykt_jg"];
                            model.yghxktjg = requst["yghxktjg"];
                            model.ygbmxdz = requst["ygbmxdz"];
                            model.kycxjb = requst["kycxjb"];
                            model.qtjcyc = requst["qtjcyc"];
                            // The stored doctor is captured before the request may replace it.
                            string sysYsid = model.sys_jcysid;
                            // A null test only, as in nkjc, so an empty id blanks sys_jcysid and
                            // keeps sys_jcys.
                            if (requst["sys_jcysid"] != null)
                            {
                                model.sys_jcysid = requst["sys_jcysid"];
                                model.sys_jcys = string.IsNullOrEmpty(requst["sys_jcysid"]) ? model.sys_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sys_jcysid"]).xm;
                            }
                            model.sys_jcrq = requst["sys_jcrq"] == null ? model.sys_jcrq : JGeneral.JString.GMTToLocal(requst["sys_jcrq"]);
                            //必填项
                            if (model.sys_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "实验室检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["sys_jcysid"]))
                            {
                                strmsg += "实验室检查医生不能为空!";
                            }
                            // Same strict before-now rule as tgjc and nkjc.
                            if (!(DateTime.Compare(DateTime.Now, model.sys_jcrq) > 0))
                            {
                                strmsg += "实验室检查日期不能大于当前日期!";
                            }
                            //同一天只有一次实验室检查数据相关检查
                            if (!model.sysjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query uses sys_jcrq and sysjc_hqbj. Note the flag
                                // name sysjc_hqbj differs from the sys_ prefix of the date and
                                // doctor fields.
                                List<ExamRecord> symdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and sys_jcrq='" + model.sys_jcrq.ToString() + "' and sysjc_hqbj=1");
                                if (symdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有实验室检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.sysjc_hqbj)
                            {
                                // Edit rights use model.dwid and the captured sysYsid, as in the
                                // previous two sections.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)实验室检查数据不能修改!";
                                }
                                if (currentOperator.ryid != sysYsid)
                                {
                                    strmsg += "非本操作员录入实验室检查数据，不能修改！";
                                }
                            }
                            model.sysjc_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "jcxx")
                    {
                        // The jcxx section has no own date field prefix. It uses jcrq, jcysid and
                        // jcxx_hqbj, and its entry test compares with the stored jcysid.
                        if (dqyw == "jcxx" || currentOperator.ryid == model.jcysid)
                        {
                            // These text fields keep their stored values on null. The required
                            // checks below read the model, so a stored value counts as filled.
                            model.jcjg = requst["jcjg"] == null ? model.jcjg : requst["jcjg"];
                            model.jcjg_qt = requst["jcjg_qt"] == null ? model.jcjg_qt : requst["jcjg_qt"];
                            model.hqwszx = requst["hqwszx"] == null ? model.hqwszx : requst["hqwszx"];
                            model.zxzdjg = requst["zxzdjg"] == null ? model.zxzdjg : requst["zxzdjg"];
                            model.yxyj = requst["yxyj"] == null ? model.yxyj : requst["yxyj"];
                            // An empty or missing jcjgid falls back to the operator's unit. A
                            // given id is stored and its name looked up, and the old name is kept
                            // if the lookup returns null.
                            if (string.IsNullOrEmpty(requst["jcjgid"]))
                            {
                                model.jcjgid = currentOperator.dwid;
                                model.jcjgmc = currentOperator.dwmc;
                            }
                            else
                            {
                                model.jcjgid = requst["jcjgid"];
                                OrganizationCode dw = bDmxtgldwdm.GetModel(currentOperator.yhid, model.jcjgid);
                                if (dw != null)
                                {
                                    model.jcjgmc = dw.mc;
                                }
                            }
                            // The stored doctor is captured before the request or the operator
                            // default below replaces it.
                            string jcxxYsid = model.jcysid;
                            // A missing jcysid sets the doctor to the operator (ryid and xm). So
                            // the required-doctor check below fires only when the key is sent
                            // empty, which stores "" and keeps the old name.
                            if (requst["jcysid"] != null)
                            {
                                model.jcysid = requst["jcysid"];
                                model.jcys = string.IsNullOrEmpty(requst["jcysid"]) ? model.jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["jcysid"]).xm;
                            }
                            else
                            {
                                model.jcysid = currentOperator.ryid;
                                model.jcys = currentOperator.xm;
                            }
                            model.jcrq = requst["jcrq"] == null ? model.jcrq : JGeneral.JString.GMTToLocal(requst["jcrq"]);
                            model.zz = requst["zz"] == null ? model.zz : requst["zz"];
                            // Same fallback as jcjgid: a non-empty zzjgid is looked up by name,
                            // otherwise the operator's unit is stored.
                            if (!string.IsNullOrEmpty(requst["zzjgid"]))
                            {
                                model.zzjgid = requst["zzjgid"];
                                OrganizationCode dw = bDmxtgldwdm.GetModel(currentOperator.yhid, model.zzjgid);
                                if (dw != null)
                                {
                                    model.zzjgmc = dw.mc;
                                }
                            }
                            else
                            {
                                model.zzjgid = currentOperator.dwid;
                                model.zzjgmc = currentOperator.dwmc;
                            }
                            // Both zzrq and qfsj keep their stored values on a null key and are
                            // converted with GMTToLocal when present.
                            model.zzrq = requst["zzrq"] == null ? model.zzrq : JGeneral.JString.GMTToLocal(requst["zzrq"]);
                            model.jbzd = requst["jbzd"] == null ? model.jbzd : requst["jbzd"];
                            model.bcbs = requst["bcbs"] == null ? model.bcbs : requst["bcbs"];
                            model.jyb_jcjy = requst["jyb_jcjy"] == null ? model.jyb_jcjy : requst["jyb_jcjy"];
                            model.jyjcxm = requst["jyjcxm"] == null ? model.jyjcxm : requst["jyjcxm"];
                            model.jyjc_td = requst["jyjc_td"] == null ? model.jyjc_td : requst["jyjc_td"];
                            model.qfyxzm = requst["qfyxzm"] == null ? model.qfyxzm : requst["qfyxzm"];
                            model.qfsj = requst["qfsj"] == null ? model.qfsj : JGeneral.JString.GMTToLocal(requst["qfsj"]);
                            //必填项
                            if (string.IsNullOrEmpty(model.jcjg))
                            {
                                // Unlike the earlier sections, all required checks in this section
                                // test model values, so values kept from the stored record or set
                                // by the defaults above count as present.
                                strmsg += "检查结果不能为空!";
                            }
                            if (string.IsNullOrEmpty(model.hqwszx))
                            {
                                strmsg += "婚前卫生咨询不能为空!";
                            }
                            if (string.IsNullOrEmpty(model.zxzdjg))
                            {
                                strmsg += "咨询诊断结果不能为空!";
                            }
                            if (string.IsNullOrEmpty(model.yxyj))
                            {
                                strmsg += "医学意见不能为空!";
                            }
                            if (model.jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(model.jcjgid))
                            {
                                strmsg += "检查机构不能为空!";
                            }
                            if (string.IsNullOrEmpty(model.jcysid))
                            {
                                strmsg += "检查医生不能为空!";
                            }
                            // Example: jcrq set to now fails, and jcrq an hour earlier passes.
                            if (!(DateTime.Compare(DateTime.Now, model.jcrq) > 0))
                            {
                                strmsg += "检查日期不能大于当前日期!";
                            }
                            // zzrq gets the same strict before-now test as jcrq.
                            if (!(DateTime.Compare(DateTime.Now, model.zzrq) > 0))
                            {
                                strmsg += "转诊日期不能大于当前日期!";
                            }
                            // yyrq is never set in this method; it is checked as loaded or passed
                            // in. The test is against DateTime.Today, the start of today, so a
                            // yyrq at 09:00 today passes and any time yesterday fails. The null
                            // date skips the test.
                            if (model.yyrq != DefaultValue.DefaultValueForNullDate && DateTime.Compare(DateTime.Today, model.yyrq) > 0)
                            {
                                strmsg += "预约日期不能小于当前日期!";
                            }
                            //同一天只有一次检查信息相关检查
                            if (!model.jcxx_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query uses jcrq and jcxx_hqbj, following the same
                                // pattern as the other sections.
                                List<ExamRecord> jcxxdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and jcrq='" + model.jcrq.ToString() + "' and jcxx_hqbj=1");
                                if (jcxxdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有检查信息记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.jcxx_hqbj)
                            {
                                // Edit rights use model.dwid and the doctor captured before the
                                // request or operator default overwrote jcysid.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)检查数据不能修改!";
                                }
                                if (currentOperator.ryid != jcxxYsid)
                                {
                                    strmsg += "非本操作员录入检查数据，不能修改！";
                                }
                            }
                            // The flag is set here as in the other sections, regardless of
                            // messages.
                            model.jcxx_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                //向他检列表插入数据
                if (requst["hqwszx"] != null)
                {
                    insetTjfxywData(model.daid, "男", "hqbj", "hqwszx", true, false);
                }
            }
            else if (model.jclx == "孕优")
            {
                //病史询问
                for (int i = 0; i < syyws.Length; i++)
                {
                    // The "孕优" branch handles only bsxw, tgjc, nkjc and sysjc, so a "jcxx" code is
                    // ignored here. Its sections use the *_yqys flags instead of *_hqbj, so the
                    // two exam types track completion separately on one record.
                    if (syyws[i] == "bsxw")
                    {

                        // Same entry rule as the "婚检" bsxw section, using the shared bsxw_jcysid
                        // field.
                        if (dqyw == "bsxw" || currentOperator.ryid == model.bsxw_jcysid)
                        {
                            // These four fields are copied without null guards and cleared when
                            // absent. The rest of this block keeps stored values on null.
                            model.n_chb = requst["n_chb"];
                            model.n_chb_qt = requst["n_chb_qt"];
                            model.n_csqx = requst["n_csqx"];
                            model.n_csqx_jtbm = requst["n_csqx_jtbm"];
                            model.nkjb = requst["nkjb"] == null ? model.nkjb : requst["nkjb"];
                            model.nkjb_qt = requst["nkjb_qt"] == null ? model.nkjb_qt : requst["nkjb_qt"];
                            model.fyyw = requst["fyyw"] == null ? model.fyyw : requst["fyyw"];
                            model.fyyw_qt = requst["fyyw_qt"] == null ? model.fyyw_qt : requst["fyyw_qt"];
                            model.zsym = requst["zsym"] == null ? model.zsym : requst["zsym"];
                            model.zsym_qt = requst["zsym_qt"] == null ? model.zsym_qt : requst["zsym_qt"];
                            model.jsrl = requst["jsrl"] == null ? model.jsrl : requst["jsrl"];
                            model.yssc = requst["yssc"] == null ? model.yssc : requst["yssc"];
                            model.sysrsh = requst["sysrsh"] == null ? model.sysrsh : requst["sysrsh"];
                            model.xy = requst["xy"] == null ? model.xy : requst["xy"];
                            model.xyzs = requst["xyzs"] == null ? model.xyzs : requst["xyzs"];
                            model.bdxy = requst["bdxy"] == null ? model.bdxy : requst["bdxy"];
                            model.bdxyfz = requst["bdxyfz"] == null ? model.bdxyfz : requst["bdxyfz"];
                            model.yj = requst["yj"] == null ? model.yj : requst["yj"];
                            model.yjl = requst["yjl"] == null ? model.yjl : requst["yjl"];
                            model.sydp = requst["sydp"] == null ? model.sydp : requst["sydp"];
                            model.dpmc = requst["dpmc"] == null ? model.dpmc : requst["dpmc"];
                            model.hjys = requst["hjys"] == null ? model.hjys : requst["hjys"];
                            model.hjys_qt = requst["hjys_qt"] == null ? model.hjys_qt : requst["hjys_qt"];
                            model.gzyl = requst["gzyl"] == null ? model.gzyl : requst["gzyl"];
                            model.tsgx = requst["tsgx"] == null ? model.tsgx : requst["tsgx"];
                            model.jjyl = requst["jjyl"] == null ? model.jjyl : requst["jjyl"];
                            model.hyzb = requst["hyzb"] == null ? model.hyzb : requst["hyzb"];
                            // The stored doctor and unit are captured before overwrite, and the
                            // unit check later uses this captured unit, not model.dwid.
                            string bsxwYsid = model.bsxw_jcysid;
                            string bsxwJgid = model.bsxw_jcjgid;
                            // A null test only: an empty bsxw_jcysid blanks the id and keeps the
                            // old name, and the request-based required check below then adds a
                            // message.
                            if (requst["bsxw_jcysid"] != null)
                            {
                                model.bsxw_jcysid = requst["bsxw_jcysid"];
                                model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"]) ? model.bsxw_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                            }
                            // The date changes only for a non-empty key. A missing or empty key
                            // keeps the stored date, which the required check then tests.
                            if (!string.IsNullOrEmpty(requst["bsxw_jcrq"]))
                            {
                                model.bsxw_jcrq = JGeneral.JString.GMTToLocal(requst["bsxw_jcrq"]);
                            }
                            model.bsxw_jcjgid = requst["bsxw_jcjgid"] == null ? model.bsxw_jcjgid : requst["bsxw_jcjgid"];
                            if (string.IsNullOrEmpty(model.bsxw_jcjgid))
                            {
                                model.bsxw_jcjgid = currentOperator.dwid;
                                model.bsxw_jcjg = currentOperator.dwmc;
                            }
                            else
                            {
                                OrganizationCode dw = bDmxtgldwdm.GetModel(currentOperator.yhid, model.bsxw_jcjgid);
                                if (dw != null)
                                {
                                    model.bsxw_jcjg = dw.mc;
                                }
                            }
                            //必填项
                            if (model.bsxw_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "询问日期不能为空!";
                            }
                            // As in the other bsxw section, unit and doctor are required in the
                            // request itself, even though the unit was defaulted from the operator
                            // above.
                            if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                            {
                                strmsg += "询问机构不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                strmsg += "询问医生不能为空!";
                            }
                            // Unlike the "婚检" bsxw section, a date equal to DateTime.Now is
                            // rejected here.
                            if (!(DateTime.Compare(DateTime.Now, model.bsxw_jcrq) > 0))
                            {
                                strmsg += "询问日期不能大于当前日期!";
                            }
                            //同一天只有一次病史询问数据相关检查
                            if (!model.bsxw_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query is keyed on bsxw_yqys, so a "婚检" history
                                // record on the same date does not block it.
                                List<ExamRecord> bsxwndata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_yqys=1  ");
                                if (bsxwndata.Count > 0)
                                {
                                    strmsg += "该人员当日已有病史询问记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.bsxw_yqys)
                            {
                                // The captured unit goes to checkGxdw, and the captured doctor
                                // must equal the operator's ryid.
                                if (!bLoginCzy.checkGxdw(currentOperator, bsxwJgid))
                                {
                                    strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                                }
                                if (currentOperator.ryid != bsxwYsid)
                                {
                                    strmsg += "非本操作员录入病史询问数据，不能修改！";
                                }
                            }
                            // The flag is set regardless of messages, as in every section.
                            model.bsxw_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "tgjc")
                    {
                        // Same field copying as the "婚检" tgjc section, with two differences: a
                        // null-only test on tgjc_jcysid, and a date that changes only when
                        // non-empty.
                        if (dqyw == "tgjc" || currentOperator.ryid == model.tgjc_jcysid)
                        {
                            model.sg = requst["sg"] == null ? model.sg : requst["sg"];
                            model.tz = requst["tz"] == null ? model.tz : requst["tz"];
                            model.tzzs = requst["tzzs"] == null ? model.tzzs : requst["tzzs"];
                            if (!string.IsNullOrEmpty(requst["xy1"]))
                            {
                                model.xy1 = Convert.ToByte(requst["xy1"]);
                            }
                            else
                            {
                                model.xy1 = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["xy2"]))
                            {
                                model.xy2 = Convert.ToByte(requst["xy2"]);
                            }
                            else
                            {
                                model.xy2 = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.jszt = requst["jszt"] == null ? model.jszt : requst["jszt"];
                            model.jszt_yc = requst["jszt_yc"] == null ? model.jszt_yc : requst["jszt_yc"];
                            model.tstt = requst["tstt"] == null ? model.tstt : requst["tstt"];
                            model.tstt_yc = requst["tstt_yc"] == null ? model.tstt_yc : requst["tstt_yc"];
                            model.wg = requst["wg"] == null ? model.wg : requst["wg"];
                            model.wg_yc = requst["wg_yc"] == null ? model.wg_yc : requst["wg_yc"];
                            model.tsmr = requst["tsmr"] == null ? model.tsmr : requst["tsmr"];
                            model.tsmr_yc = requst["tsmr_yc"] == null ? model.tsmr_yc : requst["tsmr_yc"];
                            model.pf = requst["pf"] == null ? model.pf : requst["pf"];
                            model.pf_yc = requst["pf_yc"] == null ? model.pf_yc : requst["pf_yc"];
                            model.jzx = requst["jzx"] == null ? model.jzx : requst["jzx"];
                            model.jzx_yc = requst["jzx_yc"] == null ? model.jzx_yc : requst["jzx_yc"];
                            model.zy = requst["zy"] == null ? model.zy : requst["zy"];
                            model.zy_yc = requst["zy_yc"] == null ? model.zy_yc : requst["zy_yc"];
                            model.fei = requst["fei"] == null ? model.fei : requst["fei"];
                            model.fei_yc = requst["fei_yc"] == null ? model.fei_yc : requst["fei_yc"];
                            model.gan = requst["gan"] == null ? model.gan : requst["gan"];
                            model.gan_yc = requst["gan_yc"] == null ? model.gan_yc : requst["gan_yc"];
                            model.szjz = requst["szjz"] == null ? model.szjz : requst["szjz"];
                            model.szjz_yc = requst["szjz_yc"] == null ? model.szjz_yc : requst["szjz_yc"];
                            model.zl = requst["zl"] == null ? model.zl : requst["zl"];
                            model.bsnl = requst["bsnl"] == null ? model.bsnl : requst["bsnl"];
                            // xn again has no null guard and is cleared when absent.
                            model.xn = requst["xn"];
                            if (!string.IsNullOrEmpty(requst["xl"]))
                            {
                                model.xl = Convert.ToByte(requst["xl"]);
                            }
                            else
                            {
                                model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.slz = requst["slz"] == null ? model.slz : requst["slz"];
                            model.sly = requst["sly"] == null ? model.sly : requst["sly"];
                            string tgjcYsid = model.tgjc_jcysid;
                            // An empty tgjc_jcysid blanks the id and keeps the name.
                            if (requst["tgjc_jcysid"] != null)
                            {
                                model.tgjc_jcysid = requst["tgjc_jcysid"];
                                model.tgjc_jcys = string.IsNullOrEmpty(requst["tgjc_jcysid"]) ? model.tgjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tgjc_jcysid"]).xm;
                            }
                            if (!string.IsNullOrEmpty(requst["tgjc_jcrq"]))
                            {
                                model.tgjc_jcrq = JGeneral.JString.GMTToLocal(requst["tgjc_jcrq"]);
                            }
                            //必填项
                            if (model.tgjc_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "体格检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                            {
                                strmsg += "体格检查医生不能为空!";
                            }
                            // Strict before-now rule: a tgjc_jcrq equal to now fails.
                            if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) > 0))
                            {
                                strmsg += "体格检查日期不能大于当前日期!";
                            }
                            //同一天只有一次体格检查数据相关检查
                            if (!model.tgjc_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query is keyed on tgjc_yqys and runs only while
                                // strmsg is still empty.
                                List<ExamRecord> tgjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_yqys=1");
                                if (tgjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有体格检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.tgjc_yqys)
                            {
                                // Edit rights use model.dwid, which still holds its pre-call value
                                // until the end of the method.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)体格检查数据不能修改!";
                                }
                                if (currentOperator.ryid != tgjcYsid)
                                {
                                    strmsg += "非本操作员录入体格检查数据，不能修改！";
                                }
                            }
                            model.tgjc_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "nkjc")
                    {
                        // Same copying as the "婚检" nkjc section, except the date changes only for
                        // a non-empty nkjc_jcrq.
                        if (dqyw == "nkjc" || currentOperator.ryid == model.nkjc_jcysid)
                        {
                            model.hj = requst["hj"] == null ? model.hj : requst["hj"];
                            model.bp = requst["bp"] == null ? model.bp : requst["bp"];
                            model.ym = requst["ym"] == null ? model.ym : requst["ym"];
                            model.yinj = requst["yinj"] == null ? model.yinj : requst["yinj"];
                            model.gw = requst["gw"] == null ? model.gw : requst["gw"];
                            if (!string.IsNullOrEmpty(requst["tjz"]))
                            {
                                model.tjz = Convert.ToByte(requst["tjz"]);
                            }
                            else
                            {
                                model.tjz = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["tjy"]))
                            {
                                model.tjy = Convert.ToByte(requst["tjy"]);
                            }
                            else
                            {
                                model.tjy = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["jjz"]))
                            {
                                model.jjz = Convert.ToByte(requst["jjz"]);
                            }
                            else
                            {
                                model.jjz = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            if (!string.IsNullOrEmpty(requst["jjy"]))
                            {
                                model.jjy = Convert.ToByte(requst["jjy"]);
                            }
                            else
                            {
                                model.jjy = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.fg = requst["fg"] == null ? model.fg : requst["fg"];
                            model.jsjmqz = requst["jsjmqz"] == null ? model.jsjmqz : requst["jsjmqz"];
                            model.bw = requst["bw"] == null ? model.bw : requst["bw"];
                            model.cd = requst["cd"] == null ? model.cd : requst["cd"];
                            model.ndxl = requst["ndxl"] == null ? model.ndxl : requst["ndxl"];
                            model.qtnkjc = requst["qtnkjc"] == null ? model.qtnkjc : requst["qtnkjc"];
                            string nkjcYsid = model.nkjc_jcysid;
                            if (requst["nkjc_jcysid"] != null)
                            {
                                model.nkjc_jcysid = requst["nkjc_jcysid"];
                                model.nkjc_jcys = string.IsNullOrEmpty(requst["nkjc_jcysid"]) ? model.nkjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["nkjc_jcysid"]).xm;
                            }
                            if (!string.IsNullOrEmpty(requst["nkjc_jcrq"]))
                            {
                                model.nkjc_jcrq = JGeneral.JString.GMTToLocal(requst["nkjc_jcrq"]);
                            }
                            //必填项
                            if (model.nkjc_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "男科检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["nkjc_jcysid"]))
                            {
                                strmsg += "男科检查医生不能为空!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.nkjc_jcrq) > 0))
                            {
                                strmsg += "男科检查日期不能大于当前日期!";
                            }
                            //同一天只有一次男科检查数据相关检查
                            if (!model.nkjc_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query is keyed on nkjc_yqys.
                                List<ExamRecord> nkjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and nkjc_jcrq='" + model.nkjc_jcrq.ToString() + "' and nkjc_yqys=1");
                                if (nkjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有男科检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.nkjc_yqys)
                            {
                                // The unit check uses model.dwid and the doctor check uses the
                                // captured nkjcYsid.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)男科检查数据不能修改!";
                                }
                                if (currentOperator.ryid != nkjcYsid)
                                {
                                    strmsg += "非本操作员录入男科检查数据，不能修改！";
                                }
                            }
                            model.nkjc_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "sysjc")
                    {
                        // This lab section also reports normal/abnormal results through
                        // insetTjfxywData for its own items and for tgjc and nkjc.
                        if (dqyw == "sysjc" || currentOperator.ryid == model.sys_jcysid)
                        {
                            // Text fields keep stored values on null. The two decimal fields below
                            // reset to DefaultValue.DefaultValueForDecimal when empty.
                            model.hbsag = requst["hbsag"] == null ? model.hbsag : requst["hbsag"];
                            model.hbsab = requst["hbsab"] == null ? model.hbsab : requst["hbsab"];
                            model.hbeag = requst["hbeag"] == null ? model.hbeag : requst["hbeag"];
                            model.hbeab = requst["hbeab"] == null ? model.hbeab : requst["hbeab"];
                            model.hbcab = requst["hbcab"] == null ? model.hbcab : requst["hbcab"];
                            // Convert.ToDecimal throws FormatException on non-numeric text, which
                            // ends the method without a strmsg entry.
                            if (!string.IsNullOrEmpty(requst["gbzam"]))
                            {
                                model.gbzam = Convert.ToDecimal(requst["gbzam"]);
                            }
                            else
                            {
                                model.gbzam = eroStandComm.DefaultValue.DefaultValueForDecimal;
                            }
                            if (!string.IsNullOrEmpty(requst["jg"]))
                            {
                                model.jg = Convert.ToDecimal(requst["jg"]);
                            }
                            else
                            {
                                model.jg = eroStandComm.DefaultValue.DefaultValueForDecimal;
                            }
                            model.hivsc = requst["hivsc"] == null ? model.hivsc : requst["hivsc"];
                            model.abo = requst["abo"] == null ? model.abo : requst["abo"];
                            model.rh = requst["rh"] == null ? model.rh : requst["rh"];
                            model.mdlxt = requst["mdlxt"] == null ? model.mdlxt : requst["mdlxt"];
                            model.ncg = requst["ncg"] == null ? model.ncg : requst["ncg"];
                            model.ncg_yc = requst["ncg_yc"] == null ? model.ncg_yc : requst["ncg_yc"];
                            string sysYsid = model.sys_jcysid;
                            if (requst["sys_jcysid"] != null)
                            {
                                model.sys_jcysid = requst["sys_jcysid"];
                                model.sys_jcys = string.IsNullOrEmpty(requst["sys_jcysid"]) ? model.sys_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sys_jcysid"]).xm;
                            }
                            // The date changes only for a non-empty key.
                            if (!string.IsNullOrEmpty(requst["sys_jcrq"]))
                            {
                                model.sys_jcrq = JGeneral.JString.GMTToLocal(requst["sys_jcrq"]);
                            }
                            //向他检列表插入数据
                            if (requst["tgjc_jcysid"] != null)
                            {
                                // The tgjc flags are computed inside this section from the tgjc
                                // values the model holds at this point. If "tgjc" comes after
                                // "sysjc" in syyw, or is not listed, the stored values are used
                                // rather than this request's. The call is made whenever the
                                // tgjc_jcysid key is present.
                                bool bt = true, yc = false;
                                // bt is true only when none of the listed fields is "异常", zl is
                                // null, "未见异常" or "正常", and bsnl is null, "未见异常" or "未查". Example:
                                // wg "异常" gives bt false, yc true. An empty zl also counts as
                                // abnormal because "" is not in its accepted set, while a null
                                // jszt counts as normal.
                                if (model.jszt != "异常" && model.tstt != "异常" && model.wg != "异常" && model.tsmr != "异常" && model.pf != "异常" && model.jzx != "异常" && model.fei != "异常" && model.gan != "异常" && model.szjz != "异常" && (model.zl == null || model.zl == "未见异常" || model.zl == "正常") && (model.bsnl == null || model.bsnl == "未见异常" || model.bsnl == "未查"))
                                {
                                    bt = true;
                                    yc = false;
                                }
                                else
                                {
                                    bt = false;
                                    yc = true;
                                }
                                // Every call here passes daid, "男" and "yqys", followed by an item
                                // code and the two flags, which are always opposite.
                                insetTjfxywData(model.daid, "男", "yqys", "tgjc", bt, yc);
                            }
                            if (requst["nkjc_jcysid"] != null)
                            {
                                bool bt = true, yc = false;
                                // Any of the following marks the result abnormal: hj equal to "无",
                                // bp "过长" or "包茎", gw "附睾" or "小睾", fg "结节", or an ndxl other than
                                // null and "未见异常". A null hj, bp, gw or fg counts as normal.
                                if (model.hj != "无" && model.bp != "过长" && model.bp != "包茎" && model.gw != "附睾" && model.gw != "小睾" && model.fg != "结节" && (model.ndxl == null || model.ndxl == "未见异常"))
                                {
                                    bt = true;
                                    yc = false;
                                }
                                else
                                {
                                    bt = false;
                                    yc = true;
                                }
                                // The nkjc result is reported under the item code "szxt" and is
                                // sent whenever the nkjc_jcysid key is present.
                                insetTjfxywData(model.daid, "男", "yqys", "szxt", bt, yc);
                            }
                            // The four lab results below are sent only when the sys_jcysid key is
                            // present, even as an empty string.
                            if (requst["sys_jcysid"] != null)
                            {
                                //尿常规
                                bool bt = true, yc = false;
                                // A null or empty ncg counts as normal. Any other text except
                                // "未见异常" and "正常" is abnormal.
                                if (!string.IsNullOrEmpty(model.ncg) && model.ncg != "未见异常" && model.ncg != "正常")
                                {
                                    bt = false;
                                    yc = true;
                                }
                                else
                                {
                                    bt = true;
                                    yc = false;
                                }
                                insetTjfxywData(model.daid, "男", "yqys", "ncg", bt, yc);
                                //rh
                                bt = true; yc = false;
                                // Only the exact text "阴性" in rh flags abnormal. The null test
                                // does not change the result, since == with null is already false.
                                if (model.rh != null && model.rh == "阴性")
                                {
                                    bt = false;
                                    yc = true;
                                }
                                else
                                {
                                    bt = true;
                                    yc = false;
                                }
                                // The rh result is reported under the item code "xx".
                                insetTjfxywData(model.daid, "男", "yqys", "xx", bt, yc);
                                //乙肝
                                bt = true; yc = false;
                                // Abnormal when hbsag and hbcab are both "阳性" together with either
                                // hbeag or hbeab "阳性". Example: hbsag, hbeab and hbcab "阳性" with
                                // hbeag "阴性" meets the second clause, giving bt false and yc true.
                                // hbsag "阳性" alone stays normal.
                                if (((model.hbsag != null && model.hbsag == "阳性") && (model.hbeag != null && model.hbeag == "阳性") && (model.hbcab != null && model.hbcab == "阳性")) || ((model.hbsag != null && model.hbsag == "阳性") && (model.hbeab != null && model.hbeab == "阳性") && (model.hbcab != null && model.hbcab == "阳性")))
                                {
                                    bt = false;
                                    yc = true;
                                }
                                else
                                {
                                    bt = true;
                                    yc = false;
                                }
                                insetTjfxywData(model.daid, "男", "yqys", "yg", bt, yc);
                                //梅毒
                                bt = true; yc = false;
                                // Only the exact text "阳性" in mdlxt counts as abnormal.
                                if (model.mdlxt != null && model.mdlxt == "阳性")
                                {
                                    bt = false;
                                    yc = true;
                                }
                                else
                                {
                                    bt = true;
                                    yc = false;
                                }
                                insetTjfxywData(model.daid, "男", "yqys", "md", bt, yc);
                            }
                            //丙谷氨
                            bool tp = true, tpyc = false;
                            // The gbzam and jg flags are computed only when their request keys are
                            // non-empty and do not depend on sys_jcysid. Each is reported in its
                            // own call.
                            if (!string.IsNullOrEmpty(requst["gbzam"]))
                            {
                                // The range is inclusive: 0 and 40 pass, while 40.5, 45 or any
                                // negative value give tp false and tpyc true.
                                if (model.gbzam < 0 || model.gbzam > 40)
                                {
                                    tp = false; tpyc = true;
                                }
                                else
                                {
                                    tp = true; tpyc = false;
                                }
                                insetTjfxywData(model.daid, "男", "yqys", "ggn", tp, tpyc);
                            }
                            // tp and tpyc are reset so the jg result does not inherit the gbzam
                            // outcome.
                            tp = true; tpyc = false;
                            if (!string.IsNullOrEmpty(requst["jg"]))
                            {
                                // Inclusive from 44 to 133: 44 and 133 pass, while 43 or 150 are
                                // flagged abnormal.
                                if (model.jg < 44 || model.jg > 133)
                                {
                                    tp = false; tpyc = true;
                                }
                                else
                                {
                                    tp = true; tpyc = false;
                                }
                                insetTjfxywData(model.daid, "男", "yqys", "sgn", tp, tpyc);
                            }
                            //实验室检查必填
                            if (model.sys_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                // These checks run after the insetTjfxywData calls above, so those
                                // calls are made even when this section then fails its date,
                                // doctor or same-day checks.
                                strmsg += "实验室检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["sys_jcysid"]))
                            {
                                strmsg += "实验室检查医生不能为空!";
                            }
                            // Strict before-now rule, as in the other "孕优" sections.
                            if (!(DateTime.Compare(DateTime.Now, model.sys_jcrq) > 0))
                            {
                                strmsg += "实验室检查日期不能大于当前日期!";
                            }
                            //同一天只有一次实验室检查数据相关检查
                            if (!model.sysjc_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                // The same-day query is keyed on sysjc_yqys and runs only while
                                // strmsg is empty.
                                List<ExamRecord> symdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and sys_jcrq='" + model.sys_jcrq.ToString() + "' and sysjc_yqys=1");
                                if (symdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有实验室检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.sysjc_yqys)
                            {
                                // Edit rights use model.dwid and the captured sysYsid, as in tgjc
                                // and nkjc.
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)实验室检查数据不能修改!";
                                }
                                if (currentOperator.ryid != sysYsid)
                                {
                                    strmsg += "非本操作员录入实验室检查数据，不能修改！";
                                }
                            }
                            // The flag is set regardless of any messages this section added.
                            model.sysjc_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            // Runs for both branches and for any jclx: zt becomes 0, dwid becomes the operator's
            // unit, and last_modified becomes now. Because this follows the loop, every checkGxdw
            // call above saw the record's earlier dwid.
            model.zt = 0;
            model.dwid = currentOperator.dwid;
            model.last_modified = DateTime.Now;
            // When sjid was given, the returned object is the loaded record, not the model
            // argument, so the caller should use the return value.
            return model;
        }
    }
}
