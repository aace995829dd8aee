using JGeneral;
using AppInterFace;
using BusinessLogic;
using DataModels;
using eroStandComm;
using Newtonsoft.Json.Linq;
using System;
using Newtonsoft.Json;
using JDBGeneral;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        # region 【读取基本资料和其他未保存的信息】
        /// <summary>
        /// Builds the JSON the checkup form loads for archive daid. With a staged zt=0 record for
        /// sjid, it sends that record, resets each section not yet entered to defaults, and adds
        /// the assessment report and basic info. Without one, it sends a full default form
        /// prefilled from the other exam type. The result or error goes back through CallBackCode.
        /// </summary>
        public string GetCheckupJson()
        {
            // Any exception below, including from the database reads or a duplicate JObject key,
            // is turned into strMsg instead of escaping the handler.
            try
            {
                //1.1 读取暂存数据
                object ztsjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where  "
                    + "sjid='" + EscapeSqlText(requst["sjid"]) + "' and  daid='" + EscapeSqlText(requst["daid"]) + "' and zt=0  "
                    + "order by cjrq desc");

                //1.2 初始化JSON对象
                JObject jo = new JObject();

                //1.3 读取基本资料数据
                object jbzlsjid = DbHelper.GetSingle("select top 1 * from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where    "
                       + "daid='" + EscapeSqlText(requst["daid"]) + "' and zt=0  ");

                // Basic info for both parties goes under plain and n_ keys. These survive only in
                // the blank-form branch, since the staged-record branch replaces jo.
                PremaritalBasicRecord _sj_hjyy_jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
                if (_sj_hjyy_jbzl != null)
                {
                    jo.Add("xm", _sj_hjyy_jbzl.xm);
                    jo.Add("sfz_hm", _sj_hjyy_jbzl.sfz_hm);
                    jo.Add("nl", _sj_hjyy_jbzl.nl);
                    jo.Add("lxdh", _sj_hjyy_jbzl.lxdh);
                    jo.Add("n_xm", _sj_hjyy_jbzl.n_xm);
                    jo.Add("n_sfz_hm", _sj_hjyy_jbzl.n_sfz_hm);
                    jo.Add("n_nl", _sj_hjyy_jbzl.n_nl);
                    jo.Add("n_lxdh", _sj_hjyy_jbzl.n_lxdh);
                }
                //1.4 读取暂存数据
                if (ztsjid != null)
                {
                    FemaleHistoryRecord _bsxwv = bSjhjyybsxwv.GetModel(currentOperator.yhid, ztsjid.ToString());
                    // Replacing jo with the serialized staged record throws away every key added
                    // so far, including the basic-info fields from the first GetModel call. That
                    // is why the basic record is read again and added after the exam sections.
                    // Every property of the record becomes a key, so any later Add of one of those
                    // names must come after a Remove.
                    jo = JObject.Parse(JsonHelper.SerializeObject(_bsxwv));

                    #region 默认值赋值判断
                    // A field still holding the DefaultValue sentinel for its type is sent as an
                    // empty string, so the form shows a blank instead of the sentinel. Byte fields
                    // compare with DefaultValueForByte, decimals with DefaultValueForDecimal and
                    // ints with DefaultValueForInt. Each key is removed first because the
                    // serialized record already has it.
                    jo.Remove("xy1"); if (_bsxwv.xy1 != DefaultValue.DefaultValueForByte) jo.Add("xy1", _bsxwv.xy1); else jo.Add("xy1", "");
                    jo.Remove("xy2"); if (_bsxwv.xy2 != DefaultValue.DefaultValueForByte) jo.Add("xy2", _bsxwv.xy2); else jo.Add("xy2", "");
                    jo.Remove("xl"); if (_bsxwv.xl != DefaultValue.DefaultValueForByte) jo.Add("xl", _bsxwv.xl); else jo.Add("xl", "");
                    jo.Remove("xhdb"); if (_bsxwv.xhdb != DefaultValue.DefaultValueForDecimal) jo.Add("xhdb", _bsxwv.xhdb); else jo.Add("xhdb", "");
                    jo.Remove("hxb"); if (_bsxwv.hxb != DefaultValue.DefaultValueForDecimal) jo.Add("hxb", _bsxwv.hxb); else jo.Add("hxb", "");
                    jo.Remove("xxb"); if (_bsxwv.xxb != DefaultValue.DefaultValueForDecimal) jo.Add("xxb", _bsxwv.xxb); else jo.Add("xxb", "");
                    jo.Remove("bxb"); if (_bsxwv.bxb != DefaultValue.DefaultValueForDecimal) jo.Add("bxb", _bsxwv.bxb); else jo.Add("bxb", "");
                    jo.Remove("xt"); if (_bsxwv.xt != DefaultValue.DefaultValueForDecimal) jo.Add("xt", _bsxwv.xt); else jo.Add("xt", "");
                    jo.Remove("gbzam"); if (_bsxwv.gbzam != DefaultValue.DefaultValueForDecimal) jo.Add("gbzam", _bsxwv.gbzam); else jo.Add("gbzam", "");
                    jo.Remove("jg"); if (_bsxwv.jg != DefaultValue.DefaultValueForDecimal) jo.Add("jg", _bsxwv.jg); else jo.Add("jg", "");
                    jo.Remove("cjzxjs"); if (_bsxwv.cjzxjs != DefaultValue.DefaultValueForDecimal) jo.Add("cjzxjs", _bsxwv.cjzxjs); else jo.Add("cjzxjs", "");
                    jo.Remove("jws_jsjb_fbcs"); if (_bsxwv.jws_jsjb_fbcs != DefaultValue.DefaultValueForInt) jo.Add("jws_jsjb_fbcs", _bsxwv.jws_jsjb_fbcs); else jo.Add("jws_jsjb_fbcs", "");
                    jo.Remove("zn_n"); if (_bsxwv.zn_n != DefaultValue.DefaultValueForInt) jo.Add("zn_n", _bsxwv.zn_n); else jo.Add("zn_n", "");
                    jo.Remove("zn_v"); if (_bsxwv.zn_v != DefaultValue.DefaultValueForInt) jo.Add("zn_v", _bsxwv.zn_v); else jo.Add("zn_v", "");
                    #endregion
                    #region 【基本检测项目读取数据处理】
                    // Only 婚检 and 孕优 get per-section handling. For any other jclx the staged
                    // record goes out as serialized, with only the sentinel blanking, assessment
                    // and basic info applied, and with no *_lrzt keys. 婚检 reports the bsxw, tgjc,
                    // fkjc, sysjc and jcxx statuses; 孕优 reports bcjc in place of jcxx.
                    if (_bsxwv.jclx == "婚检")
                    {
                        // While bsxw_hqbj is false, the section's stored values are overwritten
                        // with defaults on every read. Examiner, date and unit are stamped with
                        // the current operator and DateTime.Now, so they change on each load until
                        // the flag is set. Only when the flag is true does the stored content
                        // reach the client, and then it is marked 已录入.
                        if (!_bsxwv.bsxw_hqbj)
                        {
                            // JObject.Add throws ArgumentException when the name is already
                            // present, so each key the serialized record already carries is
                            // removed before its default is added. Remove on a name that is absent
                            // just returns false, so the removal lists need not match the record
                            // exactly.
                            jo.Remove("xygx");
                            jo.Remove("jwhys");
                            jo.Remove("jws");
                            jo.Remove("jzycs");
                            jo.Remove("xbs");
                            jo.Remove("jqhps");
                            jo.Remove("sss");
                            jo.Add("xygx", "无血缘关系");
                            jo.Add("jwhys", "无");
                            jo.Add("jws", "无");
                            jo.Add("jzycs", "无");
                            jo.Add("xbs", "无");
                            jo.Add("sss", "无");
                            jo.Add("jqhps", "无");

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

                        if (!_bsxwv.tgjc_hqbj)
                        {
                            // This list also removes xy1, xy2 and xl, which the sentinel step just
                            // re-added, so they can be added again below without Add throwing.
                            // When no other record is found, only the text defaults come back: sg,
                            // tz, tzzs, xy1, xy2, xl, xn and every _yc key stay out of the output.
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

                            //2.1 孕优检测数据带出
                            object yyjsjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where  "
                                + "daid='" + EscapeSqlText(requst["daid"]) + "' and jclx='孕优'");
                            // A missing 孕优 record and one that GetModel returns as null both fall
                            // back to the same fixed text defaults.
                            if (yyjsjid != null)
                            {
                                FemaleHistoryRecord _bsxwv_yy = bSjhjyybsxwv.GetModel(currentOperator.yhid, yyjsjid.ToString());
                                if (_bsxwv_yy != null)
                                {
                                    jo.Add("sg", _bsxwv_yy.sg);
                                    jo.Add("tz", _bsxwv_yy.tz);
                                    jo.Add("tzzs", _bsxwv_yy.tzzs);

                                    #region 默认值赋值判断
                                    // No Remove is needed here, because these keys were removed
                                    // when the section was cleared above.
                                    if (_bsxwv_yy.xy1 != DefaultValue.DefaultValueForByte) jo.Add("xy1", _bsxwv_yy.xy1); else jo.Add("xy1", "");
                                    if (_bsxwv_yy.xy2 != DefaultValue.DefaultValueForByte) jo.Add("xy2", _bsxwv_yy.xy2); else jo.Add("xy2", "");
                                    if (_bsxwv_yy.xl != DefaultValue.DefaultValueForByte) jo.Add("xl", _bsxwv_yy.xl); else jo.Add("xl", "");
                                    #endregion

                                    jo.Add("jszt", _bsxwv_yy.jszt);
                                    jo.Add("jszt_yc", _bsxwv_yy.jszt_yc);
                                    jo.Add("tstt", _bsxwv_yy.tstt);
                                    jo.Add("tstt_yc", _bsxwv_yy.tstt_yc);
                                    jo.Add("wg", _bsxwv_yy.wg);
                                    jo.Add("wg_yc", _bsxwv_yy.wg_yc);
                                    jo.Add("tsmr", _bsxwv_yy.tsmr);
                                    jo.Add("tsmr_yc", _bsxwv_yy.tsmr_yc);
                                    jo.Add("pf", _bsxwv_yy.pf);
                                    jo.Add("pf_yc", _bsxwv_yy.pf_yc);
                                    jo.Add("jzx", _bsxwv_yy.jzx);
                                    jo.Add("jzx_yc", _bsxwv_yy.jzx_yc);
                                    jo.Add("zy", _bsxwv_yy.zy);
                                    jo.Add("zy_yc", _bsxwv_yy.zy_yc);
                                    jo.Add("fei", _bsxwv_yy.fei);
                                    jo.Add("fei_yc", _bsxwv_yy.fei_yc);
                                    jo.Add("gan", _bsxwv_yy.gan);
                                    jo.Add("gan_yc", _bsxwv_yy.gan_yc);
                                    jo.Add("szjz", _bsxwv_yy.szjz);
                                    jo.Add("szjz_yc", _bsxwv_yy.szjz_yc);
                                    jo.Add("zl", _bsxwv_yy.zl);
                                    jo.Add("bsnl", _bsxwv_yy.bsnl);
                                    jo.Add("xn", _bsxwv_yy.xn);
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

                        // Same pattern as above. Examiner and date are stamped, but no unit id is
                        // set for this section.
                        if (!_bsxwv.fkjc_hqbj)
                        {
                            jo.Remove("gc_wy");
                            jo.Remove("gc_fmw");
                            jo.Remove("gc_fj");
                            jo.Remove("ydjc_szdjx");
                            jo.Remove("ydjc_fj");
                            jo.Remove("ydjc_ym");
                            jo.Remove("rfqk");
                            jo.Add("gc_wy", "未见异常");
                            jo.Add("gc_fmw", "正常");
                            jo.Add("gc_fj", "未见异常");
                            jo.Add("ydjc_szdjx", "未见异常");
                            jo.Add("ydjc_fj", "未见异常");
                            jo.Add("ydjc_ym", "未见异常");
                            jo.Add("rfqk", "正常");

                            jo.Remove("fkjc_jcysid");
                            jo.Remove("fkjc_jcrq");
                            jo.Add("fkjc_jcysid", currentOperator.ryid);
                            jo.Add("fkjc_jcrq", DateTime.Now);

                            jo.Add("fkjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("fkjc_lrzt", "已录入");
                        }

                        // This is the 婚检 lab field set. It shares no names with the 孕优 lab list
                        // below.
                        if (!_bsxwv.sysjc_hqbj)
                        {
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
                            jo.Remove("ygbmxdz");
                            jo.Remove("ydfwm");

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
                            jo.Add("ydfwm", "未见异常");

                            // Unlike the 孕优 lab section, hyjc_jcjgid is neither removed nor
                            // stamped here, so it keeps whatever the staged record holds.
                            jo.Remove("hyjc_ysid");
                            jo.Remove("hyjc_jcrq");

                            jo.Add("hyjc_ysid", currentOperator.ryid);
                            jo.Add("hyjc_jcrq", DateTime.Now);

                            jo.Add("sysjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("sysjc_lrzt", "已录入");
                        }

                        // The jcxx section exists only for 婚检. In the 孕优 branch the bcjc section
                        // takes its place.
                        if (!_bsxwv.jcxx_hqbj)
                        {
                            jo.Remove("jcysid");
                            jo.Remove("jcrq");
                            jo.Remove("jcjgid");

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
                    #endregion
                    #region 【基本检测项目读取数据处理】

                    else if (_bsxwv.jclx == "孕优")
                    {
                        // 孕优 records use the *_yqys flags instead of *_hqbj, with the same rule:
                        // false resets the section to defaults and stamps the current operator and
                        // time, true marks it 已录入.
                        if (!_bsxwv.bsxw_yqys)
                        {
                            jo.Remove("chb");
                            jo.Remove("fkjb");
                            jo.Remove("fyyw");
                            jo.Remove("zsym");
                            jo.Remove("jsrl");
                            jo.Remove("yssc");
                            jo.Remove("sysrsh");
                            jo.Remove("hjys");
                            jo.Remove("tybycs");
                            jo.Remove("sfgl");
                            jo.Remove("yuejl");
                            jo.Remove("tj");
                            jo.Remove("cjhy");
                            jo.Remove("znstqk");
                            jo.Remove("pgc");
                            jo.Remove("fmqxe");
                            jo.Remove("xy");
                            jo.Remove("bdxy");
                            jo.Remove("yj");
                            jo.Remove("kc");
                            jo.Remove("yycx");
                            jo.Remove("gzyl");
                            jo.Remove("tsgx");
                            jo.Remove("jjyl");
                            jo.Remove("hyzb");
                            jo.Add("chb", "否");
                            jo.Add("fkjb", "无");
                            jo.Add("fyyw", "无");
                            jo.Add("zsym", "否");
                            jo.Add("jsrl", "是");
                            jo.Add("yssc", "否");
                            jo.Add("sysrsh", "否");
                            jo.Add("hjys", "否");
                            jo.Add("tybycs", "否");
                            jo.Add("sfgl", "是");
                            jo.Add("yuejl", "中");
                            jo.Add("tj", "无");
                            jo.Add("cjhy", "否");
                            jo.Add("znstqk", "健康");
                            jo.Add("pgc", "否");
                            jo.Add("fmqxe", "否");
                            jo.Add("xy", "否");
                            jo.Add("bdxy", "否");
                            jo.Add("yj", "否");
                            jo.Add("kc", "否");
                            jo.Add("yycx", "否");
                            jo.Add("gzyl", "无");
                            jo.Add("tsgx", "无");
                            jo.Add("jjyl", "无");
                            jo.Add("hyzb", "是");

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

                        if (!_bsxwv.tgjc_yqys)
                        {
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
                            //2.1 婚检检测数据带出
                            object hjsjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where  "
                                + "daid='" + EscapeSqlText(requst["daid"]) + "' and jclx='婚检'");
                            // This mirrors the 婚检 branch: an unentered physical-exam section is
                            // prefilled from a 婚检 record with the same daid. It falls back to text
                            // defaults when no record is found or it can't be loaded.
                            if (hjsjid != null)
                            {
                                FemaleHistoryRecord _bsxwv_hj = bSjhjyybsxwv.GetModel(currentOperator.yhid, hjsjid.ToString());
                                if (_bsxwv_hj != null)
                                {
                                    jo.Add("sg", _bsxwv_hj.sg);
                                    jo.Add("tz", _bsxwv_hj.tz);
                                    jo.Add("tzzs", _bsxwv_hj.tzzs);
                                    #region 默认值赋值判断
                                    if (_bsxwv_hj.xy1 != DefaultValue.DefaultValueForByte) jo.Add("xy1", _bsxwv_hj.xy1); else jo.Add("xy1", "");
                                    if (_bsxwv_hj.xy2 != DefaultValue.DefaultValueForByte) jo.Add("xy2", _bsxwv_hj.xy2); else jo.Add("xy2", "");
                                    if (_bsxwv_hj.xl != DefaultValue.DefaultValueForByte) jo.Add("xl", _bsxwv_hj.xl); else jo.Add("xl", "");
                                    #endregion
                                    jo.Add("jszt", _bsxwv_hj.jszt);
                                    jo.Add("jszt_yc", _bsxwv_hj.jszt_yc);
                                    jo.Add("tstt", _bsxwv_hj.tstt);
                                    jo.Add("tstt_yc", _bsxwv_hj.tstt_yc);
                                    jo.Add("wg", _bsxwv_hj.wg);
                                    jo.Add("wg_yc", _bsxwv_hj.wg_yc);
                                    jo.Add("tsmr", _bsxwv_hj.tsmr);
                                    jo.Add("tsmr_yc", _bsxwv_hj.tsmr_yc);
                                    jo.Add("pf", _bsxwv_hj.pf);
                                    jo.Add("pf_yc", _bsxwv_hj.pf_yc);
                                    jo.Add("jzx", _bsxwv_hj.jzx);
                                    jo.Add("jzx_yc", _bsxwv_hj.jzx_yc);
                                    jo.Add("zy", _bsxwv_hj.zy);
                                    jo.Add("zy_yc", _bsxwv_hj.zy_yc);
                                    jo.Add("fei", _bsxwv_hj.fei);
                                    jo.Add("fei_yc", _bsxwv_hj.fei_yc);
                                    jo.Add("gan", _bsxwv_hj.gan);
                                    jo.Add("gan_yc", _bsxwv_hj.gan_yc);
                                    jo.Add("szjz", _bsxwv_hj.szjz);
                                    jo.Add("szjz_yc", _bsxwv_hj.szjz_yc);
                                    jo.Add("zl", _bsxwv_hj.zl);
                                    jo.Add("bsnl", _bsxwv_hj.bsnl);
                                    jo.Add("xn", _bsxwv_hj.xn);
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

                        if (!_bsxwv.fkjc_yqys)
                        {
                            jo.Remove("gc_wy");
                            jo.Remove("gc_fmw");
                            jo.Remove("gc_fj");
                            jo.Remove("ydjc_szdjx");
                            jo.Remove("ydjc_fj");
                            jo.Remove("ydjc_ym");
                            jo.Remove("rfqk");

                            jo.Add("gc_wy", "未见异常");
                            jo.Add("gc_fmw", "正常");
                            jo.Add("gc_fj", "未见异常");
                            jo.Add("ydjc_szdjx", "未见异常");
                            jo.Add("ydjc_fj", "未见异常");
                            jo.Add("ydjc_ym", "未见异常");
                            jo.Add("rfqk", "正常");

                            jo.Remove("fkjc_jcysid");
                            jo.Remove("fkjc_jcrq");
                            jo.Add("fkjc_jcysid", currentOperator.ryid);
                            jo.Add("fkjc_jcrq", DateTime.Now);

                            jo.Add("fkjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("fkjc_lrzt", "已录入");
                        }

                        // The lab field set differs by exam type. This is the 孕优 set, and here the
                        // unit id hyjc_jcjgid is reset too.
                        if (!_bsxwv.sysjc_yqys)
                        {
                            jo.Remove("rh");
                            jo.Remove("xsxb");
                            jo.Remove("nqjgr");
                            jo.Remove("dcgr");
                            jo.Remove("qjd");
                            jo.Remove("axwsy");
                            jo.Remove("lqjsc");
                            jo.Remove("syyytsc");
                            jo.Remove("hbsag");
                            jo.Remove("hbsab");
                            jo.Remove("hbeag");
                            jo.Remove("hbeab");
                            jo.Remove("hbcab");
                            jo.Remove("hivsc");
                            jo.Remove("mdlxt");
                            jo.Remove("hivsc");
                            jo.Remove("fzbdigg");
                            jo.Remove("jxbbdigg");
                            jo.Remove("jxbbdigm");
                            jo.Remove("gxtigg");
                            jo.Remove("gxtigm");

                            jo.Remove("hyjc_ysid");
                            jo.Remove("hyjc_jcrq");
                            // hyjc_jcjgid is removed here so the current unit can be added without
                            // a duplicate key.
                            jo.Remove("hyjc_jcjgid");
                            jo.Add("rh", "阳性");
                            jo.Add("xsxb", "阴性");
                            jo.Add("nqjgr", "阴性");
                            jo.Add("dcgr", "阴性");
                            jo.Add("qjd", "阴性");
                            jo.Add("axwsy", "阴性");
                            jo.Add("lqjsc", "阴性");
                            jo.Add("syyytsc", "阴性");
                            jo.Add("hbsag", "阴性");
                            jo.Add("hbsab", "阴性");
                            jo.Add("hbeag", "阴性");
                            jo.Add("hbeab", "阴性");
                            jo.Add("hbcab", "阴性");
                            jo.Add("hivsc", "阴性");
                            jo.Add("mdlxt", "阴性");
                            jo.Add("fzbdigg", "阴性");
                            jo.Add("jxbbdigg", "阴性");
                            jo.Add("jxbbdigm", "阴性");
                            jo.Add("gxtigg", "阴性");
                            jo.Add("gxtigm", "阴性");

                            jo.Add("hyjc_ysid", currentOperator.ryid);
                            jo.Add("hyjc_jcrq", DateTime.Now);
                            jo.Add("hyjc_jcjgid", currentOperator.dwid);

                            jo.Add("sysjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("sysjc_lrzt", "已录入");
                        }
                        // fkbcjc_yqys governs the bcjc fields, and their status goes out as
                        // bcjc_lrzt.
                        if (!_bsxwv.fkbcjc_yqys)
                        {
                            jo.Remove("bcjcjg");

                            jo.Remove("bc_jcysid");
                            jo.Remove("bc_jcrq");
                            jo.Remove("bc_jcjgid");
                            jo.Add("bcjcjg", "未见异常");
                            jo.Add("bc_jcysid", currentOperator.ryid);
                            jo.Add("bc_jcrq", DateTime.Now);
                            jo.Add("bc_jcjgid", currentOperator.dwid);

                            jo.Add("bcjc_lrzt", "未录入");
                        }
                        else
                        {
                            jo.Add("bcjc_lrzt", "已录入");
                        }
                    }
                    #endregion

                    #region 【基本资料数据带出处理】

                    // Basic info is read again because jo was replaced by the serialized record.
                    // It is added after the assessment fields.
                    PremaritalBasicRecord _sj_hjyy_jbzl_b = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);

                    #region 【评估报告读取数据处理】

                    // Only an assessment report for the current user's yhid with zt=0 is attached.
                    // Names added below must not already exist in jo or Add throws, so they have
                    // to stay clear of the serialized record's property names.
                    object pgbgsjid = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_pgbg   where  "

                    + "yhid='" + currentOperator.yhid + "' and  daid='" + EscapeSqlText(requst["daid"]) + "' and zt=0  ");

                    // No report, or one GetModel can't return, leaves every assessment key out of
                    // the output rather than empty.
                    if (pgbgsjid != null)
                    {
                        AssessmentRecord _sj_hjyy_pgbg = bSjhjyypgbg.GetModel(currentOperator.yhid, pgbgsjid.ToString());
                        if (_sj_hjyy_pgbg != null)
                        {
                            jo.Add("pgbgsjid", _sj_hjyy_pgbg.sjid);
                            jo.Add("pgbgjcjg", _sj_hjyy_pgbg.jcjg);
                            jo.Add("jgpd", _sj_hjyy_pgbg.jgpd);
                            jo.Add("pgbgyxyj", _sj_hjyy_pgbg.yxyj);
                            jo.Add("pgbgysjy", _sj_hjyy_pgbg.ysjy);
                            jo.Add("fxrq", _sj_hjyy_pgbg.fxrq);
                            jo.Add("pgbgzxzdjg", _sj_hjyy_pgbg.zxzdjg);
                            jo.Add("qz_qm", _sj_hjyy_pgbg.qz_qm);
                            jo.Add("qz_txrq", _sj_hjyy_pgbg.qz_txrq);
                            jo.Add("zf_qm", _sj_hjyy_pgbg.zf_qm);
                            jo.Add("zf_txrq", _sj_hjyy_pgbg.zf_txrq);
                            jo.Add("pgqk", _sj_hjyy_pgbg.pgqk);
                            jo.Add("ysqm", _sj_hjyy_pgbg.ysqm);
                            jo.Add("ys_txrq", _sj_hjyy_pgbg.ys_txrq);
                        }
                    }
                    #endregion
                    // A missing basic record leaves xm, n_xm and the other basic keys absent from
                    // the output.
                    if (_sj_hjyy_jbzl_b != null)
                    {
                        jo.Add("xm", _sj_hjyy_jbzl_b.xm);
                        jo.Add("n_xm", _sj_hjyy_jbzl_b.n_xm);
                        jo.Add("sfz_hm", _sj_hjyy_jbzl_b.sfz_hm);
                        jo.Add("n_sfz_hm", _sj_hjyy_jbzl_b.n_sfz_hm);
                        jo.Add("nl", _sj_hjyy_jbzl_b.nl);
                        jo.Add("n_nl", _sj_hjyy_jbzl_b.n_nl);
                        jo.Add("lxdh", _sj_hjyy_jbzl_b.lxdh);
                        jo.Add("n_lxdh", _sj_hjyy_jbzl_b.n_lxdh);
                    }
                    #endregion

                }
                else
                {
                    // No staged record means a blank form. All six section statuses are 未录入, and
                    // the defaults of both exam types are seeded whatever jclx was requested.
                    // Plain Adds are enough because jo holds only the basic-info keys at this
                    // point.
                    jo.Add("bsxw_lrzt", "未录入");
                    jo.Add("tgjc_lrzt", "未录入");
                    jo.Add("fkjc_lrzt", "未录入");
                    jo.Add("sysjc_lrzt", "未录入");
                    jo.Add("jcxx_lrzt", "未录入");
                    jo.Add("bcjc_lrzt", "未录入");

                    jo.Add("xygx", "无血缘关系");
                    jo.Add("jwhys", "无");
                    jo.Add("jws", "无");
                    jo.Add("xbs", "无");
                    jo.Add("sss", "无");
                    jo.Add("jzycs", "无");
                    jo.Add("jqhps", "无");
                    jo.Add("bsxw_jcysid", currentOperator.ryid);
                    jo.Add("bsxw_jcrq", DateTime.Now);
                    jo.Add("bsxw_jcjgid", currentOperator.dwid);

                    string sjlx = string.Empty;
                    // sjlx names the other exam type, so a new 婚检 form is prefilled from an
                    // existing 孕优 physical exam and the other way round.
                    if (requst["jclx"] == "婚检") { sjlx = "孕优"; } else if (requst["jclx"] == "孕优") { sjlx = "婚检"; }
                    object obj = DbHelper.GetSingle("select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where  "
                        + "daid='" + EscapeSqlText(requst["daid"]) + "' and jclx='" + sjlx + "'");
                    if (obj != null)
                    {
                        FemaleHistoryRecord _bsxwv = bSjhjyybsxwv.GetModel(currentOperator.yhid, obj.ToString());
                        // In all three outcomes below, the tgjc examiner and date are stamped with
                        // the current operator and time. Only the physical-exam fields are copied
                        // from the other record.
                        if (_bsxwv != null)
                        {
                            jo.Add("sg", _bsxwv.sg);
                            jo.Add("tz", _bsxwv.tz);
                            jo.Add("tzzs", _bsxwv.tzzs);

                            #region 默认值赋值判断
                            if (_bsxwv.xy1 != DefaultValue.DefaultValueForByte) jo.Add("xy1", _bsxwv.xy1); else jo.Add("xy1", "");
                            if (_bsxwv.xy2 != DefaultValue.DefaultValueForByte) jo.Add("xy2", _bsxwv.xy2); else jo.Add("xy2", "");
                            if (_bsxwv.xl != DefaultValue.DefaultValueForByte) jo.Add("xl", _bsxwv.xl); else jo.Add("xl", "");
                            #endregion
                            jo.Add("jszt", _bsxwv.jszt);
                            jo.Add("jszt_yc", _bsxwv.jszt_yc);
                            jo.Add("tstt", _bsxwv.tstt);
                            jo.Add("tstt_yc", _bsxwv.tstt_yc);
                            jo.Add("wg", _bsxwv.wg);
                            jo.Add("wg_yc", _bsxwv.wg_yc);
                            jo.Add("tsmr", _bsxwv.tsmr);
                            jo.Add("tsmr_yc", _bsxwv.tsmr_yc);
                            jo.Add("pf", _bsxwv.pf);
                            jo.Add("pf_yc", _bsxwv.pf_yc);
                            jo.Add("jzx", _bsxwv.jzx);
                            jo.Add("jzx_yc", _bsxwv.jzx_yc);
                            jo.Add("zy", _bsxwv.zy);
                            jo.Add("zy_yc", _bsxwv.zy_yc);
                            jo.Add("fei", _bsxwv.fei);
                            jo.Add("fei_yc", _bsxwv.fei_yc);
                            jo.Add("gan", _bsxwv.gan);
                            jo.Add("gan_yc", _bsxwv.gan_yc);
                            jo.Add("szjz", _bsxwv.szjz);
                            jo.Add("szjz_yc", _bsxwv.szjz_yc);
                            jo.Add("zl", _bsxwv.zl);
                            jo.Add("bsnl", _bsxwv.bsnl);
                            jo.Add("xn", _bsxwv.xn);

                            // The examiner and date are stamped even when values were copied,
                            // since the copied record belongs to another exam.
                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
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

                            jo.Add("tgjc_jcysid", currentOperator.ryid);
                            jo.Add("tgjc_jcrq", DateTime.Now);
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

                        jo.Add("tgjc_jcysid", currentOperator.ryid);
                        jo.Add("tgjc_jcrq", DateTime.Now);
                    }

                    // From here on every section takes fixed defaults; nothing more is copied from
                    // the other record.
                    jo.Add("gc_wy", "未见异常");
                    jo.Add("gc_fmw", "正常");
                    jo.Add("gc_fj", "未见异常");
                    jo.Add("ydjc_szdjx", "未见异常");
                    jo.Add("ydjc_fj", "未见异常");
                    jo.Add("ydjc_ym", "未见异常");
                    jo.Add("rfqk", "正常");

                    jo.Add("fkjc_jcysid", currentOperator.ryid);
                    jo.Add("fkjc_jcrq", DateTime.Now);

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
                    jo.Add("ydfwm", "未见异常");

                    jo.Add("hyjc_ysid", currentOperator.ryid);
                    jo.Add("hyjc_jcrq", DateTime.Now);
                    jo.Add("hyjc_jcjgid", currentOperator.dwid);

                    jo.Add("jcysid", currentOperator.ryid);
                    jo.Add("jcrq", DateTime.Now);
                    jo.Add("jcjgid", currentOperator.dwid);

                    jo.Add("chb", "否");
                    jo.Add("fkjb", "无");
                    jo.Add("fyyw", "无");
                    jo.Add("zsym", "否");
                    jo.Add("jsrl", "是");
                    jo.Add("yssc", "否");
                    jo.Add("sysrsh", "否");
                    jo.Add("hjys", "否");
                    jo.Add("tybycs", "否");
                    jo.Add("sfgl", "是");
                    jo.Add("yuejl", "中");
                    jo.Add("tj", "无");
                    jo.Add("cjhy", "否");
                    jo.Add("znstqk", "健康");
                    jo.Add("pgc", "否");
                    jo.Add("fmqxe", "否");
                    jo.Add("xy", "否");
                    jo.Add("bdxy", "否");
                    jo.Add("yj", "否");
                    jo.Add("kc", "否");
                    jo.Add("yycx", "否");
                    jo.Add("gzyl", "无");
                    jo.Add("tsgx", "无");
                    jo.Add("jjyl", "无");
                    jo.Add("hyzb", "是");
                    jo.Add("rh", "阳性");
                    jo.Add("xsxb", "阴性");
                    jo.Add("nqjgr", "阴性");
                    jo.Add("dcgr", "阴性");
                    jo.Add("qjd", "阴性");
                    jo.Add("axwsy", "阴性");
                    jo.Add("lqjsc", "阴性");
                    jo.Add("syyytsc", "阴性");
                    jo.Add("hbsag", "阴性");
                    jo.Add("hbsab", "阴性");
                    jo.Add("hbeag", "阴性");
                    jo.Add("hbeab", "阴性");
                    jo.Add("hbcab", "阴性");
                    jo.Add("hivsc", "阴性");
                    jo.Add("mdlxt", "阴性");
                    jo.Add("fzbdigg", "阴性");
                    jo.Add("jxbbdigg", "阴性");
                    jo.Add("jxbbdigm", "阴性");
                    jo.Add("gxtigg", "阴性");
                    jo.Add("gxtigm", "阴性");
                    jo.Add("bcjcjg", "未见异常");
                    jo.Add("bc_jcysid", currentOperator.ryid);
                    jo.Add("bc_jcrq", DateTime.Now);
                    jo.Add("bc_jcjgid", currentOperator.dwid);
                }

                // Data is appended only if strMsg is still empty, and only then is the code set to
                // _200. If strMsg was already set, that message is returned with whatever strCode
                // holds and no data from this call.
                if (string.IsNullOrEmpty(strMsg)) { strCode = StatusCode._200; strMsg = "数据读取成功"; this._json.Append(JsonHelper.SerializeObject(jo)); }
            }
            catch (Exception ex)
            {
                // The exception message becomes strMsg. strCode is not touched here, so it keeps
                // its previous value.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // _json is appended to and never cleared here, so any content already in it is
            // returned as well. Trailing commas are trimmed before it is wrapped under "data".
            return JString.CallBackCode(strCode, strMsg, "data", this._json.ToString().TrimEnd(','));
        }
        #endregion
    }
}
