/*
 * Builds the JSON payload for one archive's exam form from the request's daid, sjid and jclx. When
 * a saved exam row with zt=0 matches, its serialized fields are returned with blank-value
 * sentinels turned into empty strings. Each section whose entry flag is false gets default
 * findings plus the current operator's ids and the current time; otherwise a full default form is
 * built. The physical-exam block is borrowed from the archive's record of the other exam type when
 * one exists, and basic details and an assessment report are merged in before the shared strCode,
 * strMsg and _json fields feed JString.CallBackCode.
 */
using AppInterFace;
using DataModels;
using BusinessLogic;
using JGeneral;
using JDBGeneral;
using eroStandComm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Returns the CallBackCode envelope for this read. Its JSON object is filled in three
        /// stages: the saved exam record or a default form, then per-section overrides, then basic
        /// details and assessment fields. Every value reaching the SQL text from the request passes
        /// through EscapeSqlLiteral below.
        /// </summary>
        public string bsxwnRead()
        {
            // Any exception, including the ArgumentException that JObject.Add throws when a key is
            // already present, lands in the catch below, so no data is appended.
            try
            {
                // GetSingle yields the first column of the first row or null. A null result sends
                // the method to the default-filling branch at the bottom. The row must match both
                // the requested sjid and daid and have zt=0; if several match, the newest cjrq
                // wins.
                var scalar = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where  sjid='" + EscapeSqlLiteral(requst["sjid"]) + "' and  daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  order by cjrq desc");

                // Starts empty so the no-record branch can add every key without colliding with
                // serialized model properties.
                var jo = new JObject();


                // Basic personal details for the archive, read before knowing whether an exam
                // record exists. In the record branch these keys are lost when jo is replaced,
                // which is why the same lookup is repeated near the end.
                PremaritalBasicRecord mJbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
                // A null model just leaves the name, id, age and phone keys out; nothing else
                // depends on them here.
                if (mJbzl != null)
                {
                    jo.Add("xm", mJbzl.xm);
                    jo.Add("sfz_hm", mJbzl.sfz_hm);
                    jo.Add("nl", mJbzl.nl);
                    jo.Add("lxdh", mJbzl.lxdh);
                    jo.Add("n_xm", mJbzl.n_xm);
                    jo.Add("n_sfz_hm", mJbzl.n_sfz_hm);
                    jo.Add("n_nl", mJbzl.n_nl);
                    jo.Add("n_lxdh", mJbzl.n_lxdh);
                }

                // Existing exam record: start from its stored values and adjust them section by
                // section.
                if (scalar != null)
                {
                    // scalar is the sjid found above, passed back as a string to load the full
                    // model for this operator's yhid.
                    ExamRecord mBsxwn = bSjhjyybsxwn.GetModel(currentOperator.yhid, scalar.ToString());
                    // jo is rebuilt from the model's own JSON, so each of its public properties
                    // becomes a key. The basic-detail keys added above are discarded at this
                    // point.
                    jo = JObject.Parse(JsonHelper.SerializeObject(mBsxwn));

                    // Remove comes before Add throughout because JObject.Add throws on an existing
                    // key. JObject.Remove simply returns false when the key is absent, so it is
                    // harmless on either path.
                    jo.Remove("tjz");
                    // A byte field equal to DefaultValue.DefaultValueForByte is sent as "" so the
                    // form shows a blank. For example, if tjz holds that sentinel the output has
                    // "tjz":"", otherwise the stored number.
                    if (mBsxwn.tjz != DefaultValue.DefaultValueForByte)
                        jo.Add("tjz", mBsxwn.tjz);
                    else
                        jo.Add("tjz", "");

                    jo.Remove("xy1");
                    if (mBsxwn.xy1 != DefaultValue.DefaultValueForByte)
                        jo.Add("xy1", mBsxwn.xy1);
                    else
                        jo.Add("xy1", "");

                    jo.Remove("xy2");
                    if (mBsxwn.xy2 != DefaultValue.DefaultValueForByte)
                        jo.Add("xy2", mBsxwn.xy2);
                    else
                        jo.Add("xy2", "");

                    jo.Remove("tjy");
                    if (mBsxwn.tjy != DefaultValue.DefaultValueForByte)
                        jo.Add("tjy", mBsxwn.tjy);
                    else
                        jo.Add("tjy", "");

                    jo.Remove("jjz");
                    if (mBsxwn.jjz != DefaultValue.DefaultValueForByte)
                        jo.Add("jjz", mBsxwn.jjz);
                    else
                        jo.Add("jjz", "");

                    jo.Remove("jjy");
                    if (mBsxwn.jjy != DefaultValue.DefaultValueForByte)
                        jo.Add("jjy", mBsxwn.jjy);
                    else
                        jo.Add("jjy", "");

                    jo.Remove("xl");
                    if (mBsxwn.xl != DefaultValue.DefaultValueForByte)
                        jo.Add("xl", mBsxwn.xl);
                    else
                        jo.Add("xl", "");

                    // The same blanking rule, compared against the decimal sentinel for these two
                    // decimal fields.
                    jo.Remove("gbzam");
                    if (mBsxwn.gbzam != DefaultValue.DefaultValueForDecimal)
                        jo.Add("gbzam", mBsxwn.gbzam);
                    else
                        jo.Add("gbzam", "");

                    jo.Remove("jg");
                    if (mBsxwn.jg != DefaultValue.DefaultValueForDecimal)
                        jo.Add("jg", mBsxwn.jg);
                    else
                        jo.Add("jg", "");

                    // These three fields use the int sentinel; a stored value equal to
                    // DefaultValue.DefaultValueForInt goes out as "".
                    jo.Remove("n_jws_jsjb_fbcs");
                    if (mBsxwn.n_jws_jsjb_fbcs != DefaultValue.DefaultValueForInt)
                        jo.Add("n_jws_jsjb_fbcs", mBsxwn.n_jws_jsjb_fbcs);
                    else
                        jo.Add("n_jws_jsjb_fbcs", "");

                    jo.Remove("n_zn_n");
                    if (mBsxwn.n_zn_n != DefaultValue.DefaultValueForInt)
                        jo.Add("n_zn_n", mBsxwn.n_zn_n);
                    else
                        jo.Add("n_zn_n", "");

                    jo.Remove("n_zn_v");
                    if (mBsxwn.n_zn_v != DefaultValue.DefaultValueForInt)
                        jo.Add("n_zn_v", mBsxwn.n_zn_v);
                    else
                        jo.Add("n_zn_v", "");


                    // jclx picks the flag set that says which sections were already entered. For
                    // 婚检 the *_hqbj flags are read; for 孕优 the *_yqys flags are read. Any other
                    // value skips the section logic entirely.
                    if (mBsxwn.jclx == "婚检")
                    {
                        // When bsxw_hqbj is false the stored history answers are treated as not
                        // yet entered and replaced with defaults, so the form opens pre-filled
                        // rather than with stale or empty values.
                        if (mBsxwn.bsxw_hqbj == false)
                        {
                            // Cleared first so the default strings below can be added without a
                            // duplicate-key exception.
                            jo.Remove("n_xygx");
                            jo.Remove("n_jwhys");
                            jo.Remove("n_jws");
                            jo.Remove("n_jzycs");
                            jo.Remove("n_xbs");
                            jo.Remove("n_jqhps");
                            jo.Add("n_xygx", "无血缘关系");
                            jo.Add("n_jwhys", "无");
                            jo.Add("n_jws", "无");
                            jo.Add("n_jzycs", "无");
                            jo.Add("n_xbs", "无");
                            jo.Add("n_jqhps", "无");

                            // Doctor, date and institution are re-stamped with the current
                            // operator's ryid and dwid and DateTime.Now for a section still to be
                            // entered.
                            jo.Remove("bsxw_jcysid");
                            jo.Remove("bsxw_jcrq");
                            jo.Remove("bsxw_jcjgid");
                            jo.Add("bsxw_jcysid", currentOperator.ryid);
                            jo.Add("bsxw_jcrq", DateTime.Now);
                            jo.Add("bsxw_jcjgid", currentOperator.dwid);
                            // bsxw_lrzt is not a model property, so it is added without a Remove.
                            // It tells the client whether this section was entered: 未录入 here, 已录入
                            // in the else.
                            jo.Add("bsxw_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("bsxw_lrzt", "已录入");
                        }

                        // Physical examination section for the 婚检 type, governed by tgjc_hqbj.
                        if (mBsxwn.tgjc_hqbj == false)
                        {
                            //体格检查
                            jo.Remove("sg");
                            // Everything in this block is dropped first. Only the keys re-added
                            // below survive, so which ones come back depends on whether a sibling
                            // record is found.
                            jo.Remove("tz");
                            jo.Remove("tzzs");
                            jo.Remove("xy1");
                            jo.Remove("xy2");

                            jo.Remove("jszt");
                            jo.Remove("jszt_yc");
                            jo.Remove("tstt");
                            jo.Remove("tstt_yc");
                            jo.Remove("wg");
                            jo.Remove("wg_yc");
                            jo.Remove("tsmr");
                            jo.Remove("tsmr_yc");
                            jo.Remove("pf");
                            jo.Remove("pf_yc");
                            jo.Remove("jzx");
                            jo.Remove("jzx_yc");
                            jo.Remove("zy");
                            jo.Remove("zy_yc");
                            jo.Remove("fei");
                            jo.Remove("fei_yc");
                            jo.Remove("gan");
                            jo.Remove("gan_yc");
                            jo.Remove("szjz");
                            jo.Remove("szjz_yc");
                            jo.Remove("zl");
                            jo.Remove("bsnl");
                            jo.Remove("xn");
                            jo.Remove("xl");

                            // The section's doctor and date are stamped with the current operator
                            // and time, and it is marked 未录入 regardless of which source fills the
                            // measurements.
                            jo.Remove("tgjc_jcysid");
                            jo.Remove("tgjc_jcrq");
                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
                            jo.Add("tgjc_lrzt", "未录入");

                            // Looks for the same archive's 孕优 record to reuse its physical
                            // measurements. Unlike the main lookup this query has no zt filter and
                            // no ORDER BY.
                            var scalarT = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where  daid='" + EscapeSqlLiteral(requst["daid"]) + "' and jclx='孕优'");
                            if (scalarT != null)
                            {
                                // The other-type record is loaded through the same business object
                                // as the main record.
                                ExamRecord mBsxwnT = bSjhjyybsxwn.GetModel(currentOperator.yhid, scalarT.ToString());
                                if (mBsxwnT != null)
                                {
                                    // Height, weight, tzzs and all organ findings with their *_yc
                                    // companions are copied from the other record, so both exam
                                    // types share one physical exam.
                                    jo.Add("sg", mBsxwnT.sg);
                                    jo.Add("tz", mBsxwnT.tz);
                                    jo.Add("tzzs", mBsxwnT.tzzs);
                                    // The same sentinel-to-blank rule as above is applied to the
                                    // borrowed byte fields xy1, xy2 and xl.
                                    if (mBsxwnT.xy1 != DefaultValue.DefaultValueForByte)
                                        jo.Add("xy1", mBsxwnT.xy1);
                                    else
                                        jo.Add("xy1", "");

                                    if (mBsxwnT.xy2 != DefaultValue.DefaultValueForByte)
                                        jo.Add("xy2", mBsxwnT.xy2);
                                    else
                                        jo.Add("xy2", "");

                                    if (mBsxwnT.xl != DefaultValue.DefaultValueForByte)
                                        jo.Add("xl", mBsxwnT.xl);
                                    else
                                        jo.Add("xl", "");

                                    jo.Add("jszt", mBsxwnT.jszt);
                                    jo.Add("jszt_yc", mBsxwnT.jszt_yc);
                                    jo.Add("tstt", mBsxwnT.tstt);
                                    jo.Add("tstt_yc", mBsxwnT.tstt_yc);
                                    jo.Add("wg", mBsxwnT.wg);
                                    jo.Add("wg_yc", mBsxwnT.wg_yc);
                                    jo.Add("tsmr", mBsxwnT.tsmr);
                                    jo.Add("tsmr_yc", mBsxwnT.tsmr_yc);
                                    jo.Add("pf", mBsxwnT.pf);
                                    jo.Add("pf_yc", mBsxwnT.pf_yc);
                                    jo.Add("jzx", mBsxwnT.jzx);
                                    jo.Add("jzx_yc", mBsxwnT.jzx_yc);
                                    jo.Add("zy", mBsxwnT.zy);
                                    jo.Add("zy_yc", mBsxwnT.zy_yc);
                                    jo.Add("fei", mBsxwnT.fei);
                                    jo.Add("fei_yc", mBsxwnT.fei_yc);
                                    jo.Add("gan", mBsxwnT.gan);
                                    jo.Add("gan_yc", mBsxwnT.gan_yc);
                                    jo.Add("szjz", mBsxwnT.szjz);
                                    jo.Add("szjz_yc", mBsxwnT.szjz_yc);
                                    jo.Add("zl", mBsxwnT.zl);
                                    jo.Add("bsnl", mBsxwnT.bsnl);
                                    jo.Add("xn", mBsxwnT.xn);
                                }
                                else
                                {
                                    // Row found but model null: only the twelve finding keys get
                                    // default text. sg, tz, tzzs, xy1, xy2, xl, xn and the *_yc
                                    // keys removed above stay absent from the response.
                                    jo.Add("jszt", "正常");
                                    jo.Add("tstt", "正常");
                                    jo.Add("wg", "正常");
                                    jo.Add("tsmr", "无");
                                    jo.Add("pf", "正常");
                                    jo.Add("jzx", "正常");
                                    jo.Add("zy", "无");
                                    jo.Add("fei", "正常");
                                    jo.Add("gan", "正常");
                                    jo.Add("szjz", "正常");
                                    jo.Add("zl", "正常");
                                    jo.Add("bsnl", "未见异常");
                                }
                            }
                            else
                            {
                                // No other-type row at all: the same twelve defaults are used,
                                // with the measurement and *_yc keys left out as in the branch
                                // above.
                                jo.Add("jszt", "正常");
                                jo.Add("tstt", "正常");
                                jo.Add("wg", "正常");
                                jo.Add("tsmr", "无");
                                jo.Add("pf", "正常");
                                jo.Add("jzx", "正常");
                                jo.Add("zy", "无");
                                jo.Add("fei", "正常");
                                jo.Add("gan", "正常");
                                jo.Add("szjz", "正常");
                                jo.Add("zl", "正常");
                                jo.Add("bsnl", "未见异常");
                            }
                        }
                        else
                        {
                            // Section already entered: the stored physical values from the
                            // serialized model stay as they are.
                            jo.Add("tgjc_lrzt", "已录入");
                        }

                        // Male and genital examination section for 婚检, governed by nkjc_hqbj. Its
                        // seven findings are reset to the normal defaults below.
                        if (mBsxwn.nkjc_hqbj == false)
                        {
                            //男科及生殖系统
                            jo.Remove("hj");
                            jo.Remove("bp");
                            jo.Remove("ym");
                            jo.Remove("yinj");
                            jo.Remove("gw");
                            jo.Remove("fg");
                            jo.Remove("jsjmqz");

                            // These default texts match the ones the no-record branch uses for
                            // this section, so both paths open the form the same way.
                            jo.Add("hj", "有");
                            jo.Add("bp", "未见异常");
                            jo.Add("ym", "未见异常");
                            jo.Add("yinj", "未见异常");
                            jo.Add("gw", "双侧扪及");
                            jo.Add("fg", "双侧正常");
                            jo.Add("jsjmqz", "无");

                            // The doctor and date stamp follows the same re-stamping rule as the
                            // other unentered sections.
                            jo.Remove("nkjc_jcysid");
                            jo.Remove("nkjc_jcrq");
                            jo.Add("nkjc_jcysid", currentOperator.ryid);
                            jo.Add("nkjc_jcrq", DateTime.Now);
                            jo.Add("nkjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("nkjc_lrzt", "已录入");
                        }

                        // Laboratory section for 婚检, governed by sysjc_hqbj. It clears and
                        // defaults the screening items and records the lab doctor and date.
                        if (mBsxwn.sysjc_hqbj == false)
                        {
                            //实验室检查
                            jo.Remove("xbts");
                            jo.Remove("kyfjh");
                            jo.Remove("xcg");
                            jo.Remove("dzh_px");
                            jo.Remove("ncg");
                            jo.Remove("zam");

                            jo.Remove("lqjjc");
                            jo.Remove("jsjb");
                            jo.Remove("mdzx");
                            jo.Remove("mdscjg");
                            jo.Remove("hivzx");
                            jo.Remove("hivscjg");
                            jo.Remove("ygbmky_zx");
                            jo.Remove("ygbmky_jg");
                            jo.Remove("ygbmkt_jg");
                            jo.Remove("ygeky_jg");
                            jo.Remove("ygykt_jg");
                            jo.Remove("yghxktjg");

                            // ygbmxdz is removed separately from the group above but is reset the
                            // same way, to 否 below.
                            jo.Remove("ygbmxdz");

                            jo.Add("xbts", "未见异常");
                            jo.Add("kyfjh", "否");
                            jo.Add("xcg", "未见异常");
                            jo.Add("dzh_px", "否");
                            jo.Add("ncg", "未见异常");
                            jo.Add("zam", "未见异常");
                            jo.Add("lqjjc", "阴性");
                            jo.Add("jsjb", "无");

                            jo.Add("mdzx", "有");
                            jo.Add("mdscjg", "阴性");
                            jo.Add("hivzx", "有");
                            jo.Add("hivscjg", "阴性");
                            jo.Add("ygbmky_zx", "有");
                            jo.Add("ygbmky_jg", "阴性");
                            jo.Add("ygbmkt_jg", "阴性");
                            jo.Add("ygeky_jg", "阴性");
                            jo.Add("ygykt_jg", "阴性");
                            jo.Add("yghxktjg", "阴性");
                            jo.Add("ygbmxdz", "否");
                            // The lab doctor keys use the sys_ prefix while the status key uses
                            // sysjc_, so clients must read both names.
                            jo.Remove("sys_jcysid");
                            jo.Remove("sys_jcrq");
                            jo.Add("sys_jcysid", currentOperator.ryid);
                            jo.Add("sys_jcrq", DateTime.Now);
                            jo.Add("sysjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("sysjc_lrzt", "已录入");
                        }

                        // Overall exam information for 婚检, governed by jcxx_hqbj. This section
                        // only re-stamps doctor, date and institution; it has no findings to
                        // default.
                        if (mBsxwn.jcxx_hqbj == false)
                        {
                            //婚检信息
                            jo.Remove("jcysid");
                            jo.Remove("jcrq");
                            jo.Remove("jcjgid");

                            // jcysid, jcrq and jcjgid take the current operator's ryid, the
                            // current time and the operator's dwid.
                            jo.Add("jcysid", currentOperator.ryid);
                            jo.Add("jcrq", DateTime.Now);
                            jo.Add("jcjgid", currentOperator.dwid);

                            jo.Add("jcxx_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("jcxx_lrzt", "已录入");
                        }

                    }
                    else if (mBsxwn.jclx == "孕优")
                    {
                        // 孕优 history section, governed by bsxw_yqys. It resets a different set of
                        // history and lifestyle keys from the 婚检 branch.
                        if (mBsxwn.bsxw_yqys == false)
                        {
                            jo.Remove("n_chb");
                            jo.Remove("n_csqx");
                            jo.Remove("nkjb");
                            jo.Remove("fyyw");
                            jo.Remove("zsym");
                            jo.Remove("jsrl");
                            jo.Remove("yssc");
                            jo.Remove("sysrsh");
                            jo.Remove("hjys");

                            // The lifestyle and environment answers are cleared together with the
                            // history answers above and reset to the defaults below.
                            jo.Remove("xy");
                            jo.Remove("bdxy");
                            jo.Remove("yj");
                            jo.Remove("kc");
                            jo.Remove("yycx");
                            jo.Remove("gzyl");
                            jo.Remove("tsgx");
                            jo.Remove("jjyl");
                            jo.Remove("hyzb");

                            jo.Add("n_chb", "否");
                            jo.Add("n_csqx", "无");
                            jo.Add("nkjb", "无");
                            jo.Add("fyyw", "无");
                            jo.Add("zsym", "否");
                            jo.Add("jsrl", "是");
                            jo.Add("yssc", "否");
                            jo.Add("sysrsh", "否");
                            jo.Add("hjys", "否");

                            jo.Add("xy", "否");
                            jo.Add("bdxy", "否");
                            jo.Add("yj", "否");
                            jo.Add("kc", "否");
                            jo.Add("yycx", "否");
                            jo.Add("gzyl", "无");
                            jo.Add("tsgx", "无");
                            jo.Add("jjyl", "无");
                            jo.Add("hyzb", "是");

                            // The history section is stamped with the current operator, time and
                            // institution, as in the 婚检 branch.
                            jo.Remove("bsxw_jcysid");
                            jo.Remove("bsxw_jcrq");
                            jo.Remove("bsxw_jcjgid");
                            jo.Add("bsxw_jcysid", currentOperator.ryid);
                            jo.Add("bsxw_jcrq", DateTime.Now);
                            jo.Add("bsxw_jcjgid", currentOperator.dwid);
                            jo.Add("bsxw_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("bsxw_lrzt", "已录入");
                        }

                        // 孕优 physical examination, governed by tgjc_yqys. It mirrors the 婚检
                        // physical block, but borrows from the 婚检 record.
                        if (mBsxwn.tgjc_yqys == false)
                        {
                            //体格检查
                            jo.Remove("sg");
                            jo.Remove("tz");
                            jo.Remove("tzzs");
                            jo.Remove("xy1");
                            jo.Remove("xy2");

                            jo.Remove("jszt");
                            jo.Remove("jszt_yc");
                            jo.Remove("tstt");
                            jo.Remove("tstt_yc");
                            jo.Remove("wg");
                            jo.Remove("wg_yc");
                            jo.Remove("tsmr");
                            jo.Remove("tsmr_yc");
                            jo.Remove("pf");
                            jo.Remove("pf_yc");
                            jo.Remove("jzx");
                            jo.Remove("jzx_yc");
                            jo.Remove("zy");
                            jo.Remove("zy_yc");
                            jo.Remove("fei");
                            jo.Remove("fei_yc");
                            jo.Remove("gan");
                            jo.Remove("gan_yc");
                            jo.Remove("szjz");
                            jo.Remove("szjz_yc");
                            jo.Remove("zl");
                            jo.Remove("bsnl");
                            jo.Remove("xn");
                            jo.Remove("xl");


                            jo.Remove("tgjc_jcysid");
                            jo.Remove("tgjc_jcrq");
                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
                            jo.Add("tgjc_lrzt", "未录入");

                            // Looks for the archive's 婚检 record, the counterpart of the 孕优 lookup
                            // above, again without zt or ordering.
                            var scalarT = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where  daid='" + EscapeSqlLiteral(requst["daid"]) + "' and jclx='婚检'");
                            if (scalarT != null)
                            {
                                ExamRecord mBsxwnT = bSjhjyybsxwn.GetModel(currentOperator.yhid, scalarT.ToString());
                                if (mBsxwnT != null)
                                {
                                    // The measurements and findings are copied from the 婚检 record
                                    // so the two exam types show identical physical data.
                                    jo.Add("sg", mBsxwnT.sg);
                                    jo.Add("tz", mBsxwnT.tz);
                                    jo.Add("tzzs", mBsxwnT.tzzs);

                                    if (mBsxwnT.xy1 != DefaultValue.DefaultValueForByte)
                                        jo.Add("xy1", mBsxwnT.xy1);
                                    else
                                        jo.Add("xy1", "");

                                    if (mBsxwnT.xy2 != DefaultValue.DefaultValueForByte)
                                        jo.Add("xy2", mBsxwnT.xy2);
                                    else
                                        jo.Add("xy2", "");

                                    if (mBsxwnT.xl != DefaultValue.DefaultValueForByte)
                                        jo.Add("xl", mBsxwnT.xl);
                                    else
                                        jo.Add("xl", "");

                                    jo.Add("jszt", mBsxwnT.jszt);
                                    jo.Add("jszt_yc", mBsxwnT.jszt_yc);
                                    jo.Add("tstt", mBsxwnT.tstt);
                                    jo.Add("tstt_yc", mBsxwnT.tstt_yc);
                                    jo.Add("wg", mBsxwnT.wg);
                                    jo.Add("wg_yc", mBsxwnT.wg_yc);
                                    jo.Add("tsmr", mBsxwnT.tsmr);
                                    jo.Add("tsmr_yc", mBsxwnT.tsmr_yc);
                                    jo.Add("pf", mBsxwnT.pf);
                                    jo.Add("pf_yc", mBsxwnT.pf_yc);
                                    jo.Add("jzx", mBsxwnT.jzx);
                                    jo.Add("jzx_yc", mBsxwnT.jzx_yc);
                                    jo.Add("zy", mBsxwnT.zy);
                                    jo.Add("zy_yc", mBsxwnT.zy_yc);
                                    jo.Add("fei", mBsxwnT.fei);
                                    jo.Add("fei_yc", mBsxwnT.fei_yc);
                                    jo.Add("gan", mBsxwnT.gan);
                                    jo.Add("gan_yc", mBsxwnT.gan_yc);
                                    jo.Add("szjz", mBsxwnT.szjz);
                                    jo.Add("szjz_yc", mBsxwnT.szjz_yc);
                                    jo.Add("zl", mBsxwnT.zl);
                                    jo.Add("bsnl", mBsxwnT.bsnl);
                                    jo.Add("xn", mBsxwnT.xn);
                                }
                                else
                                {
                                    // Same partial defaults as the 婚检 branch: the measurement and
                                    // *_yc keys stay absent when the borrowed model is null.
                                    jo.Add("jszt", "正常");
                                    jo.Add("tstt", "正常");
                                    jo.Add("wg", "正常");
                                    jo.Add("tsmr", "无");
                                    jo.Add("pf", "正常");
                                    jo.Add("jzx", "正常");
                                    jo.Add("zy", "无");
                                    jo.Add("fei", "正常");
                                    jo.Add("gan", "正常");
                                    jo.Add("szjz", "正常");
                                    jo.Add("zl", "正常");
                                    jo.Add("bsnl", "未见异常");
                                }
                            }
                            else
                            {
                                jo.Add("jszt", "正常");
                                jo.Add("tstt", "正常");
                                jo.Add("wg", "正常");
                                jo.Add("tsmr", "无");
                                jo.Add("pf", "正常");
                                jo.Add("jzx", "正常");
                                jo.Add("zy", "无");
                                jo.Add("fei", "正常");
                                jo.Add("gan", "正常");
                                jo.Add("szjz", "正常");
                                jo.Add("zl", "正常");
                                jo.Add("bsnl", "未见异常");
                            }
                        }
                        else
                        {
                            jo.Add("tgjc_lrzt", "已录入");
                        }

                        // 孕优 male examination, governed by nkjc_yqys. It uses the same defaults
                        // and re-stamping as the 婚检 counterpart.
                        if (mBsxwn.nkjc_yqys == false)
                        {
                            //男科及生殖系统
                            jo.Remove("hj");
                            jo.Remove("bp");
                            jo.Remove("ym");
                            jo.Remove("yinj");
                            jo.Remove("gw");
                            jo.Remove("fg");
                            jo.Remove("jsjmqz");

                            jo.Add("hj", "有");
                            jo.Add("bp", "未见异常");
                            jo.Add("ym", "未见异常");
                            jo.Add("yinj", "未见异常");
                            jo.Add("gw", "双侧扪及");
                            jo.Add("fg", "双侧正常");
                            jo.Add("jsjmqz", "无");

                            jo.Remove("nkjc_jcysid");
                            jo.Remove("nkjc_jcrq");
                            jo.Add("nkjc_jcysid", currentOperator.ryid);
                            jo.Add("nkjc_jcrq", DateTime.Now);
                            jo.Add("nkjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("nkjc_lrzt", "已录入");
                        }

                        // 孕优 laboratory section, governed by sysjc_yqys. It resets a different set
                        // of keys from the 婚检 lab block.
                        if (mBsxwn.sysjc_yqys == false)
                        {
                            //实验室检查
                            jo.Remove("rh");
                            jo.Remove("hbsag");
                            jo.Remove("hbsab");
                            jo.Remove("hbeag");
                            jo.Remove("hbeab");
                            jo.Remove("hbcab");
                            jo.Remove("hivsc");
                            jo.Remove("mdlxt");

                            // rh defaults to 阳性 while every other item here defaults to 阴性.
                            jo.Add("rh", "阳性");
                            jo.Add("hbsag", "阴性");
                            jo.Add("hbsab", "阴性");
                            jo.Add("hbeag", "阴性");
                            jo.Add("hbeab", "阴性");
                            jo.Add("hbcab", "阴性");
                            jo.Add("hivsc", "阴性");
                            jo.Add("mdlxt", "阴性");
                            // Unlike the 婚检 lab block, this branch stamps no sys_jcysid or
                            // sys_jcrq and only sets the status.
                            jo.Add("sysjc_lrzt", "未录入");

                        }
                        else
                        {
                            jo.Add("sysjc_lrzt", "已录入");
                        }
                    }

                    // Fetched again because replacing jo at the record load discarded the basic
                    // details added at the start.
                    mJbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
                    // The assessment-report lookup is scoped to the operator's yhid as well as
                    // daid with zt=0. It runs only when an exam record exists.
                    var scalarPGBG = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_pgbg   where  yhid='" + currentOperator.yhid + "' and  daid='" + EscapeSqlLiteral(requst["daid"]) + "' and zt=0  ");
                    if (scalarPGBG != null)
                    {
                        // The report model is loaded by the sjid found above; its fields are
                        // copied only when it is non-null.
                        AssessmentRecord mPGBG = bSjhjyypgbg.GetModel(currentOperator.yhid, scalarPGBG.ToString());
                        if (mPGBG != null)
                        {
                            //婚检评估
                            jo.Add("pgbgsjid", mPGBG.sjid);
                            // Report fields are added under pgbg-prefixed or their own names, next
                            // to the exam keys, for the client's assessment panel.
                            jo.Add("pgbgjcjg", mPGBG.jcjg);
                            jo.Add("jgpd", mPGBG.jgpd);
                            jo.Add("pgbgyxyj", mPGBG.yxyj);
                            jo.Add("pgbgysjy", mPGBG.ysjy);
                            jo.Add("fxrq", mPGBG.fxrq);
                            jo.Add("pgbgzxzdjg", mPGBG.zxzdjg);
                            jo.Add("qz_qm", mPGBG.qz_qm);
                            jo.Add("qz_txrq", mPGBG.qz_txrq);
                            jo.Add("zf_qm", mPGBG.zf_qm);
                            jo.Add("zf_txrq", mPGBG.zf_txrq);
                            jo.Add("pgqk", mPGBG.pgqk);
                            jo.Add("ysqm", mPGBG.ysqm);
                            jo.Add("ys_txrq", mPGBG.ys_txrq);
                        }
                    }


                    // Basic details go in last, under the same key names the opening block used.
                    if (mBsxwn != null && mJbzl != null)
                    {
                        //基本资料
                        jo.Add("xm", mJbzl.xm);
                        jo.Add("n_xm", mJbzl.n_xm);
                        jo.Add("sfz_hm", mJbzl.sfz_hm);
                        jo.Add("n_sfz_hm", mJbzl.n_sfz_hm);
                        jo.Add("nl", mJbzl.nl);
                        jo.Add("n_nl", mJbzl.n_nl);
                        jo.Add("lxdh", mJbzl.lxdh);
                        jo.Add("n_lxdh", mJbzl.n_lxdh);
                    }
                }
                else
                {
                    // No saved exam record: every section is marked 未录入 and every key is added
                    // fresh, so no Remove calls are needed.
                    jo.Add("bsxw_lrzt", "未录入");
                    jo.Add("tgjc_lrzt", "未录入");
                    jo.Add("nkjc_lrzt", "未录入");
                    jo.Add("sysjc_lrzt", "未录入");
                    jo.Add("jcxx_lrzt", "未录入");

                    // Family-history defaults, the same values the 婚检 history branch writes.
                    jo.Add("n_xygx", "无血缘关系");
                    jo.Add("n_jwhys", "无");
                    jo.Add("n_jws", "无");
                    jo.Add("n_jzycs", "无");
                    jo.Add("n_xbs", "无");
                    jo.Add("n_jqhps", "无");

                    // Lifestyle defaults shared with the 孕优 history branch.
                    jo.Add("xy", "否");
                    jo.Add("bdxy", "否");
                    jo.Add("yj", "否");
                    jo.Add("kc", "否");
                    jo.Add("yycx", "否");
                    jo.Add("gzyl", "无");
                    jo.Add("tsgx", "无");
                    jo.Add("jjyl", "无");
                    jo.Add("hyzb", "是");
                    // The history section is stamped with the current operator, time and
                    // institution.
                    jo.Add("bsxw_jcysid", currentOperator.ryid);
                    jo.Add("bsxw_jcrq", DateTime.Now);
                    jo.Add("bsxw_jcjgid", currentOperator.dwid);

                    // The counterpart exam type is taken from the request's jclx: 婚检 maps to 孕优
                    // and the reverse. Any other value leaves otherJclx empty, and the lookup
                    // below filters on that.
                    string otherJclx = string.Empty;
                    if (requst["jclx"] == "婚检")
                    {
                        otherJclx = "孕优";
                    }
                    else if (requst["jclx"] == "孕优")
                    {
                        otherJclx = "婚检";
                    }
                    // otherJclx comes only from the two literals above, so it is concatenated
                    // without escaping.
                    var scalarT = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where  daid='" + EscapeSqlLiteral(requst["daid"]) + "' and jclx='" + otherJclx + "'");
                    if (scalarT != null)
                    {
                        ExamRecord mBsxwnT = bSjhjyybsxwn.GetModel(currentOperator.yhid, scalarT.ToString());
                        if (mBsxwnT != null)
                        {
                            // A counterpart record supplies the physical measurements and
                            // findings. Here tgjc_jcysid and tgjc_jcrq are stamped in every
                            // sub-branch, since nothing was removed beforehand.
                            jo.Add("sg", mBsxwnT.sg);
                            jo.Add("tz", mBsxwnT.tz);
                            jo.Add("tzzs", mBsxwnT.tzzs);

                            if (mBsxwnT.xy1 != DefaultValue.DefaultValueForByte)
                                jo.Add("xy1", mBsxwnT.xy1);
                            else
                                jo.Add("xy1", "");

                            if (mBsxwnT.xy2 != DefaultValue.DefaultValueForByte)
                                jo.Add("xy2", mBsxwnT.xy2);
                            else
                                jo.Add("xy2", "");

                            if (mBsxwnT.xl != DefaultValue.DefaultValueForByte)
                                jo.Add("xl", mBsxwnT.xl);
                            else
                                jo.Add("xl", "");
                            jo.Add("jszt", mBsxwnT.jszt);
                            jo.Add("jszt_yc", mBsxwnT.jszt_yc);
                            jo.Add("tstt", mBsxwnT.tstt);
                            jo.Add("tstt_yc", mBsxwnT.tstt_yc);
                            jo.Add("wg", mBsxwnT.wg);
                            jo.Add("wg_yc", mBsxwnT.wg_yc);
                            jo.Add("tsmr", mBsxwnT.tsmr);
                            jo.Add("tsmr_yc", mBsxwnT.tsmr_yc);
                            jo.Add("pf", mBsxwnT.pf);
                            jo.Add("pf_yc", mBsxwnT.pf_yc);
                            jo.Add("jzx", mBsxwnT.jzx);
                            jo.Add("jzx_yc", mBsxwnT.jzx_yc);
                            jo.Add("zy", mBsxwnT.zy);
                            jo.Add("zy_yc", mBsxwnT.zy_yc);
                            jo.Add("fei", mBsxwnT.fei);
                            jo.Add("fei_yc", mBsxwnT.fei_yc);
                            jo.Add("gan", mBsxwnT.gan);
                            jo.Add("gan_yc", mBsxwnT.gan_yc);
                            jo.Add("szjz", mBsxwnT.szjz);
                            jo.Add("szjz_yc", mBsxwnT.szjz_yc);
                            jo.Add("zl", mBsxwnT.zl);
                            jo.Add("bsnl", mBsxwnT.bsnl);
                            jo.Add("xn", mBsxwnT.xn);
                            // The physical section is stamped with the current operator and time
                            // even when its values are borrowed.
                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
                        }
                        else
                        {
                            // The counterpart row exists but its model is null: the twelve finding
                            // defaults are used and the measurement keys are left out.
                            jo.Add("jszt", "正常");
                            jo.Add("tstt", "正常");
                            jo.Add("wg", "正常");
                            jo.Add("tsmr", "无");
                            jo.Add("pf", "正常");
                            jo.Add("jzx", "正常");
                            jo.Add("zy", "无");
                            jo.Add("fei", "正常");
                            jo.Add("gan", "正常");
                            jo.Add("szjz", "正常");
                            jo.Add("zl", "正常");
                            jo.Add("bsnl", "未见异常");
                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
                        }
                    }
                    else
                    {
                        // There is no counterpart row. This default set gives zl as 未见异常, where
                        // the other default sets give 正常.
                        jo.Add("jszt", "正常");
                        jo.Add("tstt", "正常");
                        jo.Add("wg", "正常");
                        jo.Add("tsmr", "无");
                        jo.Add("pf", "正常");
                        jo.Add("jzx", "正常");
                        jo.Add("zy", "无");
                        jo.Add("fei", "正常");
                        jo.Add("gan", "正常");
                        jo.Add("szjz", "正常");
                        jo.Add("zl", "未见异常");
                        jo.Add("bsnl", "未见异常");
                        jo.Add("tgjc_jcysid", currentOperator.ryid);
                        jo.Add("tgjc_jcrq", DateTime.Now);
                    }

                    // Male-exam defaults with operator and time, matching the unentered-section
                    // values above.
                    jo.Add("hj", "有");
                    jo.Add("bp", "未见异常");
                    jo.Add("ym", "未见异常");
                    jo.Add("yinj", "未见异常");
                    jo.Add("gw", "双侧扪及");
                    jo.Add("fg", "双侧正常");
                    jo.Add("jsjmqz", "无");
                    jo.Add("nkjc_jcysid", currentOperator.ryid);
                    jo.Add("nkjc_jcrq", DateTime.Now);

                    // Lab defaults for the 婚检 item set, followed by the 孕优 items further down, so
                    // a new form carries both sets.
                    jo.Add("xbts", "未见异常");
                    jo.Add("kyfjh", "否");
                    jo.Add("xcg", "未见异常");
                    jo.Add("dzh_px", "否");
                    jo.Add("ncg", "未见异常");
                    jo.Add("zam", "未见异常");
                    jo.Add("lqjjc", "阴性");
                    jo.Add("jsjb", "无");
                    jo.Add("mdzx", "有");
                    jo.Add("mdscjg", "阴性");
                    jo.Add("hivzx", "有");
                    jo.Add("hivscjg", "阴性");
                    jo.Add("ygbmky_zx", "有");
                    jo.Add("ygbmky_jg", "阴性");
                    jo.Add("ygbmkt_jg", "阴性");
                    jo.Add("ygeky_jg", "阴性");
                    jo.Add("ygykt_jg", "阴性");
                    jo.Add("yghxktjg", "阴性");

                    jo.Add("ygbmxdz", "否");

                    // The lab doctor and date keys use the sys_ prefix, as in the record branch.
                    jo.Add("sys_jcysid", currentOperator.ryid);
                    jo.Add("sys_jcrq", DateTime.Now);

                    // Overall exam information is stamped with operator, time and institution.
                    jo.Add("jcysid", currentOperator.ryid);
                    jo.Add("jcrq", DateTime.Now);
                    jo.Add("jcjgid", currentOperator.dwid);

                    // 孕优 history defaults, so a new form can serve either exam type.
                    jo.Add("n_chb", "否");
                    jo.Add("n_csqx", "无");
                    jo.Add("nkjb", "无");
                    jo.Add("fyyw", "无");
                    jo.Add("zsym", "否");
                    jo.Add("jsrl", "是");
                    jo.Add("yssc", "否");
                    jo.Add("sysrsh", "否");
                    jo.Add("hjys", "否");

                    // 孕优 lab defaults, where rh again defaults to 阳性.
                    jo.Add("rh", "阳性");
                    jo.Add("hbsag", "阴性");
                    jo.Add("hbsab", "阴性");
                    jo.Add("hbeag", "阴性");
                    jo.Add("hbeab", "阴性");
                    jo.Add("hbcab", "阴性");
                    jo.Add("hivsc", "阴性");
                    jo.Add("mdlxt", "阴性");
                }


                // Success is reported only if nothing earlier in the request set strMsg. If strMsg
                // is already non-empty, jo is built but never appended to _json.
                if (String.IsNullOrEmpty(strMsg))
                {
                    // 200 and the success text are set before serialization. A throw during
                    // serialization still reaches the catch, which overwrites strMsg.
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    // _json is the class's shared output buffer; the final return trims trailing
                    // commas from it.
                    _json.Append(JsonHelper.SerializeObject(jo));
                }
            }
            catch (Exception ex)
            {
                // The exception text is passed through JString.ReplaceAll and becomes the message.
                // strCode keeps whatever value it already held.
                strMsg = JString.ReplaceAll(ex.Message);
            }

            // The envelope is built from the shared fields on both success and failure. The data
            // slot is empty when nothing was appended.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Turns a request value into text for a single-quoted SQL literal: null becomes an empty
        /// string, and each single quote is doubled.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            // Doubling keeps a value inside its quotes; for example, O'Neil becomes O''Neil in the
            // generated SQL.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
