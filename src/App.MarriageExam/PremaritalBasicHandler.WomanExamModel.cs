/*
 * Fills a FemaleHistoryRecord for a female exam from the values read through requst, section by
 * section, and reports rule breaches as text in strmsg instead of throwing. bsxwvWriteModel first
 * takes or reloads the record and stamps identity fields from _jbzl. It then branches on
 * model.jclx: one field set for "婚检", another for "孕优". For each section named in syyw it copies
 * values, checks dates, doctors, same-day duplicates and edit rights, then sets that section's
 * recorded flag. The "孕优" branch also sorts many results into normal or abnormal and passes each
 * verdict to insetTjfxywData. QuoteFilterValue escapes the text placed into the duplicate-lookup
 * filters.
 */
using System;
using System.Collections.Generic;
using JGeneral;
using BusinessLogic;
using DataModels;
using System.Web;
using eroStandComm;

namespace App.MarriageExam
{
    /// <summary>
    ///  婚检孕优业务基础类
    /// </summary>
	public partial class PremaritalBasicHandler : AppInterFace.BzInterFace
    {
        
        /// <summary>
        /// 录入
        /// </summary>
        /// <param name="model"></param>
        /// <param name="strmsg"></param>
        /// <returns></returns>
        public FemaleHistoryRecord bsxwvWriteModel(FemaleHistoryRecord model, PremaritalBasicRecord _jbzl,out string strmsg)
        {
            #region 初始化。
            // When the request carries a sjid, the record loaded for that id, scoped to the
            // operator's yhid, replaces the model the caller passed in. Edits therefore start from
            // stored values. Without sjid the caller's model is filled in as it stands. The many
            // "null keeps the old value" assignments below depend on this: on an edit, every field
            // the request omits keeps the content loaded here.
            if (!string.IsNullOrEmpty(requst["sjid"]))
            {

                model = bSjhjyybsxwv.GetModel(currentOperator.yhid, requst["sjid"]);
                
            }
            // The identity fields are always overwritten from the operator and from _jbzl,
            // whatever the loaded or passed model held. The grid and daid that the same-day
            // duplicate filters use further down are therefore always those of _jbzl.
            model.yhid = currentOperator.yhid;
            model.grid = _jbzl.grid;
            model.daid = _jbzl.daid;
            // jclx comes straight from the request and selects the branch below. Any other value,
            // including null, skips every section. Only the final status, unit and timestamp
            // stamps at the end of the method are then applied.
            model.jclx = requst["jclx"];
            // dqyw names the section the operator is saving now. syyw lists every section sent
            // with the form, separated by commas; "bsxw,tgjc" gives two passes of the loop below.
            // If the syyw value is null, Split throws NullReferenceException before any section is
            // read.
            string dqyw = requst["dqyw"];
            // strmsg starts empty and only ever grows; each check in each section appends to it.
            // The same-day duplicate lookups run only while it is still empty. So a message from a
            // section earlier in syyw stops the duplicate checks of every later section.
            strmsg = string.Empty;
            string[] syyw = requst["syyw"].Split(',');
            #endregion
            // The "婚检" branch walks syyw in order. Each recognised name is handled once per
            // occurrence, and names that match none of the else-if tests are ignored without a
            // message. The section flags used here all end in _hqbj.
            if (model.jclx == "婚检")
            {
                for (int i = 0; i < syyw.Length; i++)
                {
                    // Each section below follows the same order: a gate, copying of fields,
                    // doctor, organisation and date, validation, the duplicate check, the
                    // edit-rights check, and finally setting the section flag.
                    if (syyw[i] == "bsxw")
                    {
                        // The gate lets a section through when it is the current one. It also lets
                        // it through when the operator is the doctor recorded for it. Example:
                        // dqyw is "tgjc" and bsxw_jcysid equals the operator's ryid; bsxw is then
                        // re-read and re-validated too. With a different doctor, bsxw is skipped
                        // and left exactly as loaded.
                        if (dqyw != "bsxw" && currentOperator.ryid != model.bsxw_jcysid)
                        {
                            continue;
                        }
                        // These five fields are assigned directly. A key missing from the request
                        // therefore becomes null in the model instead of keeping the stored text.
                        // They differ from the guarded fields that follow.
                        model.xygx = requst["xygx"];
                        model.jws = requst["jws"];
                        model.xbs = requst["xbs"];
                        model.qksm=requst["qksm"];
                        model.sss = requst["sss"];
                        #region 月经史
                        // Guarded pattern: a null request value keeps the model's current value,
                        // while any present value overwrites it, even an empty string.
                        // Convert.ToString on a string returns the same text, so no conversion
                        // takes place.
                        model.cc=requst["cc"]==null?model.cc:Convert.ToString(requst["cc"]);
                        model.jq = requst["jq"] == null ? model.jq : Convert.ToString(requst["jq"]);
                        model.jq2 = requst["jq2"] == null ? model.jq2 : Convert.ToString(requst["jq2"]);
                        model.zq=requst["zq"]==null?model.zq:Convert.ToString(requst["zq"]);                   
                        model.zq2 = requst["zq2"] == null ? model.zq2 : Convert.ToString(requst["zq2"]);                   
                        model.yuejl = requst["yuejl"] == null ? model.yuejl : Convert.ToString(requst["yuejl"]);
                        model.tj = requst["tj"] == null ? model.tj : Convert.ToString(requst["tj"]);
                        // Dates pass through JString.GMTToLocal only when the key is present; an
                        // absent key keeps the stored date. jwhys and zns on the next lines are
                        // direct assignments and become null when absent.
                        model.mcfmrq = requst["mcfmrq"] == null ? model.mcfmrq : JString.GMTToLocal(requst["mcfmrq"]);                    
                        model.jwhys =requst["jwhys"];
                        model.zns = requst["zns"];
                        model.cjhy = requst["cjhy"] == null ? model.cjhy : Convert.ToString(requst["cjhy"]);
                        #endregion
                        #region 孕产次
                        // The pregnancy counts are kept as text with no numeric check. For
                        // example, "2" and "two" are both stored as sent.
                        model.hycs = requst["hycs"] == null ? model.hycs : Convert.ToString(requst["hycs"]);
                        model.hccs = requst["hccs"] == null ? model.hccs : Convert.ToString(requst["hccs"]);
                        model.zyhc=requst["zyhc"]==null?model.zyhc:Convert.ToString(requst["zyhc"]);
                        model.zc=requst["zc"]==null?model.zc:Convert.ToString(requst["zc"]);
                        model.stsc=requst["stsc"]==null?model.stsc:Convert.ToString(requst["stsc"]);
                        model.zrlc=requst["zrlc"]==null?model.zrlc:Convert.ToString(requst["zrlc"]);
                        model.rglc = requst["rglc"] == null ? model.rglc : Convert.ToString(requst["rglc"]);
                        // jzycs, ycshzgx and jqhps are assigned directly, so a request without
                        // them clears them to null.
                        model.jzycs = requst["jzycs"];
                        #endregion
                        #region 疾病（传染病史和技能描述）
                        model.ycshzgx=requst["ycshzgx"];
                        model.jqhps=requst["jqhps"];
                        #endregion
                        #region 签发意见
                        // qfyxzm and qfsj are also written by the jcxx section from the same
                        // request keys. When both sections run, the result is the same whichever
                        // comes first in syyw.
                        model.qfyxzm=requst["qfyxzm"]==null?model.qfyxzm:Convert.ToString(requst["qfyxzm"]);
                        model.qfsj=requst["qfsj"]==null?model.qfsj:JString.GMTToLocal(requst["qfsj"]);
                        #endregion

                        #region 拓展字段
                        // The inquiry doctor changes only when the request names one. The id is
                        // then stored and the display name is taken from the staff record found
                        // for that id. With no id, the stored id and name stay as they were, but
                        // the check below still reports a missing doctor because it reads the
                        // request.
                        if (!string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                        {
                            model.bsxw_jcysid = requst["bsxw_jcysid"];
                            model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"])? model.bsxw_jcys: bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                        }
                        // The inquiry date follows the keep-if-null rule. It feeds both the
                        // empty-date check and the strictly-before-now check below, as well as the
                        // same-day duplicate filter.
                        model.bsxw_jcrq = (requst["bsxw_jcrq"] == null ? model.bsxw_jcrq : JString.GMTToLocal(requst["bsxw_jcrq"]));
                        // An empty organisation id sets both id and name to the operator's own
                        // unit. A given id is stored as sent, and the name is refreshed only when
                        // the organisation lookup finds a record. An unknown id therefore keeps
                        // whatever name the model already held.
                        if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                        {
                            model.bsxw_jcjgid = currentOperator.dwid;
                            model.bsxw_jcjg = currentOperator.dwmc;
                        }
                        else
                        {
                            model.bsxw_jcjgid = requst["bsxw_jcjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.bsxw_jcjgid);
                            if (org != null)
                            {
                                model.bsxw_jcjg = org.mc;
                            }
                        }

                        // These use an empty string, not the old value, when the key is absent. An
                        // edit that omits them clears them, unlike the keep-if-null fields above.
                        model.jws_jbmc=requst["jws_jbmc"]==null?"": requst["jws_jbmc"];
                        // Both null and empty map to DefaultValueForInt; otherwise Convert.ToInt32
                        // parses the text. "3" becomes 3. "abc" throws FormatException, which
                        // leaves the method instead of adding to strmsg.
                        model.jws_jsjb_fbcs = requst["jws_jsjb_fbcs"]==null || requst["jws_jsjb_fbcs"]==""?DefaultValue.DefaultValueForInt:Convert.ToInt32(requst["jws_jsjb_fbcs"]);
                        // For this date, and for sss_ssrq further down, both null and empty keep
                        // the old value. The other date fields treat only null as absent.
                        model.jws_jsjb_fbrq =requst["jws_jsjb_fbrq"]==null || requst["jws_jsjb_fbrq"]==""?model.jws_jsjb_fbrq: JString.GMTToLocal(requst["jws_jsjb_fbrq"]);
                        model.fyyw =requst["fyyw"]==null?model.fyyw: Convert.ToString(requst["fyyw"]);
                        model.shsynl=requst["shsynl"]==null?"":requst["shsynl"];                   
                        model.sss_ssrq=requst["sss_ssrq"] ==null || requst["sss_ssrq"]==""?model.sss_ssrq:JString.GMTToLocal(requst["sss_ssrq"]);
                        // zn_n and zn_v follow the same integer rule as jws_jsjb_fbcs: empty means
                        // DefaultValueForInt, and non-numeric text throws.
                        model.zn_n = requst["zn_n"]==null || requst["zn_n"]==""?DefaultValue.DefaultValueForInt:Convert.ToInt32(requst["zn_n"]);
                        model.zn_v = requst["zn_v"]==null || requst["zn_v"]==""?DefaultValue.DefaultValueForInt:Convert.ToInt32(requst["zn_v"]);

                        // These four text fields become empty strings when absent, so an edit
                        // without them clears them.
                        model.ycxjb_zn=requst["ycxjb_zn"]==null?"": requst["ycxjb_zn"];                        
                        model.xygx_qt=requst["xygx_qt"]==null?"": requst["xygx_qt"];                       
                        model.ycxjb_zn_mc=requst["ycxjb_zn_mc"]==null?"": requst["ycxjb_zn_mc"];                       
                        model.sss_sm= requst["sss_sm"]==null?"": requst["sss_sm"];

                        #endregion

                        #region 数据检查

                        // A date counts as missing when it equals the DefaultValueForNullDate
                        // sentinel. That happens when no value was ever sent or stored for it.
                        if (model.bsxw_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "询问日期不能为空!";
                        }
                        // The organisation and doctor checks test the raw request, not the model.
                        // The operator's unit filled in above therefore does not satisfy the
                        // organisation check: a request without bsxw_jcjgid always gets that
                        // message.
                        if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                        {
                            strmsg += "询问机构不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                        {
                            strmsg += "询问医生不能为空!";
                        }
                         // DateTime.Compare(Now, date) > 0 holds only when the date is strictly
                         // earlier than this moment. A date one hour ahead adds the message. A
                         // date holding only the day part at midnight passes at any time on that
                         // day.
                         if (!(DateTime.Compare(DateTime.Now, model.bsxw_jcrq) >0))
                        {
                            strmsg += "询问日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // This check runs only for a section not yet recorded, where the flag is
                        // false, and only while strmsg is empty. It asks for records with the same
                        // grid, daid and inquiry date that already have the flag set; any hit adds
                        // a message. grid and daid go through QuoteFilterValue, and the date is
                        // embedded with DateTime.ToString.
                        if (!model.bsxw_hqbj && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and  grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_hqbj=1  ");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有病史询问记录存在!";
                            }

                        }
                        #endregion
                        // A section already marked recorded is being edited. The operator must
                        // pass bLoginCzy.checkGxdw for the inquiry organisation, and must equal
                        // bsxw_jcysid. When the request named a doctor, bsxw_jcysid already holds
                        // the submitted id, so the comparison is with that id. Each failure adds
                        // its own message, and processing continues.
                        if (model.bsxw_hqbj)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.bsxw_jcjgid))
                            {
                                strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                            }
                            if (currentOperator.ryid != model.bsxw_jcysid)
                            {
                                strmsg += "非本操作员录入病史询问数据，不能修改！";
                            }

                        }
                        // The flag is set even when strmsg holds messages. The returned model then
                        // marks the section as recorded, and only strmsg tells whether its checks
                        // passed.
                        model.bsxw_hqbj = true;

                    }
                    else if (syyw[i] == "tgjc")
                    {
                        // The body-exam section is gated by tgjc_jcysid: it runs when it is the
                        // current section or when the operator is its recorded doctor.
                        if (dqyw != "tgjc" && currentOperator.ryid != model.tgjc_jcysid)
                        {
                            continue;
                        }

                        // Height, weight and the derived index are kept as text under the
                        // keep-if-null rule; no value is computed here.
                        model.sg=requst["sg"]==null?model.sg:Convert.ToString(requst["sg"]);
                        model.tz=requst["tz"]==null?model.tz:Convert.ToString(requst["tz"]);
                        model.tzzs = requst["tzzs"] == null ? model.tzzs : Convert.ToString(requst["tzzs"]);
                        // The two blood-pressure readings are parsed with Convert.ToByte. "120"
                        // becomes 120, and an empty or absent value becomes DefaultValueForByte.
                        // "300" throws OverflowException and "abc" throws FormatException, both
                        // out of the method.
                        if (!string.IsNullOrEmpty(requst["xy1"]))
                        {
                            model.xy1 = Convert.ToByte(requst["xy1"]);
                        }
                        else
                        {
                            model.xy1 = DefaultValue.DefaultValueForByte;
                        }
                        if (!string.IsNullOrEmpty(requst["xy2"]))
                        {
                            model.xy2 = Convert.ToByte(requst["xy2"]);
                        }
                        else
                        {
                            model.xy2 = DefaultValue.DefaultValueForByte;
                        }
                        // Each item is paired with an _yc text. Both follow keep-if-null, so an
                        // edit may update the item without touching its description.
                        model.jszt = requst["jszt"] == null ? model.jszt : Convert.ToString(requst["jszt"]);
                        model.jszt_yc = requst["jszt_yc"] == null ? model.jszt_yc : Convert.ToString(requst["jszt_yc"]);
                        model.tstt = requst["tstt"] == null ? model.tstt : Convert.ToString(requst["tstt"]);
                        model.tstt_yc = requst["tstt_yc"] == null ? model.tstt_yc : Convert.ToString(requst["tstt_yc"]);
                        model.wg = requst["wg"] == null ? model.wg : Convert.ToString(requst["wg"]);
                        model.wg_yc = requst["wg_yc"] == null ? model.wg_yc : Convert.ToString(requst["wg_yc"]);
                        model.tsmr = requst["tsmr"] == null ? model.tsmr : Convert.ToString(requst["tsmr"]);
                        model.tsmr_yc = requst["tsmr_yc"] == null ? model.tsmr_yc : Convert.ToString(requst["tsmr_yc"]);
                        model.pf = requst["pf"] == null ? model.pf : Convert.ToString(requst["pf"]);
                        model.pf_yc = requst["pf_yc"] == null ? model.pf_yc : Convert.ToString(requst["pf_yc"]);
                        model.jzx = requst["jzx"] == null ? model.jzx : Convert.ToString(requst["jzx"]);
                        model.jzx_yc = requst["jzx_yc"] == null ? model.jzx_yc : Convert.ToString(requst["jzx_yc"]);
                        model.zy = requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
                        model.zy_yc = requst["zy_yc"] == null ? model.zy_yc : Convert.ToString(requst["zy_yc"]);
                        model.fei = requst["fei"] == null ? model.fei : Convert.ToString(requst["fei"]);
                        model.fei_yc = requst["fei_yc"] == null ? model.fei_yc : Convert.ToString(requst["fei_yc"]);
                        model.gan = requst["gan"] == null ? model.gan : Convert.ToString(requst["gan"]);
                        model.gan_yc = requst["gan_yc"] == null ? model.gan_yc : Convert.ToString(requst["gan_yc"]);
                        model.szjz = requst["szjz"] == null ? model.szjz : Convert.ToString(requst["szjz"]);
                        model.szjz_yc = requst["szjz_yc"] == null ? model.szjz_yc : Convert.ToString(requst["szjz_yc"]);
                        model.zl = requst["zl"] == null ? model.zl : Convert.ToString(requst["zl"]);
                        model.bsnl = requst["bsnl"] == null ? model.bsnl : Convert.ToString(requst["bsnl"]);
                        // xn is assigned directly and becomes null when absent. xl below uses the
                        // same byte rule as xy1 and xy2.
                        model.xn = requst["xn"];
                        if (!string.IsNullOrEmpty(requst["xl"]))
                        {
                            model.xl = Convert.ToByte(requst["xl"]);
                        }
                        else
                        {
                            model.xl = DefaultValue.DefaultValueForByte;
                        }
                        model.slz = requst["slz"] == null ? model.slz : Convert.ToString(requst["slz"]);
                        model.sly = requst["sly"] == null ? model.sly : Convert.ToString(requst["sly"]);
                        #region 拓展字段
                        // Same doctor rule as bsxw: the id and name change only when the request
                        // names a doctor.
                        if (!string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                        {
                            model.tgjc_jcysid = requst["tgjc_jcysid"];
                            model.tgjc_jcys = string.IsNullOrEmpty(requst["tgjc_jcysid"]) ? model.tgjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tgjc_jcysid"]).xm;
                        }
                        // The exam date follows keep-if-null and drives the three date-based
                        // checks of this section.
                        model.tgjc_jcrq = (requst["tgjc_jcrq"] == null ? model.tgjc_jcrq : JString.GMTToLocal(requst["tgjc_jcrq"]));

                        #endregion

                        #region 数据检查

                        // This section has no organisation field and no organisation check. Only
                        // the date and the doctor id sent in the request are required.
                        if (model.tgjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "体格检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                        {
                            strmsg += "体格检查医生不能为空!";
                        }

                        // The exam date must be strictly earlier than now, as for the inquiry
                        // date.
                        if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) >0))
                        {
                            strmsg += "体格检查日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // The duplicate filter matches tgjc_jcrq and tgjc_hqbj, so a body exam
                        // only collides with another recorded body exam on the same date for the
                        // same grid and daid.
                        if (!model.tgjc_hqbj && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_hqbj=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有体格检查记录存在!";
                            }

                        }
                        #endregion
                        // Edit rights here are checked against model.dwid, the unit stored on the
                        // record. dwid is overwritten with the operator's unit only at the end of
                        // the method, so this check sees the loaded value.
                        if (model.tgjc_hqbj)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)体格检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.tgjc_jcysid)
                            {
                                strmsg += "非本操作员录入体格检查数据，不能修改！";
                            }
                        }
                        // As in every section, the flag is set after all checks, whatever strmsg
                        // holds.
                        model.tgjc_hqbj = true;

                    }
                    else if (syyw[i] == "fkjc")
                    {
                        // The gynaecological section is gated by fkjc_jcysid.
                        if (dqyw != "fkjc" && currentOperator.ryid != model.fkjc_jcysid)
                        {
                            continue;
                        }
                        // All exam items follow keep-if-null, so absent keys keep stored findings
                        // during an edit.
                        model.gc_wy=requst["gc_wy"]==null?model.gc_wy: Convert.ToString(requst["gc_wy"]);
                        model.gc_fmw=requst["gc_fmw"]==null?model.gc_fmw: Convert.ToString(requst["gc_fmw"]);
                        model.gc_zg=requst["gc_zg"]==null?model.gc_zg: Convert.ToString(requst["gc_zg"]);
                        model.gc_fj=requst["gc_fj"]==null?model.gc_fj: Convert.ToString(requst["gc_fj"]);
                        model.ydjc_wy = requst["ydjc_wy"] == null ? model.ydjc_wy : Convert.ToString(requst["ydjc_wy"]);
                        model.ydjc_yd = requst["ydjc_yd"] == null ? model.ydjc_yd : Convert.ToString(requst["ydjc_yd"]);
                        model.ydjc_zg = requst["ydjc_zg"] == null ? model.ydjc_zg : Convert.ToString(requst["ydjc_zg"]);
                        model.ydjc_gj = requst["ydjc_gj"] == null ? model.ydjc_gj : Convert.ToString(requst["ydjc_gj"]);
                        model.ydjc_szdjx = requst["ydjc_szdjx"] == null ? model.ydjc_szdjx : Convert.ToString(requst["ydjc_szdjx"]);
                        model.szdzl = requst["szdzl"] == null ? model.szdzl : Convert.ToString(requst["szdzl"]);
                        model.ydjc_fj = requst["ydjc_fj"] == null ? model.ydjc_fj : Convert.ToString(requst["ydjc_fj"]);
                        model.ydjc_ym=requst["ydjc_ym"]==null?model.ydjc_ym: Convert.ToString(requst["ydjc_ym"]);
                        model.rfqk = requst["rfqk"] == null ? model.rfqk : Convert.ToString(requst["rfqk"]);
                        model.rfqk_yc = requst["rfqk_yc"] == null ? model.rfqk_yc : Convert.ToString(requst["rfqk_yc"]);
                        #region 拓展字段
                        // The doctor id and name change only when sent; this section has no
                        // organisation fields.
                        if (!string.IsNullOrEmpty(requst["fkjc_jcysid"]))
                        {
                            model.fkjc_jcysid = requst["fkjc_jcysid"];
                            model.fkjc_jcys = string.IsNullOrEmpty(requst["fkjc_jcysid"]) ? model.fkjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["fkjc_jcysid"]).xm;
                        }
                        model.fkjc_jcrq = (requst["fkjc_jcrq"] == null ? model.fkjc_jcrq : JString.GMTToLocal(requst["fkjc_jcrq"]));
                        // The left and right items and their descriptions, and szqjclx, follow the
                        // same keep-if-null rule.
                        model.rf_z = requst["rf_z"] == null ? model.rf_z : Convert.ToString(requst["rf_z"]);
                        model.rf_z_yc = requst["rf_z_yc"] == null ? model.rf_z_yc : Convert.ToString(requst["rf_z_yc"]);
                        model.rf_y = requst["rf_y"] == null ? model.rf_y : Convert.ToString(requst["rf_y"]);
                        model.rf_y_yc = requst["rf_y_yc"] == null ? model.rf_y_yc : Convert.ToString(requst["rf_y_yc"]);
                        model.szqjclx = requst["szqjclx"] == null ? model.szqjclx : Convert.ToString(requst["szqjclx"]);
                        #endregion

                        #region 数据检查

                        // Validation requires a date, a doctor id in the request, and a date
                        // earlier than now.
                        if (model.fkjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "妇科检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["fkjc_jcysid"]))
                        {
                            strmsg += "妇科检查医生不能为空!";
                        }

                        if (!(DateTime.Compare(DateTime.Now, model.fkjc_jcrq) >0))
                        {
                            strmsg += "妇科检查日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // The duplicate lookup uses fkjc_jcrq and fkjc_hqbj, and is skipped once
                        // any earlier message exists.
                        if (!model.fkjc_hqbj && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and fkjc_jcrq='" + model.fkjc_jcrq.ToString() + "' and fkjc_hqbj=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有妇科检查记录存在!";
                            }

                        }
                        #endregion
                        // The edit check uses the stored unit and the doctor id, which may already
                        // have been replaced by the submitted one.
                        if (model.fkjc_hqbj)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)妇科检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.fkjc_jcysid)
                            {
                                strmsg += "非本操作员录入妇科检查数据，不能修改！";
                            }
                        }
                        // Marks the gynaecological section recorded, regardless of strmsg.
                        model.fkjc_hqbj = true;

                    }
                    else if (syyw[i] == "sysjc")
                    {
                        // The laboratory section is gated by hyjc_ysid; note that it is not named
                        // like the other sections' doctor fields.
                        if (dqyw != "sysjc" && currentOperator.ryid != model.hyjc_ysid)
                        {
                            continue;
                        }
                        // Every laboratory field here is assigned directly. A partial request
                        // therefore sets every missing result to null, including results that were
                        // stored earlier.
                        model.xbts=requst["xbts"];
                        model.xbts_yc=requst["xbts_yc"];
                        model.kyfjh=requst["kyfjh"];
                        model.kyfjh_yc=requst["kyfjh_yc"];
                        model.xcg=requst["xcg"];
                        model.xcg_yc=requst["xcg_yc"];
                        model.dzh_px=requst["dzh_px"];
                        model.dzhpx_yc=requst["dzhpx_yc"];
                        model.ncg=requst["ncg"];
                        model.ncg_yc=requst["ncg_yc"];
                        model.zam=requst["zam"];
                        model.zam_yc=requst["zam_yc"];
                        model.lqjjc=requst["lqjjc"];
                        model.lqjjc_yc=requst["lqjjc_yc"];
                        model.jsjb=requst["jsjb"];                       
                        model.jsjb_yc=requst["jsjb_yc"];
                        model.ydfwm=requst["ydfwm"];                       
                        model.ydfwm_yc=requst["ydfwm_yc"];
                        model.mdzx=requst["mdzx"];    
                        model.mdscjg=requst["mdscjg"];
                        model.hivzx=requst["hivzx"];     
                        model.hivscjg=requst["hivscjg"];
                        model.ygbmky_zx=requst["ygbmky_zx"];     
                        model.ygbmky_jg=requst["ygbmky_jg"];
                        model.ygbmkt_jg=requst["ygbmkt_jg"];      
                        model.ygeky_jg=requst["ygeky_jg"];
                        model.ygykt_jg=requst["ygykt_jg"];      
                        model.yghxktjg=requst["yghxktjg"];
                        model.ygbmxdz=requst["ygbmxdz"];      
                        model.kycxjb=requst["kycxjb"];
                        model.qtjcyc=requst["qtjcyc"];
                        #region 拓展字段
                        // Same organisation defaulting as bsxw, written to hyjc_jcjgid and
                        // hyjc_jcjgmc.
                        if (string.IsNullOrEmpty(requst["hyjc_jcjgid"]))
                        {
                            model.hyjc_jcjgid = currentOperator.dwid;
                            model.hyjc_jcjgmc = currentOperator.dwmc;
                        }
                        else
                        {
                            model.hyjc_jcjgid = requst["hyjc_jcjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.hyjc_jcjgid);
                            if (org != null)
                            {
                                model.hyjc_jcjgmc = org.mc;
                            }
                        }
                        // When a doctor id is sent, it is stored and looked up. If no staff record
                        // is found, the display name falls back to the operator's own name while
                        // the id stays as sent. An absent id leaves both unchanged.
                        if (!string.IsNullOrEmpty(requst["hyjc_ysid"]))
                        {
                            model.hyjc_ysid = requst["hyjc_ysid"];
                            StaffCode staff = bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["hyjc_ysid"]);
                            if (staff != null)
                            {
                                model.hyjc_jcys =staff.xm;
                            }
                            else
                            {
                                model.hyjc_jcys = currentOperator.xm;
                            }
                        }
                        // The laboratory date follows keep-if-null.
                        model.hyjc_jcrq = (requst["hyjc_jcrq"] == null ? model.hyjc_jcrq : JString.GMTToLocal(requst["hyjc_jcrq"]));

                        #endregion

                        #region 数据检查

                        // The laboratory date and doctor are required, and the date must be before
                        // now; the doctor check reads the request.
                        if (model.hyjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "实验室检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["hyjc_ysid"]))
                        {
                            strmsg += "实验室检查医生不能为空!";
                        }

                        if (!(DateTime.Compare(DateTime.Now, model.hyjc_jcrq) >0))
                        {
                            strmsg += "实验室检查日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // The duplicate filter matches hyjc_jcrq and the sysjc_hqbj flag.
                        if (!model.sysjc_hqbj && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and hyjc_jcrq='" + model.hyjc_jcrq.ToString() + "' and sysjc_hqbj=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有实验室检查记录存在!";
                            }

                        }
                        #endregion
                        // The edit check compares the operator with hyjc_ysid and checks
                        // jurisdiction over the stored unit.
                        if (model.sysjc_hqbj)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)实验室检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.hyjc_ysid)
                            {
                                strmsg += "非本操作员录入实验室检查数据，不能修改！";
                            }
                        }
                        // Marks the laboratory section recorded.
                        model.sysjc_hqbj = true;
                    }
                    else if (syyw[i] == "jcxx")
                    {
                        // The summary section is gated by jcysid.
                        if (dqyw != "jcxx" && currentOperator.ryid != model.jcysid)
                        {
                            continue;
                        }
                        // Results, counselling, diagnosis and opinion follow keep-if-null. Unlike
                        // the earlier sections, the checks below read these model values.
                        model.jcjg=requst["jcjg"]==null?model.jcjg:Convert.ToString(requst["jcjg"]);
                        model.jcjg_qt=requst["jcjg_qt"]==null?model.jcjg_qt: Convert.ToString(requst["jcjg_qt"]);

                        model.hqwszx=requst["hqwszx"]==null?model.hqwszx: Convert.ToString(requst["hqwszx"]);
                        model.zxzdjg=requst["zxzdjg"]==null?model.zxzdjg: Convert.ToString(requst["zxzdjg"]);
                        model.yxyj=requst["yxyj"]==null?model.yxyj: Convert.ToString(requst["yxyj"]);
                        #region 拓展字段
                        // The organisation defaults to the operator's unit when not sent; a sent
                        // id refreshes the name only if the lookup finds it.
                        if (string.IsNullOrEmpty(requst["jcjgid"]))
                        {
                            model.jcjgid = currentOperator.dwid;
                            model.jcjgmc = currentOperator.dwmc;
                        }
                        else
                        {
                            model.jcjgid = requst["jcjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.jcjgid);
                            if (org != null)
                            {
                                model.jcjgmc = org.mc;
                            }
                        }

                        // Unlike the other sections, an absent doctor id defaults to the
                        // operator's own ryid and name. The model-based check below is then always
                        // satisfied.
                        if (!string.IsNullOrEmpty(requst["jcysid"]))
                        {
                            model.jcysid = requst["jcysid"];
                            model.jcys = string.IsNullOrEmpty(requst["jcysid"]) ? model.jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["jcysid"]).xm;
                        }
                        else
                        {
                            model.jcysid = currentOperator.ryid;
                            model.jcys = currentOperator.xm;
                        }

                        // The exam date, zz and the following dates follow keep-if-null.
                        model.jcrq = (requst["jcrq"] == null ? model.jcrq : JString.GMTToLocal(requst["jcrq"]));
                        model.zz = requst["zz"] == null ? model.zz : Convert.ToString(requst["zz"]);
                        // The referral organisation uses the same defaulting as the exam
                        // organisation: a sent id is looked up, otherwise the operator's unit is
                        // used.
                        if (!string.IsNullOrEmpty(requst["zzjgid"]))
                        {
                            model.zzjgid = requst["zzjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.zzjgid);
                            if (org != null)
                            {
                                model.zzjgmc = org.mc;
                            }
                        }
                        else
                        {
                            model.zzjgid = currentOperator.dwid;
                            model.zzjgmc = currentOperator.dwmc;
                        }
                        // zzrq and yyrq are converted with JString.GMTToLocal only when present.
                        // They feed the referral-date and appointment checks below.
                        model.zzrq = requst["zzrq"] == null ? model.zzrq : JString.GMTToLocal(requst["zzrq"]);
                        model.yyrq = requst["yyrq"] == null ? model.yyrq : JString.GMTToLocal(requst["yyrq"]);
                        model.jbzd = requst["jbzd"] == null ? model.jbzd : Convert.ToString(requst["jbzd"]);
                        model.bcbs = requst["bcbs"] == null ? model.bcbs : Convert.ToString(requst["bcbs"]);
                        model.jyb_jcjy = requst["jyb_jcjy"] == null ? model.jyb_jcjy : Convert.ToString(requst["jyb_jcjy"]);
                        model.jyjcxm = requst["jyjcxm"] == null ? model.jyjcxm : Convert.ToString(requst["jyjcxm"]);
                        model.jyjc_td = requst["jyjc_td"] == null ? model.jyjc_td : Convert.ToString(requst["jyjc_td"]);
                        model.qfyxzm = requst["qfyxzm"] == null ? model.qfyxzm : Convert.ToString(requst["qfyxzm"]);
                        model.qfsj = requst["qfsj"] == null ? model.qfsj : JString.GMTToLocal(requst["qfsj"]);

                        #endregion

                        #region 数据检查

                        // Every required-field check in this section reads the model. Values kept
                        // from the stored record, or defaulted from currentOperator, satisfy them:
                        // a re-save that omits jcjg passes when the stored record already has one.
                        if (string.IsNullOrEmpty(model.jcjg))
                        {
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

                        // The exam date must be strictly earlier than now.
                        if (!(DateTime.Compare(DateTime.Now, model.jcrq) >0))
                        {
                            strmsg += "检查日期不能大于当前日期!";
                        }
                        // zzrq gets the same strictly-before-now test as jcrq, but has no
                        // emptiness check of its own.
                        if(!(DateTime.Compare(DateTime.Now, model.zzrq)>0))
                        {
                            strmsg += "转诊日期不能大于当前日期!";
                        }
                        // yyrq is skipped while it holds the null-date sentinel. Otherwise it must
                        // not be before today's midnight. Yesterday at 23:00 adds the message; any
                        // time today passes, since Compare(Today, yyrq) is then 0 or negative.
                        if (model.yyrq!=DefaultValue.DefaultValueForNullDate&&DateTime.Compare(DateTime.Today, model.yyrq) > 0)
                        {
                            strmsg += "预约日期不能小于当前日期!";
                        }
                        #endregion

                        #region
                        // The duplicate filter matches jcrq and the jcxx_hqbj flag.
                        if (!model.jcxx_hqbj && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and jcrq='" + model.jcrq.ToString() + "' and jcxx_hqbj=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有检查信息记录存在!";
                            }

                        }
                        #endregion
                        // The edit check uses jcysid, which may be the operator's own id from the
                        // defaulting above.
                        if (model.jcxx_hqbj)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.jcysid)
                            {
                                strmsg += "非本操作员录入检查数据，不能修改！";
                            }
                        }
                        // Marks the summary section recorded.
                        model.jcxx_hqbj = true;
                    }
                }
                // After the loop, any hqwszx key in the request triggers insetTjfxywData, even an
                // empty value. The arguments are fixed: normal true, abnormal false. The value
                // itself is never inspected.
                if (requst["hqwszx"] != null)
                {
                    insetTjfxywData(model.daid, "女", "hqbj", "hqwszx", true, false);
                }
            }
            else if (model.jclx == "孕优")
            {

                // The "孕优" loop uses the same gate, copy, validate and flag scheme, with flags
                // ending in _yqys. It adds a bcjc section and has no summary section.
                for (int i = 0; i < syyw.Length; i++)
                {
                    if (syyw[i] == "bsxw")
                    {
                        if (dqyw != "bsxw" && currentOperator.ryid != model.bsxw_jcysid)
                        {
                            continue;
                        }
                        // The disease, drug, vaccine and contraception fields, with their _qt
                        // companions, follow keep-if-null.
                        model.chb=requst["chb"]==null?model.chb: Convert.ToString(requst["chb"]);
                        model.chb_qt = requst["chb_qt"] == null ? model.chb_qt : Convert.ToString(requst["chb_qt"]);
                        model.fkjb = requst["fkjb"] == null ? model.fkjb : Convert.ToString(requst["fkjb"]);
                        model.fkjb_qt = requst["fkjb_qt"] == null ? model.fkjb_qt : Convert.ToString(requst["fkjb_qt"]);
                        model.fyyw = requst["fyyw"] == null ? model.fyyw : Convert.ToString(requst["fyyw"]);
                        model.fyyw_qt = requst["fyyw_qt"] == null ? model.fyyw_qt : Convert.ToString(requst["fyyw_qt"]);
                        model.zsym = requst["zsym"] == null ? model.zsym : Convert.ToString(requst["zsym"]);
                        model.zsym_qt = requst["zsym_qt"] == null ? model.zsym_qt : Convert.ToString(requst["zsym_qt"]);
                        model.bycs =requst["bycs"]==null?model.bycs: Convert.ToString(requst["bycs"]);
                        model.bycs_qt=requst["bycs_qt"]==null?model.bycs_qt: Convert.ToString(requst["bycs_qt"]);
                        model.cxsj=requst["cxsj"]==null?model.cxsj: Convert.ToString(requst["cxsj"]);
                        model.tybycs=requst["tybycs"]==null?model.tybycs: Convert.ToString(requst["tybycs"]);
                        // tysj is a date converted with JString.GMTToLocal when present.
                        model.tysj=requst["tysj"]==null?model.tysj: JString.GMTToLocal(requst["tysj"]);
                        #region 月经史
                        // This branch's menstrual fields include sfgl and mcyj, and omit jq2 and
                        // zq2.
                        model.cc = requst["cc"] == null ? model.cc : Convert.ToString(requst["cc"]);
                        model.jq = requst["jq"] == null ? model.jq : Convert.ToString(requst["jq"]);
                        model.zq = requst["zq"] == null ? model.zq : Convert.ToString(requst["zq"]);
                        model.sfgl = requst["sfgl"] == null ? model.sfgl : Convert.ToString(requst["sfgl"]);
                        model.mcyj = requst["mcyj"] == null ? model.mcyj : JString.GMTToLocal(requst["mcyj"]);
                        model.yuejl = requst["yuejl"] == null ? model.yuejl : Convert.ToString(requst["yuejl"]);
                        model.tj = requst["tj"] == null ? model.tj : Convert.ToString(requst["tj"]);
                        model.mcfmrq = requst["mcfmrq"] == null ? model.mcfmrq : JString.GMTToLocal(requst["mcfmrq"]);                      
                        model.cjhy = requst["cjhy"] == null ? model.cjhy : Convert.ToString(requst["cjhy"]);
                        #endregion
                        #region 孕产史
                        // Here zns follows keep-if-null. In the "婚检" branch it is a direct
                        // assignment.
                        model.hycs = requst["hycs"] == null ? model.hycs : Convert.ToString(requst["hycs"]);
                        model.hccs = requst["hccs"] == null ? model.hccs : Convert.ToString(requst["hccs"]);
                        model.zyhc = requst["zyhc"] == null ? model.zyhc : Convert.ToString(requst["zyhc"]);
                        model.zc = requst["zc"] == null ? model.zc : Convert.ToString(requst["zc"]);
                        model.stsc = requst["stsc"] == null ? model.stsc : Convert.ToString(requst["stsc"]);
                        model.zrlc = requst["zrlc"] == null ? model.zrlc : Convert.ToString(requst["zrlc"]);
                        model.rglc = requst["rglc"] == null ? model.rglc : Convert.ToString(requst["rglc"]);
                        model.blrs_qt=requst["blrs_qt"]==null?model.blrs_qt: Convert.ToString(requst["blrs_qt"]);
                        model.blrs_cs=requst["blrs_cs"]==null?model.blrs_cs: Convert.ToString(requst["blrs_cs"]);
                        model.zns = requst["zns"] == null ? model.zns : Convert.ToString(requst["zns"]);
                        model.znstqk = requst["znstqk"] == null ? model.znstqk : Convert.ToString(requst["znstqk"]);
                        #endregion
                        #region 妊娠风险分级
                        // The risk and pregnancy-case fields are all keep-if-null text, except
                        // pgcrq, which is converted as a date.
                        model.jbmc=requst["jbmc"]==null?model.jbmc: Convert.ToString(requst["jbmc"]);
                        model.rsjb=requst["rsjb"]==null?model.rsjb: Convert.ToString(requst["rsjb"]);
                        model.qtrsjb= requst["qtrsjb"]==null?model.qtrsjb: Convert.ToString(requst["qtrsjb"]);
                        #endregion
                        #region 孕产期个案
                        model.pgcrq=requst["pgcrq"]==null?model.pgcrq: JString.GMTToLocal(requst["pgcrq"]);
                        model.fmqxe=requst["fmqxe"]==null?model.fmqxe: Convert.ToString(requst["fmqxe"]);
                        model.qxe_mx=requst["qxe_mx"]==null?model.qxe_mx: Convert.ToString(requst["qxe_mx"]);
                        model.qxebz=requst["qxebz"]==null?model.qxebz: Convert.ToString(requst["qxebz"]);
                        model.jsrl=requst["jsrl"]==null?model.jsrl: Convert.ToString(requst["jsrl"]);
                        model.yssc=requst["yssc"]==null?model.yssc: Convert.ToString(requst["yssc"]);
                        model.sysrsh=requst["sysrsh"]==null?model.sysrsh: Convert.ToString(requst["sysrsh"]);
                        model.xy=requst["xy"]==null?model.xy: Convert.ToString(requst["xy"]);
                        model.xyzs=requst["xyzs"]==null?model.xyzs: Convert.ToString(requst["xyzs"]);
                        model.bdxy=requst["bdxy"]==null?model.bdxy:Convert.ToString(requst["bdxy"]);
                        model.bdxyfz=requst["bdxyfz"]==null?model.bdxyfz: Convert.ToString(requst["bdxyfz"]);
                        model.yj=requst["yj"]==null?model.yj: Convert.ToString(requst["yj"]);
                        model.yjl=requst["yjl"]==null?model.yjl: Convert.ToString(requst["yjl"]);
                        model.sydp=requst["sydp"]==null?model.sydp: Convert.ToString(requst["sydp"]);
                        model.dpmc=requst["dpmc"]==null?model.dpmc: Convert.ToString(requst["dpmc"]);
                        model.kc=requst["kc"]==null?model.kc: Convert.ToString(requst["kc"]);
                        model.yycx=requst["yycx"]==null?model.yycx: Convert.ToString(requst["yycx"]);
                        #endregion
                        #region 孕早期保健（贫血评估）
                        // The anaemia, health-guidance and nutrition fields below follow the same
                        // keep-if-null rule.
                        model.hjys = requst["hjys"] == null ? model.hjys : Convert.ToString(requst["hjys"]);
                        model.hjys_qt = requst["hjys_qt"] == null ? model.hjys_qt : Convert.ToString(requst["hjys_qt"]);
                        #endregion
                        #region 孕期健康指导
                        model.gzyl = requst["gzyl"] == null ? model.gzyl : Convert.ToString(requst["gzyl"]);
                        model.tsgx = requst["tsgx"] == null ? model.tsgx : Convert.ToString(requst["tsgx"]);
                        model.jjyl = requst["jjyl"] == null ? model.jjyl : Convert.ToString(requst["jjyl"]);
                        #endregion
                        #region 营养指导
                        model.hyzb=requst["hyzb"]==null?model.hyzb:Convert.ToString(requst["hyzb"]);
                        #endregion
                        #region 拓展字段
                        // Same doctor rule as in the "婚检" inquiry: the id and name change only
                        // when the request sends an id.
                        if (!string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                        {
                            model.bsxw_jcysid = requst["bsxw_jcysid"];
                            model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"]) ? model.bsxw_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                        }
                        model.bsxw_jcrq = (requst["bsxw_jcrq"] == null ? model.bsxw_jcrq : JString.GMTToLocal(requst["bsxw_jcrq"]));
                        // An absent organisation key keeps the stored id. If the id is then empty,
                        // because it was sent empty or stored empty, the operator's unit is used.
                        // Otherwise the stored or sent id is looked up, and the name is refreshed
                        // when it is found.
                        model.bsxw_jcjgid = requst["bsxw_jcjgid"] == null ? model.bsxw_jcjgid : Convert.ToString(requst["bsxw_jcjgid"]);
                        if (string.IsNullOrEmpty(model.bsxw_jcjgid))
                        {
                            model.bsxw_jcjgid = currentOperator.dwid;
                            model.bsxw_jcjg = currentOperator.dwmc;
                        }
                        else
                        {
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.bsxw_jcjgid);
                            if (org != null)
                            {
                                model.bsxw_jcjg = org.mc;
                            }
                        }

                        #endregion

                        #region 数据检查

                        // The validation mirrors the "婚检" inquiry: date present, organisation and
                        // doctor sent in the request, and date before now.
                        if (model.bsxw_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "询问日期不能为空!";
                        }
                        // This check reads the request as well. A stored organisation id kept
                        // above does not satisfy it when the key is absent.
                        if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                        {
                            strmsg += "询问机构不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                        {
                            strmsg += "询问医生不能为空!";
                        }
                        if (!(DateTime.Compare(DateTime.Now, model.bsxw_jcrq) >0))
                        {
                            strmsg += "询问日期不能大于当前日期!";
                        }
                        #endregion

                        #region 数据检查
                        // The duplicate lookup uses the bsxw_yqys flag, not bsxw_hqbj, so only
                        // inquiries recorded under this branch's flag are matched.
                        if (!model.bsxw_yqys && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_yqys=1  ");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有病史询问记录存在!";
                            }

                        }
                        #endregion
                        // The edit check uses bsxw_jcjgid for jurisdiction, as in the "婚检"
                        // inquiry. The other sections use model.dwid.
                        if (model.bsxw_yqys)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.bsxw_jcjgid))
                            {
                                strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                            }
                            if (currentOperator.ryid != model.bsxw_jcysid)
                            {
                                strmsg += "非本操作员录入病史询问数据，不能修改！";
                            }

                        }
                        // Marks this branch's inquiry recorded.
                        model.bsxw_yqys = true;
                    }
                    else if (syyw[i] == "tgjc")
                    {
                        // The body-exam copy below matches the "婚检" version field for field, but
                        // uses tgjc_yqys as its flag.
                        if (dqyw != "tgjc" && currentOperator.ryid != model.tgjc_jcysid)
                        {
                            continue;
                        }

                        model.sg = requst["sg"] == null ? model.sg : Convert.ToString(requst["sg"]);
                        model.tz = requst["tz"] == null ? model.tz : Convert.ToString(requst["tz"]);
                        model.tzzs = requst["tzzs"] == null ? model.tzzs : Convert.ToString(requst["tzzs"]);
                        // Same byte parsing for the blood-pressure values: empty becomes
                        // DefaultValueForByte, and out-of-range or non-numeric text throws.
                        if (!string.IsNullOrEmpty(requst["xy1"]))
                        {
                            model.xy1 = Convert.ToByte(requst["xy1"]);
                        }
                        else
                        {
                            model.xy1 = DefaultValue.DefaultValueForByte;
                        }
                        if (!string.IsNullOrEmpty(requst["xy2"]))
                        {
                            model.xy2 = Convert.ToByte(requst["xy2"]);
                        }
                        else
                        {
                            model.xy2 = DefaultValue.DefaultValueForByte;
                        }
                        model.jszt = requst["jszt"] == null ? model.jszt : Convert.ToString(requst["jszt"]);
                        model.jszt_yc = requst["jszt_yc"] == null ? model.jszt_yc : Convert.ToString(requst["jszt_yc"]);
                        model.tstt = requst["tstt"] == null ? model.tstt : Convert.ToString(requst["tstt"]);
                        model.tstt_yc = requst["tstt_yc"] == null ? model.tstt_yc : Convert.ToString(requst["tstt_yc"]);
                        model.wg = requst["wg"] == null ? model.wg : Convert.ToString(requst["wg"]);
                        model.wg_yc = requst["wg_yc"] == null ? model.wg_yc : Convert.ToString(requst["wg_yc"]);
                        model.tsmr = requst["tsmr"] == null ? model.tsmr : Convert.ToString(requst["tsmr"]);
                        model.tsmr_yc = requst["tsmr_yc"] == null ? model.tsmr_yc : Convert.ToString(requst["tsmr_yc"]);
                        model.pf = requst["pf"] == null ? model.pf : Convert.ToString(requst["pf"]);
                        model.pf_yc = requst["pf_yc"] == null ? model.pf_yc : Convert.ToString(requst["pf_yc"]);
                        model.jzx = requst["jzx"] == null ? model.jzx : Convert.ToString(requst["jzx"]);
                        model.jzx_yc = requst["jzx_yc"] == null ? model.jzx_yc : Convert.ToString(requst["jzx_yc"]);
                        model.zy = requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
                        model.zy_yc = requst["zy_yc"] == null ? model.zy_yc : Convert.ToString(requst["zy_yc"]);
                        model.fei = requst["fei"] == null ? model.fei : Convert.ToString(requst["fei"]);
                        model.fei_yc = requst["fei_yc"] == null ? model.fei_yc : Convert.ToString(requst["fei_yc"]);
                        model.gan = requst["gan"] == null ? model.gan : Convert.ToString(requst["gan"]);
                        model.gan_yc = requst["gan_yc"] == null ? model.gan_yc : Convert.ToString(requst["gan_yc"]);
                        model.szjz = requst["szjz"] == null ? model.szjz : Convert.ToString(requst["szjz"]);
                        model.szjz_yc = requst["szjz_yc"] == null ? model.szjz_yc : Convert.ToString(requst["szjz_yc"]);
                        model.zl = requst["zl"] == null ? model.zl : Convert.ToString(requst["zl"]);
                        model.bsnl = requst["bsnl"] == null ? model.bsnl : Convert.ToString(requst["bsnl"]);
                        model.xn = requst["xn"];
                        if (!string.IsNullOrEmpty(requst["xl"]))
                        {
                            model.xl = Convert.ToByte(requst["xl"]);
                        }
                        else
                        {
                            model.xl = DefaultValue.DefaultValueForByte;
                        }
                        model.slz = requst["slz"] == null ? model.slz : Convert.ToString(requst["slz"]);
                        model.sly = requst["sly"] == null ? model.sly : Convert.ToString(requst["sly"]);
                        #region 拓展字段
                        // The doctor id and name change only when sent.
                        if (!string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                        {
                            model.tgjc_jcysid = requst["tgjc_jcysid"];
                            model.tgjc_jcys = string.IsNullOrEmpty(requst["tgjc_jcysid"]) ? model.tgjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tgjc_jcysid"]).xm;
                        }
                        model.tgjc_jcrq = (requst["tgjc_jcrq"] == null ? model.tgjc_jcrq : JString.GMTToLocal(requst["tgjc_jcrq"]));

                        #endregion

                        #region 数据检查

                        // The date and the doctor sent in the request are required, and the date
                        // must be before now.
                        if (model.tgjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "体格检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                        {
                            strmsg += "体格检查医生不能为空!";
                        }
                        if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) >0))
                        {
                            strmsg += "体格检查日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // The duplicate lookup matches tgjc_jcrq and tgjc_yqys.
                        if (!model.tgjc_yqys && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_yqys=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有体格检查记录存在!";
                            }

                        }
                        #endregion
                        // Edit rights use the stored unit and the doctor id.
                        if (model.tgjc_yqys)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)体格检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.tgjc_jcysid)
                            {
                                strmsg += "非本操作员录入体格检查数据，不能修改！";
                            }
                        }
                        // Marks the body exam recorded.
                        model.tgjc_yqys = true;

                    }
                    else if (syyw[i] == "fkjc")
                    {
                        // The gynaecological fields match the "婚检" version, except that the left
                        // and right breast fields and szqjclx are not copied here.
                        if (dqyw != "fkjc" && currentOperator.ryid != model.fkjc_jcysid)
                        {
                            continue;
                        }
                        model.gc_wy = requst["gc_wy"] == null ? model.gc_wy : Convert.ToString(requst["gc_wy"]);
                        model.gc_fmw = requst["gc_fmw"] == null ? model.gc_fmw : Convert.ToString(requst["gc_fmw"]);
                        model.gc_zg = requst["gc_zg"] == null ? model.gc_zg : Convert.ToString(requst["gc_zg"]);
                        model.gc_fj = requst["gc_fj"] == null ? model.gc_fj : Convert.ToString(requst["gc_fj"]);
                        model.ydjc_wy = requst["ydjc_wy"] == null ? model.ydjc_wy : Convert.ToString(requst["ydjc_wy"]);
                        model.ydjc_yd = requst["ydjc_yd"] == null ? model.ydjc_yd : Convert.ToString(requst["ydjc_yd"]);
                        model.ydjc_zg = requst["ydjc_zg"] == null ? model.ydjc_zg : Convert.ToString(requst["ydjc_zg"]);
                        model.ydjc_gj = requst["ydjc_gj"] == null ? model.ydjc_gj : Convert.ToString(requst["ydjc_gj"]);
                        model.ydjc_szdjx = requst["ydjc_szdjx"] == null ? model.ydjc_szdjx : Convert.ToString(requst["ydjc_szdjx"]);
                        model.szdzl = requst["szdzl"] == null ? model.szdzl : Convert.ToString(requst["szdzl"]);
                        model.ydjc_fj = requst["ydjc_fj"] == null ? model.ydjc_fj : Convert.ToString(requst["ydjc_fj"]);
                        model.ydjc_ym = requst["ydjc_ym"] == null ? model.ydjc_ym : Convert.ToString(requst["ydjc_ym"]);
                        model.rfqk = requst["rfqk"] == null ? model.rfqk : Convert.ToString(requst["rfqk"]);
                        model.rfqk_yc = requst["rfqk_yc"] == null ? model.rfqk_yc : Convert.ToString(requst["rfqk_yc"]);
                        #region 拓展字段
                        // The doctor id and name change only when sent.
                        if (!string.IsNullOrEmpty(requst["fkjc_jcysid"]))
                        {
                            model.fkjc_jcysid = requst["fkjc_jcysid"];
                            model.fkjc_jcys = string.IsNullOrEmpty(requst["fkjc_jcysid"]) ? model.fkjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["fkjc_jcysid"]).xm;
                        }
                        model.fkjc_jcrq = (requst["fkjc_jcrq"] == null ? model.fkjc_jcrq : JString.GMTToLocal(requst["fkjc_jcrq"]));

                        #endregion

                        #region 数据检查

                        // The date and doctor are required, and the date must be before now.
                        if (model.fkjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "妇科检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["fkjc_jcysid"]))
                        {
                            strmsg += "妇科检查医生不能为空!";
                        }
                        if (!(DateTime.Compare(DateTime.Now, model.fkjc_jcrq) >0))
                        {
                            strmsg += "妇科检查日期不能大于当前日期!";
                        }
                        #endregion
                        #region
                        // The duplicate lookup matches fkjc_jcrq and fkjc_yqys.
                        if (!model.fkjc_yqys && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and fkjc_jcrq='" + model.fkjc_jcrq.ToString() + "' and fkjc_yqys=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有妇科检查记录存在!";
                            }

                        }
                        #endregion
                        // Edit rights are checked as in the other sections.
                        if (model.fkjc_yqys)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)妇科检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.fkjc_jcysid)
                            {
                                strmsg += "非本操作员录入妇科检查数据，不能修改！";
                            }
                        }
                        // Marks the gynaecological exam recorded.
                        model.fkjc_yqys = true;

                    }
                    else if (syyw[i] == "sysjc")
                    {
                        // This branch's laboratory section is gated by hyjc_ysid, as in "婚检", but
                        // copies a different, largely numeric field set.
                        if (dqyw != "sysjc" && currentOperator.ryid != model.hyjc_ysid)
                        {
                            continue;
                        }
                        // Text results follow keep-if-null, except ph, which is assigned directly
                        // and becomes null when absent.
                        model.xsxb = requst["xsxb"] == null ? model.xsxb : Convert.ToString(requst["xsxb"]);
                        model.nqjgr = requst["nqjgr"] == null ? model.nqjgr : Convert.ToString(requst["nqjgr"]);
                        model.dcgr = requst["dcgr"] == null ? model.dcgr : Convert.ToString(requst["dcgr"]);
                        model.qjd = requst["qjd"] == null ? model.qjd : Convert.ToString(requst["qjd"]);
                        model.axwsy = requst["axwsy"] == null ? model.axwsy : Convert.ToString(requst["axwsy"]);
                        model.ph = requst["ph"];
                        model.lqjsc = requst["lqjsc"] == null ? model.lqjsc : Convert.ToString(requst["lqjsc"]);
                        model.syyytsc = requst["syyytsc"] == null ? model.syyytsc : Convert.ToString(requst["syyytsc"]);
                        // The numeric results use Convert.ToDecimal, which follows the current
                        // culture. "123.5" becomes 123.5, empty or absent becomes
                        // DefaultValueForDecimal, and non-numeric text throws FormatException.
                        if (!string.IsNullOrEmpty(requst["xhdb"]))
                        {
                            model.xhdb = Convert.ToDecimal(requst["xhdb"]);
                        }
                        else
                        {
                            model.xhdb = DefaultValue.DefaultValueForDecimal;
                        }
                        if (!string.IsNullOrEmpty(requst["hxb"]))
                        {
                            model.hxb = Convert.ToDecimal(requst["hxb"]);
                        }
                        else
                        {
                            model.hxb = DefaultValue.DefaultValueForDecimal;
                        }
                        // A sent xxb equal to DefaultValueForDecimal leaves the stored xxb
                        // unchanged. Any other sent value replaces it, and an empty value sets the
                        // sentinel.
                        if (!string.IsNullOrEmpty(requst["xxb"]))
                        {
                            if (Convert.ToDecimal(requst["xxb"]) != DefaultValue.DefaultValueForDecimal)
                            model.xxb = Convert.ToDecimal(requst["xxb"]);
                        }
                        else
                        {
                            model.xxb = DefaultValue.DefaultValueForDecimal;
                        }
                        if (!string.IsNullOrEmpty(requst["bxb"]))
                        {
                            model.bxb = Convert.ToDecimal(requst["bxb"]);
                        }
                        else
                        {
                            model.bxb = DefaultValue.DefaultValueForDecimal;
                        }
                        model.dhxbbl = requst["dhxbbl"] == null ? model.dhxbbl : Convert.ToString(requst["dhxbbl"]);
                        model.lbxbbl = requst["lbxbbl"] == null ? model.lbxbbl : Convert.ToString(requst["lbxbbl"]);
                        model.sjxlxbbl = requst["sjxlxbbl"] == null ? model.sjxlxbbl : Convert.ToString(requst["sjxlxbbl"]);
                        model.ssxlxbbl = requst["ssxlxbbl"] == null ? model.ssxlxbbl : Convert.ToString(requst["ssxlxbbl"]);
                        model.zxxlxbbl = requst["zxxlxbbl"] == null ? model.zxxlxbbl : Convert.ToString(requst["zxxlxbbl"]);
                        // Glucose, ALT, the next value and the following count use the same
                        // decimal rule. The verdicts after the loop test these parsed values.
                        if (!string.IsNullOrEmpty(requst["xt"]))
                        {
                            model.xt = Convert.ToDecimal(requst["xt"]);
                        }
                        else
                        {
                            model.xt = DefaultValue.DefaultValueForDecimal;
                        }
                        model.hbsag = requst["hbsag"] == null ? model.hbsag : Convert.ToString(requst["hbsag"]);
                        model.hbsab = requst["hbsab"] == null ? model.hbsab : Convert.ToString(requst["hbsab"]);
                        model.hbeag = requst["hbeag"] == null ? model.hbeag : Convert.ToString(requst["hbeag"]);
                        model.hbeab = requst["hbeab"] == null ? model.hbeab : Convert.ToString(requst["hbeab"]);
                        model.hbcab = requst["hbcab"] == null ? model.hbcab : Convert.ToString(requst["hbcab"]);
                        if (!string.IsNullOrEmpty(requst["gbzam"]))
                        {
                            model.gbzam = Convert.ToDecimal(requst["gbzam"]);
                        }
                        else
                        {
                            model.gbzam = DefaultValue.DefaultValueForDecimal;
                        }

                        if (!string.IsNullOrEmpty(requst["jg"]))
                        {
                            model.jg = Convert.ToDecimal(requst["jg"]);
                        }
                        else
                        {
                            model.jg = DefaultValue.DefaultValueForDecimal;
                        }
                        if (!string.IsNullOrEmpty(requst["cjzxjs"]))
                        {
                            model.cjzxjs = Convert.ToDecimal(requst["cjzxjs"]);
                        }
                        else
                        {
                            model.cjzxjs = DefaultValue.DefaultValueForDecimal;
                        }
                        model.hivsc = requst["hivsc"] == null ? model.hivsc : Convert.ToString(requst["hivsc"]);
                        model.abo = requst["abo"] == null ? model.abo : Convert.ToString(requst["abo"]);
                        model.rh = requst["rh"] == null ? model.rh : Convert.ToString(requst["rh"]);
                        model.mdlxt = requst["mdlxt"] == null ? model.mdlxt : Convert.ToString(requst["mdlxt"]);
                        model.fzbdigg = requst["fzbdigg"] == null ? model.fzbdigg : Convert.ToString(requst["fzbdigg"]);
                        model.jxbbdigg = requst["jxbbdigg"] == null ? model.jxbbdigg : Convert.ToString(requst["jxbbdigg"]);
                        model.jxbbdigm = requst["jxbbdigm"] == null ? model.jxbbdigm : Convert.ToString(requst["jxbbdigm"]);
                        model.gxtigg = requst["gxtigg"] == null ? model.gxtigg : Convert.ToString(requst["gxtigg"]);
                        model.gxtigm = requst["gxtigm"] == null ? model.gxtigm : Convert.ToString(requst["gxtigm"]);
                        #region 拓展字段
                        // The organisation defaults to the operator's unit when not sent; a sent
                        // id is looked up for its name.
                        if (string.IsNullOrEmpty(requst["hyjc_jcjgid"]))
                        {
                            model.hyjc_jcjgid = currentOperator.dwid;
                            model.hyjc_jcjgmc = currentOperator.dwmc;
                        }
                        else
                        {
                            model.hyjc_jcjgid = requst["hyjc_jcjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.hyjc_jcjgid);
                            if (org != null)
                            {
                                model.hyjc_jcjgmc = org.mc;
                            }
                        }
                        // This test is != null, not IsNullOrEmpty. An empty id sent in the request
                        // is therefore stored and looked up, and the name falls back to the
                        // operator's name when nothing is found. The check below still reports the
                        // doctor as missing.
                        if (requst["hyjc_ysid"] != null)
                        {
                            model.hyjc_ysid = requst["hyjc_ysid"];
                            StaffCode staff = bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["hyjc_ysid"]);
                            if (staff != null)
                            {
                                model.hyjc_jcys = staff.xm;
                            }
                            else
                            {
                                model.hyjc_jcys = currentOperator.xm;
                            }
                        }
                        // The laboratory date follows keep-if-null.
                        model.hyjc_jcrq = (requst["hyjc_jcrq"] == null ? model.hyjc_jcrq : JString.GMTToLocal(requst["hyjc_jcrq"]));

                        #endregion

                        #region 数据检查

                        // The date and doctor are required, and the date must be before now.
                        if (model.hyjc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "实验室检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["hyjc_ysid"]))
                        {
                            strmsg += "实验室检查医生不能为空!";
                        }

                        if (!(DateTime.Compare(DateTime.Now, model.hyjc_jcrq) >0))
                        {
                            strmsg += "实验室检查日期不能大于当前日期!";
                        }

                        #endregion
                        #region
                        // The duplicate lookup matches hyjc_jcrq and sysjc_yqys.
                        if (!model.sysjc_yqys && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and hyjc_jcrq='" + model.hyjc_jcrq.ToString() + "' and sysjc_yqys=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有实验室检查记录存在!";
                            }
                        }
                        #endregion
                        // Edit rights: jurisdiction over the stored unit, and the operator equal
                        // to hyjc_ysid.
                        if (model.sysjc_yqys)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)实验室检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.hyjc_ysid)
                            {
                                strmsg += "非本操作员录入实验室检查数据，不能修改！";
                            }
                        }
                        // Marks the laboratory section recorded.
                        model.sysjc_yqys = true;
                    }
                    else if (syyw[i] == "bcjc")
                    {
                        // The B-ultrasound section exists only in this branch and is gated by
                        // bc_jcysid.
                        if (dqyw != "bcjc" && currentOperator.ryid != model.bc_jcysid)
                        {
                            continue;
                        }
                        model.bcjcjg = requst["bcjcjg"] == null ? model.bcjcjg : Convert.ToString(requst["bcjcjg"]);
                        model.jjyy = requst["jjyy"] == null ? model.jjyy : Convert.ToString(requst["jjyy"]);
                        model.ycms = requst["ycms"] == null ? model.ycms : Convert.ToString(requst["ycms"]);
                        model.bcbz = requst["bcbz"] == null ? model.bcbz : Convert.ToString(requst["bcbz"]);
                        model.bc_jcdh = requst["bc_jcdh"] == null ? model.bc_jcdh : Convert.ToString(requst["bc_jcdh"]);
                        #region 拓展字段
                        // The organisation defaults to the operator's unit. Its name is stored in
                        // bc_jcjmc, whose name differs from the other sections' organisation-name
                        // fields.
                        if (string.IsNullOrEmpty(requst["bc_jcjgid"]))
                        {
                            model.bc_jcjgid = currentOperator.dwid;
                            model.bc_jcjmc = currentOperator.dwmc;
                        }
                        else
                        {
                            model.bc_jcjgid = requst["bc_jcjgid"];
                            OrganizationCode org = bDmxtgldwdm.GetModel(currentOperator.yhid, model.bc_jcjgid);
                            if (org != null)
                            {
                                model.bc_jcjmc = org.mc;
                            }
                        }
                        // The doctor id and name change only when sent.
                        if (!string.IsNullOrEmpty(requst["bc_jcysid"]))
                        {
                            model.bc_jcysid = requst["bc_jcysid"];
                            model.bc_jcys = string.IsNullOrEmpty(requst["bc_jcysid"]) ? model.bc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bc_jcysid"]).xm;
                        }
                        model.bc_jcrq = requst["bc_jcrq"] == null ? model.bc_jcrq : JString.GMTToLocal(requst["bc_jcrq"]);

                        #endregion

                        #region 数据检查

                        // The result check reads the model, so a stored result satisfies it. The
                        // doctor check reads the request.
                        if (string.IsNullOrEmpty(model.bcjcjg))
                        {
                            strmsg += "妇科B超检查结果不能为空!";
                        }
                        if (model.bc_jcrq == DefaultValue.DefaultValueForNullDate)
                        {
                            strmsg += "妇科B超检查日期不能为空!";
                        }
                        if (string.IsNullOrEmpty(requst["bc_jcysid"]))
                        {
                            strmsg += "妇科B超检查医生不能为空!";
                        }
                        if (!(DateTime.Compare(DateTime.Now, model.bc_jcrq) >0))
                        {
                            strmsg += "妇科B超检查日期不能大于当前日期!";
                        }

                        #endregion

                        #region
                        // The duplicate lookup matches bc_jcrq and fkbcjc_yqys.
                        if (!model.fkbcjc_yqys && string.IsNullOrEmpty(strmsg))
                        {
                            List<FemaleHistoryRecord> sjList = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and grid='" + QuoteFilterValue(model.grid) + "'and daid='" + QuoteFilterValue(model.daid) + "' and bc_jcrq='" + model.bc_jcrq.ToString() + "' and fkbcjc_yqys=1");
                            if (sjList.Count > 0)
                            {
                                strmsg += "该人员当日已有妇科B超检查记录存在!";
                            }
                        }
                        #endregion
                        // Edit rights are checked as in the other sections.
                        if (model.fkbcjc_yqys)
                        {
                            if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                            {
                                strmsg += "非本单位(辖区单位)妇科B超检查数据不能修改!";
                            }
                            if (currentOperator.ryid != model.bc_jcysid)
                            {
                                strmsg += "非本操作员录入妇科B超检查数据，不能修改！";
                            }
                        }
                        // Marks the B-ultrasound section recorded.
                        model.fkbcjc_yqys = true;
                    }
                }
                    // Verdicts are sent per exam group, each guarded only by that group's doctor
                    // id being present in the request. A group is sent whether or not its section
                    // ran in the loop or passed validation. The values come from the model, so a
                    // skipped section is judged on its loaded values.
                    if (!string.IsNullOrEmpty(requst["tgjc_jcysid"]))                   
                    {
                        #region 推送数据集
                        // zc and yc always end up opposite: zc true means normal, yc true means
                        // abnormal.
                        bool zc = true;
                        bool yc =false;
                        // && binds tighter than ||, so each zl and bsnl test reads "not empty and
                        // not the normal wording". The item fields count only when exactly "异常".
                        // Example: every item normal, zl empty and bsnl "未查" gives normal; any
                        // other non-empty zl gives abnormal.
                        if (model.jszt == "异常" || model.tstt == "异常"|| model.wg == "异常"|| model.tsmr == "异常"|| model.pf == "异常"|| model.jzx == "异常"|| model.fei == "异常"|| model.gan == "异常" || model.szjz == "异常" || !string.IsNullOrEmpty(model.zl) && model.zl != "未见异常"|| !string.IsNullOrEmpty(model.bsnl) && model.bsnl != "未见异常"&&model.bsnl!="未查")
                        {
                            zc = false;
                            yc = true;
                        }
                        else
                        {
                            zc = true;
                            yc = false;
                        }
                        // Sends the body-exam verdict with daid, the fixed "女" and "yqys"
                        // arguments, and the item key "tgjc".
                        insetTjfxywData(model.daid, "女", "yqys", "tgjc", zc, yc);
                        #endregion
                    }
                    // The gynaecological verdict is sent only when fkjc_jcysid is in the request.
                    if (!string.IsNullOrEmpty(requst["fkjc_jcysid"]))
                    {
                        #region 推送数据集
                        bool zc = true;
                        bool yc = false;
                        // gc_fmw is abnormal when it is non-empty and contains no "正常" substring
                        // anywhere, since IndexOf returns -1. Most other fields are abnormal when
                        // non-empty and not "未见异常". rfqk is abnormal only when exactly "异常".
                        // gc_zg, ydjc_zg, szdzl and ydjc_ym are not consulted.
                        if (!string.IsNullOrEmpty(model.gc_wy) && model.gc_wy != "未见异常" || (!string.IsNullOrEmpty(model.gc_fmw) && model.gc_fmw.IndexOf("正常")==-1)  || !string.IsNullOrEmpty(model.gc_fj) && model.gc_fj != "未见异常" ||!string.IsNullOrEmpty(model.ydjc_wy) &&model.ydjc_wy != "未见异常" || !string.IsNullOrEmpty(model.ydjc_yd) && model.ydjc_yd != "未见异常" || !string.IsNullOrEmpty(model.ydjc_gj) && model.ydjc_gj != "未见异常" || !string.IsNullOrEmpty(model.ydjc_szdjx) && model.ydjc_szdjx != "未见异常" || !string.IsNullOrEmpty(model.ydjc_fj) && model.ydjc_fj != "未见异常" || !string.IsNullOrEmpty(model.rfqk) && model.rfqk == "异常")
                        {
                            zc = false;
                            yc = true;
                        }
                        else
                        {
                            zc = true;
                            yc = false;
                        }
                        // Sends the result under the item key "szxt".
                        insetTjfxywData(model.daid, "女", "yqys", "szxt", zc, yc);
                        #endregion
                    }
                    // The laboratory block sends several independent items. Most are sent only
                    // when their own input is present. Rh, hepatitis B and syphilis are sent on
                    // every pass through this block.
                    if (!string.IsNullOrEmpty(requst["hyjc_ysid"]))
                    {
                        #region 推送数据集
                        #region
                        bool zc = true;
                        bool yc = false;
                        // Cleanliness grade "III" or "IV" is abnormal and any other non-empty
                        // grade is normal. An empty grade sends nothing.
                        if (!string.IsNullOrEmpty(model.qjd ))
                        {
                            if (model.qjd == "III" || model.qjd== "IV")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "bdjc", zc, yc);
                        }
                        #endregion
                        #region
                        // zc and yc are reset before each item so that one item's verdict never
                        // carries into the next.
                        zc =  true;
                        yc =  false;
                        // Each test is sent unless it is empty or "未做". Only exactly "阳性" counts
                        // as abnormal.
                        if (!string.IsNullOrEmpty(model.lqjsc)&&model.lqjsc!="未做")
                        {
                            if (model.lqjsc == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "lqj", zc, yc);
                        }
                        zc =  true;
                        yc =  false;
                        // The same rule as the previous test, sent under "syyytsc".
                        if (!string.IsNullOrEmpty(model.syyytsc) && model.syyytsc != "未做")
                        {
                            if (model.syyytsc == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "syyytsc", zc, yc);
                        }
                        #endregion
                        #region 血常规
                        zc = true;
                        yc = false;
                        // The blood-routine verdict is sent when any of the nine request values is
                        // non-empty.
                        if (!(string.IsNullOrEmpty(requst[ "hxb"]) && string.IsNullOrEmpty(requst["bxb"]) && string.IsNullOrEmpty(requst["xxb"]) && string.IsNullOrEmpty(requst["xhdb"]) && string.IsNullOrEmpty(requst["dhxbbl"]) && string.IsNullOrEmpty(requst["lbxbbl"]) && string.IsNullOrEmpty(requst["sjxlxbbl"]) && string.IsNullOrEmpty(requst["ssxlxbbl"]) && string.IsNullOrEmpty(requst["zxxlxbbl"])))
                        {
                            // Example: xhdb 105 is below 110, so the verdict is abnormal. xhdb
                            // 130, xxb 250, bxb 6 and all percentages within their bounds give
                            // normal. Bounds are inclusive, so 110 and 150 are normal. The three
                            // counts are tested only when sent, so a DefaultValueForDecimal
                            // placeholder never counts. The percentage strings are parsed from the
                            // model, and non-numeric text throws FormatException.
                            if (!string.IsNullOrEmpty(requst["xhdb"]) && (model.xhdb < 110 ||
                                   model.xhdb> 150) ||
                                   !string.IsNullOrEmpty(requst["xxb"]) && (model.xxb<100||
                                   model.xxb>300) ||
                                   !string.IsNullOrEmpty(requst["bxb"]) && (model.bxb> 10||
                                   model.bxb<4) ||
                                   !string.IsNullOrEmpty(model.zxxlxbbl) && (Convert.ToDecimal(model.zxxlxbbl) < 50 || Convert.ToDecimal(model.zxxlxbbl)> 70)||
                                   !string.IsNullOrEmpty(model.ssxlxbbl) && (Convert.ToDecimal(model.ssxlxbbl) < 0 || Convert.ToDecimal(model.ssxlxbbl) > 1)||
                                   !string.IsNullOrEmpty(model.sjxlxbbl) && (Convert.ToDecimal(model.sjxlxbbl) < 0 || Convert.ToDecimal(model.sjxlxbbl) > 1)||
                                       !string.IsNullOrEmpty(model.lbxbbl) && (Convert.ToDecimal(model.lbxbbl) < 20 || Convert.ToDecimal(model.lbxbbl) > 40) ||
                                        !string.IsNullOrEmpty(model.dhxbbl) && (Convert.ToDecimal(model.dhxbbl) < 3||
                                        Convert.ToDecimal(model.dhxbbl) > 8)  )
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "xycg", zc, yc);
                        }
                        #endregion
                        #region Rh
                        zc = true;
                        yc = false;
                        // Rh is always sent. Only exactly "阴性" is abnormal; empty or any other
                        // text is normal.
                        if (!string.IsNullOrEmpty(model.rh)&&model.rh=="阴性")
                        {
                            zc = false;
                            yc = true;
                        }
                        else
                        {
                            zc = true;
                            yc = false;
                        }
                        insetTjfxywData(model.daid, "女", "yqys", "xx", zc, yc);
                        #endregion
                        #region 血糖
                        zc = true;
                        yc = false;
                        // Glucose is sent only when a value was given. Above 7 is abnormal: 7.0 is
                        // normal and 7.1 is abnormal.
                        if (!string.IsNullOrEmpty(requst["xt"]))
                        {
                            if(model.xt>7)
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "xt", zc, yc);
                        }
                        #endregion
                        #region 谷丙转氨酶
                        zc = true;
                        yc = false;
                        // ALT from 0 to 40 inclusive is normal: 40 is normal and 41 is abnormal.
                        if (!string.IsNullOrEmpty(requst["gbzam"]))
                        {
                            if(model.gbzam<0||model.gbzam>40)
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "ggn", zc, yc);
                        }
                        #endregion
                        #region
                        zc = true;
                        yc = false;
                        // The range 44 to 133 inclusive counts as normal; 43 or 134 is abnormal.
                        if (!string.IsNullOrEmpty(requst["jg"])  )
                        {
                            if (model.jg < 44 || model.jg > 133)
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "sgn", zc, yc);
                        }
                        #endregion
                        #region
                        zc = true;
                        yc = false;
                        // The range 2 to 10 inclusive counts as normal; 1.9 or 10.1 is abnormal.
                        if (!string.IsNullOrEmpty(requst["cjzxjs"]))
                        {
                            if (model.cjzxjs < 2 || model.cjzxjs > 10)
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "jzx", zc, yc);
                        }
                        #endregion
                        #region
                        zc = true;
                        yc = false;
                        // These serology verdicts read the raw request text, not the model. Empty
                        // or "未做" sends nothing, and only "阳性" is abnormal.
                        if (!string.IsNullOrEmpty(requst["fzbdigg"])&&requst["fzbdigg"]!="未做")
                        {
                            if (requst["fzbdigg"] == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "fzbdigg", zc, yc);
                        }
                        #endregion
                        #region
                        // No reset precedes this or the following serology items. Both branches
                        // set both flags before each send, so no earlier value carries over.
                        if (!string.IsNullOrEmpty(requst["jxbbdigm"]) && requst["jxbbdigm"] != "未做")
                        {
                            if (requst["jxbbdigm"] == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "jxbbdigm", zc, yc);
                        }
                        if (!string.IsNullOrEmpty(requst["jxbbdigg"]) && requst["jxbbdigg"] != "未做")
                        {
                            if (requst["jxbbdigg"] == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "jxbbdigg", zc, yc);
                        }
                        #endregion
                        #region
                        if (!string.IsNullOrEmpty(requst["gxtigg"]) && requst["gxtigg"] != "未做")
                        {
                            if (requst["gxtigg"] == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "gxtigg", zc, yc);
                        }
                        #endregion
                        #region
                        if (!string.IsNullOrEmpty(requst["gxtigm"]) && requst["gxtigm"] != "未做")
                        {
                            if (requst["gxtigm"] == "阳性")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "gxtigm", zc, yc);
                        }
                        #endregion
                        #region 妇科B超
                        zc = true;
                        yc = false;
                        // This verdict sits inside the hyjc_ysid block, so the B-ultrasound result
                        // is sent only when a laboratory doctor id is present. "拒检" is skipped,
                        // and only "异常" counts as abnormal.
                        if (!string.IsNullOrEmpty(requst["bcjcjg"]) && requst["bcjcjg"] != "拒检")
                        {
                            if (requst["bcjcjg"] == "异常")
                            {
                                zc = false;
                                yc = true;
                            }
                            else
                            {
                                zc = true;
                                yc = false;
                            }
                            insetTjfxywData(model.daid, "女", "yqys", "bcjcjg", zc, yc);
                        }
                        #endregion
                        #region 乙肝
                        zc = true;
                        yc = false;
                        // Hepatitis B is always sent. It is abnormal when hbsag, hbeag and hbcab
                        // are all "阳性", or when hbsag, hbeab and hbcab are all "阳性". For example,
                        // hbsag alone positive is normal.
                        if (!string.IsNullOrEmpty(model.hbsag) && (model.hbsag == "阳性") && !string.IsNullOrEmpty(model.hbeag)&& (model.hbeag == "阳性")
                            && !string.IsNullOrEmpty(model.hbcab) && (model.hbcab == "阳性") )
                        {
                            zc = false;
                            yc = true;
                        }
                        else if (!string.IsNullOrEmpty(model.hbsag) && (model.hbsag == "阳性") && !string.IsNullOrEmpty(model.hbeab) && (model.hbeab == "阳性" )&& !string.IsNullOrEmpty(model.hbcab) && (model.hbcab == "阳性") )
                        {
                            zc = false;
                            yc = true;
                        }
                        else
                        {
                            zc = true;
                            yc = false;                            
                        }
                        insetTjfxywData(model.daid, "女", "yqys", "yg", zc, yc);
                        #endregion
                        #region 梅毒
                        zc = true;
                        yc = false;
                        // Syphilis is always sent; only exactly "阳性" is abnormal.
                        if (model.mdlxt != null && (model.mdlxt == "阳性") )
                        {
                            zc = false;
                            yc = true;
                        }
                        else
                        {
                            zc = true;
                            yc = false;
                        }
                        insetTjfxywData(model.daid, "女", "yqys", "md", zc, yc);
                        #endregion

                        #endregion
                    }

                   
            }
            // These stamps run for every jclx, after all checks; this is why the edit checks above
            // saw the loaded dwid. The model is returned even when strmsg holds messages.
            model.zt = 0;
            model.dwid = currentOperator.dwid;
            model.last_modified = System.DateTime.Now;
            return model;
        }

        /// <summary>
        /// QuoteFilterValue returns an empty string for null. Otherwise it returns ToString with
        /// each single quote doubled, so "a'b" becomes "a''b" and stays inside the quoted literal
        /// of the duplicate filter.
        /// </summary>
        private static string QuoteFilterValue(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
