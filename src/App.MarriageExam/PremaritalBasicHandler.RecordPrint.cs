/*
 * Gathers, for the archive id in requst["daid"], a basic record, the newest male and female
 * history records for the exam types '孕优' and '婚检', an assessment report, a follow-up record,
 * delivery and newborn-defect tables, signature image URLs and a per-region monthly count, and
 * serializes them all into one JObject for a print view. The single method jbxxPrint does the work
 * only after the operator passes the print permission check, reading the shared handler state
 * requst, currentOperator and the b* business objects. Most sections follow one pattern: find the
 * newest sjid by daid with zt=0, load the full model through GetModelFilter, serialize it, then
 * replace default sentinel values with empty strings. The finished JSON is appended to the shared
 * _json buffer. The result always goes back through JString.CallBackCode with whatever strCode and
 * strMsg hold at the end.
 */
using AppInterFace;
using System;
using System.Collections.Generic;
using System.Data;
using JGeneral;
using DataModels;
using BusinessLogic;
using AppOpenIFS;
using eroStandComm;
using Newtonsoft.Json.Linq;
using JDBGeneral;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in the SQL text
        /// built by concatenation below. For example, a'b becomes a''b, which T-SQL reads back as
        /// a'b. A null input returns null, and concatenating null into a C# string adds nothing, so
        /// that literal ends up as ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 基本信息打印
        /// </summary>
        public string jbxxPrint()
        {
            // Any exception below ends in the catch block. That includes a failed query, an index
            // into an empty list, or Replace on a null district name. The catch only rewrites
            // strMsg, so the caller still gets a CallBackCode response, and strCode keeps the
            // value it had when the exception was thrown.
            try
            {
                // jo is the root of the response. Sections are added under fixed keys in this
                // order: jbzlData, bsxwnData, bsxwvData, bsxwnHqbjData, bsxwvHqbjData, pgbgData,
                // zysfData, rsjjData, then xse, dpscData and yywcsData when their conditions hold.
                JObject jo = new JObject();
                JObject jsondata = new JObject();
                // These section objects start empty. When the sjid lookup finds no row, the
                // section stays empty and prints as {}. When an sjid is found but no model matches
                // it, the section is set to null and prints as JSON null, so the client sees two
                // different shapes for the two kinds of miss.
                JObject jo_bsxwn = new JObject();
                JObject jo_bsxwv = new JObject();
                JObject jo_bsxwn_hqbj = new JObject();
                JObject jo_bsxwv_hqbj = new JObject();
                JObject jo_pgbg = new JObject();
                JObject jo_zyxsfb = new JObject();
                // jo_dpsc gets its two signature URLs only when the basic record exists; otherwise
                // dpscData is printed as an empty object.
                JObject jo_dpsc = new JObject();
                // The check is made against the table name "sj_hjyy_jbzl" with the action "print".
                // When it fails, AppCheckOperator fills strCode and strMsg through the ref
                // arguments, nothing is appended to _json, and control falls through to the final
                // return.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_hjyy_jbzl", "print", ref strCode, ref strMsg))
                {
                    // The basic record is keyed by the operator's yhid and the requested daid.
                    // When it is null, jbzlData becomes JSON null and the dpscData and yywcsData
                    // sections are skipped later on.
                    PremaritalBasicRecord hjyy_jbzl = bSjhjyyjbzl.GetModel(currentOperator.yhid, requst["daid"]);
                    if (hjyy_jbzl != null)
                    {
                        // The record is loaded again through the filter path, using the daid taken
                        // from the model just loaded. The first match is the source of every
                        // jbzlData property and of the four district ids used below.
                        List<PremaritalBasicRecord> wdjd_jbzl_list = bSjhjyyjbzl.GetModelFilter(currentOperator.yhid, " and daid='" + EscapeSql(hjyy_jbzl.daid) + "'");
                        if (wdjd_jbzl_list.Count > 0)
                        {
                            // The model is serialized with JsonHelper and parsed back into a
                            // JObject so single properties can be removed, replaced or added
                            // before output.
                            jsondata = JObject.Parse(JsonHelper.SerializeObject(wdjd_jbzl_list[0]));
                            if (wdjd_jbzl_list[0].fwrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                // JObject.Add throws when the property name already exists, so the
                                // property is removed first. Here the date that equals
                                // DefaultValueForNullDate becomes "" instead of the sentinel date.
                                jsondata.Remove("fwrq");
                                jsondata.Add("fwrq", "");
                            }
                        }
                        // The service organisation code fwjg leads to its district through dqid.
                        // Those district names become the unprefixed sheng, shi, xian and xiang
                        // keys.
                        OrganizationCode wdjd_dwxx = bDmxtgldwdm.GetModel(currentOperator.yhid, hjyy_jbzl.fwjg);
                        if (wdjd_dwxx != null)
                        {
                            AdminDistrict _dm_xtgl_xzdq = bDmxtglxzdq.GetModel(currentOperator.yhid, wdjd_dwxx.dqid);
                            if (_dm_xtgl_xzdq != null)
                            {
                                // String.Replace removes every occurrence of the character, not
                                // only a trailing one. For example, a sheng value "X省" prints as
                                // "X", and a xian value "Y区" prints as "Y"; a name with the same
                                // character in the middle loses that one too. xian and xiang each
                                // strip two possible characters.
                                jsondata.Add("sheng", _dm_xtgl_xzdq.sheng.Replace("省", ""));
                                jsondata.Add("shi", _dm_xtgl_xzdq.shi.Replace("市", ""));
                                jsondata.Add("xian", _dm_xtgl_xzdq.xian.Replace("县", "").Replace("区", ""));
                                jsondata.Add("xiang", _dm_xtgl_xzdq.xiang.Replace("乡", "").Replace("镇", ""));
                            }
                        }
                        // Four district lookups follow, each writing keys under its own prefix:
                        // hkdz_ and n_hkdz_ from the two hkdz_dqid fields, then jtzz_ and n_jtzz_
                        // from the two xzdz_dqid fields. A district id with no match simply leaves
                        // that group of keys out.
                        AdminDistrict hkdz_xzdq = bDmxtglxzdq.GetModel(currentOperator.yhid, wdjd_jbzl_list[0].hkdz_dqid);
                        if (hkdz_xzdq != null)  
                        {
                            jsondata.Add("hkdz_sheng", hkdz_xzdq.sheng.Replace("省", ""));
                            jsondata.Add("hkdz_shi", hkdz_xzdq.shi.Replace("市", ""));
                            jsondata.Add("hkdz_xian", hkdz_xzdq.xian.Replace("县", "").Replace("区", ""));
                            jsondata.Add("hkdz_xiang", hkdz_xzdq.xiang.Replace("乡", "").Replace("镇", ""));
                            // Unlike the service location, these address groups also emit the
                            // village name cun, and they emit it unchanged with no characters
                            // stripped.
                            jsondata.Add("hkdz_cun", hkdz_xzdq.cun);
                        }
                        AdminDistrict n_hkdz_xzdq = bDmxtglxzdq.GetModel(currentOperator.yhid, wdjd_jbzl_list[0].n_hkdz_dqid);
                        if (n_hkdz_xzdq != null)  
                        {
                            jsondata.Add("n_hkdz_sheng", n_hkdz_xzdq.sheng.Replace("省", ""));
                            jsondata.Add("n_hkdz_shi", n_hkdz_xzdq.shi.Replace("市", ""));
                            jsondata.Add("n_hkdz_xian", n_hkdz_xzdq.xian.Replace("县", "").Replace("区", ""));
                            jsondata.Add("n_hkdz_xiang", n_hkdz_xzdq.xiang.Replace("乡", "").Replace("镇", ""));
                            jsondata.Add("n_hkdz_cun", n_hkdz_xzdq.cun);
                        }
                        // The xzdz_dqid district is written under jtzz_ keys, so the output key
                        // names do not follow the source field names.
                        AdminDistrict xzdz_xzdq = bDmxtglxzdq.GetModel(currentOperator.yhid, wdjd_jbzl_list[0].xzdz_dqid);
                        if (xzdz_xzdq != null)
                        {
                            jsondata.Add("jtzz_sheng", xzdz_xzdq.sheng.Replace("省", ""));
                            jsondata.Add("jtzz_shi", xzdz_xzdq.shi.Replace("市", ""));
                            jsondata.Add("jtzz_xian", xzdz_xzdq.xian.Replace("县", "").Replace("区", ""));
                            jsondata.Add("jtzz_xiang", xzdz_xzdq.xiang.Replace("乡", "").Replace("镇", ""));
                            jsondata.Add("jtzz_cun", xzdz_xzdq.cun);
                        }
                        AdminDistrict n_xzdz_xzdq = bDmxtglxzdq.GetModel(currentOperator.yhid, wdjd_jbzl_list[0].n_xzdz_dqid);
                        if (n_xzdz_xzdq != null)  
                        {
                            jsondata.Add("n_jtzz_sheng", n_xzdz_xzdq.sheng.Replace("省", ""));
                            jsondata.Add("n_jtzz_shi", n_xzdz_xzdq.shi.Replace("市", ""));
                            jsondata.Add("n_jtzz_xian", n_xzdz_xzdq.xian.Replace("县", "").Replace("区", ""));
                            jsondata.Add("n_jtzz_xiang", n_xzdz_xzdq.xiang.Replace("乡", "").Replace("镇", ""));
                            jsondata.Add("n_jtzz_cun", n_xzdz_xzdq.cun);
                        }
                    }
                    else
                    {
                        // jo.Add with a null token stores a JSON null under jbzlData rather than
                        // leaving the key out.
                        jsondata = null;
                    }
                    jo.Add("jbzlData", jsondata);

                    // The newest male-side record id for this daid with exam type '孕优' and zt=0 is
                    // taken by ordering on cjrq descending. The null check below treats a null
                    // result as no matching row.
                    object o_n_bsxw = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where daid='" + EscapeSql(requst["daid"]) + "' and jclx='孕优' and zt=0  order by cjrq desc");
                    if (o_n_bsxw != null)
                    {
                        // The sjid from the first query picks exactly which record the business
                        // object loads, so "newest" is decided in SQL and not in GetModelFilter.
                        List<ExamRecord> _bsxwn_list = bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_n_bsxw.ToString()) + "'");
                        if (_bsxwn_list.Count > 0)
                        {
                            // Four date fields, zzrq, yyrq, qfsj and jcrq, get the same
                            // sentinel-to-empty replacement. Any other date keeps the format
                            // JsonHelper gave it.
                            jo_bsxwn = JObject.Parse(JsonHelper.SerializeObject(_bsxwn_list[0]));
                            if (_bsxwn_list[0].zzrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn.Remove("zzrq");
                                jo_bsxwn.Add("zzrq", "");
                            }
                            if (_bsxwn_list[0].yyrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn.Remove("yyrq");
                                jo_bsxwn.Add("yyrq", "");
                            }
                            if (_bsxwn_list[0].qfsj == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn.Remove("qfsj");
                                jo_bsxwn.Add("qfsj", "");
                            }
                            if (_bsxwn_list[0].jcrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn.Remove("jcrq");
                                jo_bsxwn.Add("jcrq", "");
                            }
                            // Each byte field is always removed and then added back, either with
                            // its value or with "" when it equals DefaultValueForByte. For
                            // example, tjz equal to that default prints "tjz": "". Re-adding also
                            // moves these properties to the end of the object.
                            jo_bsxwn.Remove("tjz");
                            if (_bsxwn_list[0].tjz != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("tjz", _bsxwn_list[0].tjz);
                            else
                                jo_bsxwn.Add("tjz", "");
                            jo_bsxwn.Remove("xy1");
                            if (_bsxwn_list[0].xy1 != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("xy1", _bsxwn_list[0].xy1);
                            else
                                jo_bsxwn.Add("xy1", "");
                            jo_bsxwn.Remove("xy2");
                            if (_bsxwn_list[0].xy2 != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("xy2", _bsxwn_list[0].xy2);
                            else
                                jo_bsxwn.Add("xy2", "");
                            jo_bsxwn.Remove("tjy");
                            if (_bsxwn_list[0].tjy != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("tjy", _bsxwn_list[0].tjy);
                            else
                                jo_bsxwn.Add("tjy", "");
                            jo_bsxwn.Remove("jjz");
                            if (_bsxwn_list[0].jjz != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("jjz", _bsxwn_list[0].jjz);
                            else
                                jo_bsxwn.Add("jjz", "");
                            jo_bsxwn.Remove("jjy");
                            if (_bsxwn_list[0].jjy != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("jjy", _bsxwn_list[0].jjy);
                            else
                                jo_bsxwn.Add("jjy", "");
                            jo_bsxwn.Remove("xl");
                            if (_bsxwn_list[0].xl != DefaultValue.DefaultValueForByte)
                                jo_bsxwn.Add("xl", _bsxwn_list[0].xl);
                            else
                                jo_bsxwn.Add("xl", "");
                            // The decimal fields gbzam and jg use DefaultValueForDecimal as their
                            // empty marker in the same way.
                            jo_bsxwn.Remove("gbzam");
                            if (_bsxwn_list[0].gbzam != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwn.Add("gbzam", _bsxwn_list[0].gbzam);
                            else
                                jo_bsxwn.Add("gbzam", "");
                            jo_bsxwn.Remove("jg");
                            if (_bsxwn_list[0].jg != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwn.Add("jg", _bsxwn_list[0].jg);
                            else
                                jo_bsxwn.Add("jg", "");

                            // The two signature URLs come from the image table by daid, by the
                            // grid value (n_grid here, grid next) and by the operator's yhid, with
                            // zt=0. There is no ORDER BY, so when several rows match, top 1
                            // returns whichever row the database yields first.
                            object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (n_sign_url != null)
                            {
                                jo_bsxwn.Add("nsignUrl", n_sign_url.ToString());
                            }
                            else
                            {
                                // A missing signature is emitted as an empty string, so nsignUrl
                                // and vsignUrl are always present in a filled section.
                                jo_bsxwn.Add("nsignUrl", "");
                            }
                            object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (v_sign_url != null)
                            {
                                jo_bsxwn.Add("vsignUrl", v_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwn.Add("vsignUrl", "");
                            }


                        }
                        else
                        {
                            // A null here means the sjid was found but its model was not, unlike
                            // the empty object left when no sjid exists at all.
                            jo_bsxwn = null;
                        }
                    }
                    // The key is added in every case, holding a filled object, {} or null.
                    jo.Add("bsxwnData", jo_bsxwn);

                    // This is the female-side table with the same exam type '孕优'. Its sections use
                    // a different set of numeric fields than the male side.
                    object o_v_bsxw = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where daid='" + EscapeSql(requst["daid"]) + "' and jclx='孕优'  and zt=0  order by cjrq desc");
                    if (o_v_bsxw != null)
                    {
                        List<FemaleHistoryRecord> _bsxwv_list = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_v_bsxw.ToString()) + "'");
                        if (_bsxwv_list.Count > 0)
                        {
                            jo_bsxwv = JObject.Parse(JsonHelper.SerializeObject(_bsxwv_list[0]));
                            if (_bsxwv_list[0].zzrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv.Remove("zzrq");
                                jo_bsxwv.Add("zzrq", "");
                            }
                            if (_bsxwv_list[0].yyrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv.Remove("yyrq");
                                jo_bsxwv.Add("yyrq", "");
                            }
                            if (_bsxwv_list[0].qfsj == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv.Remove("qfsj");
                                jo_bsxwv.Add("qfsj", "");
                            }
                            if (_bsxwv_list[0].jcrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv.Remove("jcrq");
                                jo_bsxwv.Add("jcrq", "");
                            }

                            // On this side only xy1, xy2 and xl are byte fields. xhdb, hxb, xxb,
                            // bxb, xt, gbzam, jg and cjzxjs are treated as decimals with
                            // DefaultValueForDecimal as the empty marker.
                            jo_bsxwv.Remove("xy1");
                            if (_bsxwv_list[0].xy1 != DefaultValue.DefaultValueForByte)
                                jo_bsxwv.Add("xy1", _bsxwv_list[0].xy1);
                            else
                                jo_bsxwv.Add("xy1", "");
                            jo_bsxwv.Remove("xy2");
                            if (_bsxwv_list[0].xy2 != DefaultValue.DefaultValueForByte)
                                jo_bsxwv.Add("xy2", _bsxwv_list[0].xy2);
                            else
                                jo_bsxwv.Add("xy2", "");
                            jo_bsxwv.Remove("xl");
                            if (_bsxwv_list[0].xl != DefaultValue.DefaultValueForByte)
                                jo_bsxwv.Add("xl", _bsxwv_list[0].xl);
                            else
                                jo_bsxwv.Add("xl", "");
                            jo_bsxwv.Remove("xhdb");
                            if (_bsxwv_list[0].xhdb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("xhdb", _bsxwv_list[0].xhdb);
                            else
                                jo_bsxwv.Add("xhdb", "");
                            jo_bsxwv.Remove("hxb");
                            if (_bsxwv_list[0].hxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("hxb", _bsxwv_list[0].hxb);
                            else
                                jo_bsxwv.Add("hxb", "");
                            jo_bsxwv.Remove("xxb");
                            if (_bsxwv_list[0].xxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("xxb", _bsxwv_list[0].xxb);
                            else
                                jo_bsxwv.Add("xxb", "");
                            jo_bsxwv.Remove("bxb");
                            if (_bsxwv_list[0].bxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("bxb", _bsxwv_list[0].bxb);
                            else
                                jo_bsxwv.Add("bxb", "");
                            jo_bsxwv.Remove("xt");
                            if (_bsxwv_list[0].xt != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("xt", _bsxwv_list[0].xt);
                            else
                                jo_bsxwv.Add("xt", "");
                            jo_bsxwv.Remove("gbzam");
                            if (_bsxwv_list[0].gbzam != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("gbzam", _bsxwv_list[0].gbzam);
                            else
                                jo_bsxwv.Add("gbzam", "");
                            jo_bsxwv.Remove("jg");
                            if (_bsxwv_list[0].jg != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("jg", _bsxwv_list[0].jg);
                            else
                                jo_bsxwv.Add("jg", "");
                            jo_bsxwv.Remove("cjzxjs");
                            if (_bsxwv_list[0].cjzxjs != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv.Add("cjzxjs", _bsxwv_list[0].cjzxjs);
                            else
                                jo_bsxwv.Add("cjzxjs", "");

                            // Each section runs its own pair of signature queries with the same
                            // parameters. A full print can therefore issue up to twelve of these
                            // lookups, and all of them return the same two URLs.
                            object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (n_sign_url != null)
                            {
                                jo_bsxwv.Add("nsignUrl", n_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwv.Add("nsignUrl", "");
                            }
                            object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (v_sign_url != null)
                            {
                                jo_bsxwv.Add("vsignUrl", v_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwv.Add("vsignUrl", "");
                            }
                        }
                        else
                        {
                            jo_bsxwv = null;
                        }
                    }
                    // jo_bsxwv is stored in jo here but is still changed further down when the
                    // photo URL is attached.
                    jo.Add("bsxwvData", jo_bsxwv);

                    // This repeats the male-side lookup with exam type '婚检' and writes the result
                    // under bsxwnHqbjData. Field handling matches the '孕优' section exactly.
                    object o_n_bsxw_hqbj = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn where daid='" + EscapeSql(requst["daid"]) + "' and jclx='婚检' and zt=0  order by cjrq desc");
                    if (o_n_bsxw_hqbj != null)
                    {
                        List<ExamRecord> _bsxwn_list = bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_n_bsxw_hqbj.ToString()) + "'");
                        if (_bsxwn_list.Count > 0)
                        {
                            jo_bsxwn_hqbj = JObject.Parse(JsonHelper.SerializeObject(_bsxwn_list[0]));
                            if (_bsxwn_list[0].zzrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn_hqbj.Remove("zzrq");
                                jo_bsxwn_hqbj.Add("zzrq", "");
                            }
                            if (_bsxwn_list[0].yyrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn_hqbj.Remove("yyrq");
                                jo_bsxwn_hqbj.Add("yyrq", "");
                            }
                            if (_bsxwn_list[0].qfsj == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn_hqbj.Remove("qfsj");
                                jo_bsxwn_hqbj.Add("qfsj", "");
                            }
                            if (_bsxwn_list[0].jcrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwn_hqbj.Remove("jcrq");
                                jo_bsxwn_hqbj.Add("jcrq", "");
                            }
                            jo_bsxwn_hqbj.Remove("tjz");
                            if (_bsxwn_list[0].tjz != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("tjz", _bsxwn_list[0].tjz);
                            else
                                jo_bsxwn_hqbj.Add("tjz", "");
                            jo_bsxwn_hqbj.Remove("xy1");
                            if (_bsxwn_list[0].xy1 != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("xy1", _bsxwn_list[0].xy1);
                            else
                                jo_bsxwn_hqbj.Add("xy1", "");
                            jo_bsxwn_hqbj.Remove("xy2");
                            if (_bsxwn_list[0].xy2 != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("xy2", _bsxwn_list[0].xy2);
                            else
                                jo_bsxwn_hqbj.Add("xy2", "");
                            jo_bsxwn_hqbj.Remove("tjy");
                            if (_bsxwn_list[0].tjy != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("tjy", _bsxwn_list[0].tjy);
                            else
                                jo_bsxwn_hqbj.Add("tjy", "");
                            jo_bsxwn_hqbj.Remove("jjz");
                            if (_bsxwn_list[0].jjz != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("jjz", _bsxwn_list[0].jjz);
                            else
                                jo_bsxwn_hqbj.Add("jjz", "");
                            jo_bsxwn_hqbj.Remove("jjy");
                            if (_bsxwn_list[0].jjy != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("jjy", _bsxwn_list[0].jjy);
                            else
                                jo_bsxwn_hqbj.Add("jjy", "");
                            jo_bsxwn_hqbj.Remove("xl");
                            if (_bsxwn_list[0].xl != DefaultValue.DefaultValueForByte)
                                jo_bsxwn_hqbj.Add("xl", _bsxwn_list[0].xl);
                            else
                                jo_bsxwn_hqbj.Add("xl", "");
                            jo_bsxwn_hqbj.Remove("gbzam");
                            if (_bsxwn_list[0].gbzam != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwn_hqbj.Add("gbzam", _bsxwn_list[0].gbzam);
                            else
                                jo_bsxwn_hqbj.Add("gbzam", "");
                            jo_bsxwn_hqbj.Remove("jg");
                            if (_bsxwn_list[0].jg != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwn_hqbj.Add("jg", _bsxwn_list[0].jg);
                            else
                                jo_bsxwn_hqbj.Add("jg", "");

                            object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (n_sign_url != null)
                            {
                                jo_bsxwn_hqbj.Add("nsignUrl", n_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwn_hqbj.Add("nsignUrl", "");
                            }
                            object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (v_sign_url != null)
                            {
                                jo_bsxwn_hqbj.Add("vsignUrl", v_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwn_hqbj.Add("vsignUrl", "");
                            }
                        }
                        else
                        {
                            jo_bsxwn_hqbj = null;
                        }
                    }
                    jo.Add("bsxwnHqbjData", jo_bsxwn_hqbj);

                    // This repeats the female-side lookup with exam type '婚检' and writes the
                    // result under bsxwvHqbjData, with the same byte and decimal fields as the
                    // '孕优' female section.
                    object o_v_bsxw_hqbj = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv where daid='" + EscapeSql(requst["daid"]) + "' and jclx='婚检'  and zt=0  order by cjrq desc");
                    if (o_v_bsxw_hqbj != null)
                    {
                        List<FemaleHistoryRecord> _bsxwv_list = bSjhjyybsxwv.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_v_bsxw_hqbj.ToString()) + "'");
                        if (_bsxwv_list.Count > 0)
                        {
                            jo_bsxwv_hqbj = JObject.Parse(JsonHelper.SerializeObject(_bsxwv_list[0]));
                            if (_bsxwv_list[0].zzrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv_hqbj.Remove("zzrq");
                                jo_bsxwv_hqbj.Add("zzrq", "");
                            }
                            if (_bsxwv_list[0].yyrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv_hqbj.Remove("yyrq");
                                jo_bsxwv_hqbj.Add("yyrq", "");
                            }
                            if (_bsxwv_list[0].qfsj == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv_hqbj.Remove("qfsj");
                                jo_bsxwv_hqbj.Add("qfsj", "");
                            }
                            if (_bsxwv_list[0].jcrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_bsxwv_hqbj.Remove("jcrq");
                                jo_bsxwv_hqbj.Add("jcrq", "");
                            }

                            jo_bsxwv_hqbj.Remove("xy1");
                            if (_bsxwv_list[0].xy1 != DefaultValue.DefaultValueForByte)
                                jo_bsxwv_hqbj.Add("xy1", _bsxwv_list[0].xy1);
                            else
                                jo_bsxwv_hqbj.Add("xy1", "");
                            jo_bsxwv_hqbj.Remove("xy2");
                            if (_bsxwv_list[0].xy2 != DefaultValue.DefaultValueForByte)
                                jo_bsxwv_hqbj.Add("xy2", _bsxwv_list[0].xy2);
                            else
                                jo_bsxwv_hqbj.Add("xy2", "");
                            jo_bsxwv_hqbj.Remove("xl");
                            if (_bsxwv_list[0].xl != DefaultValue.DefaultValueForByte)
                                jo_bsxwv_hqbj.Add("xl", _bsxwv_list[0].xl);
                            else
                                jo_bsxwv_hqbj.Add("xl", "");
                            jo_bsxwv_hqbj.Remove("xhdb");
                            if (_bsxwv_list[0].xhdb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("xhdb", _bsxwv_list[0].xhdb);
                            else
                                jo_bsxwv_hqbj.Add("xhdb", "");
                            jo_bsxwv_hqbj.Remove("hxb");
                            if (_bsxwv_list[0].hxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("hxb", _bsxwv_list[0].hxb);
                            else
                                jo_bsxwv_hqbj.Add("hxb", "");
                            jo_bsxwv_hqbj.Remove("xxb");
                            if (_bsxwv_list[0].xxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("xxb", _bsxwv_list[0].xxb);
                            else
                                jo_bsxwv_hqbj.Add("xxb", "");
                            jo_bsxwv_hqbj.Remove("bxb");
                            if (_bsxwv_list[0].bxb != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("bxb", _bsxwv_list[0].bxb);
                            else
                                jo_bsxwv_hqbj.Add("bxb", "");
                            jo_bsxwv_hqbj.Remove("xt");
                            if (_bsxwv_list[0].xt != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("xt", _bsxwv_list[0].xt);
                            else
                                jo_bsxwv_hqbj.Add("xt", "");
                            jo_bsxwv_hqbj.Remove("gbzam");
                            if (_bsxwv_list[0].gbzam != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("gbzam", _bsxwv_list[0].gbzam);
                            else
                                jo_bsxwv_hqbj.Add("gbzam", "");
                            jo_bsxwv_hqbj.Remove("jg");
                            if (_bsxwv_list[0].jg != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("jg", _bsxwv_list[0].jg);
                            else
                                jo_bsxwv_hqbj.Add("jg", "");
                            jo_bsxwv_hqbj.Remove("cjzxjs");
                            if (_bsxwv_list[0].cjzxjs != DefaultValue.DefaultValueForDecimal)
                                jo_bsxwv_hqbj.Add("cjzxjs", _bsxwv_list[0].cjzxjs);
                            else
                                jo_bsxwv_hqbj.Add("cjzxjs", "");

                            object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (n_sign_url != null)
                            {
                                jo_bsxwv_hqbj.Add("nsignUrl", n_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwv_hqbj.Add("nsignUrl", "");
                            }
                            object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (v_sign_url != null)
                            {
                                jo_bsxwv_hqbj.Add("vsignUrl", v_sign_url.ToString());
                            }
                            else
                            {
                                jo_bsxwv_hqbj.Add("vsignUrl", "");
                            }
                        }
                        else
                        {
                            jo_bsxwv_hqbj = null;
                        }
                    }
                    jo.Add("bsxwvHqbjData", jo_bsxwv_hqbj);


                    // bccrlx is the table name used as a type key when the photo record is looked
                    // up.
                    string bccrlx = "sj_hjyy_bsxwv";
                    // bccrid is the requested daid. It is matched against yzid in the order table
                    // to find the check id.
                    string bccrid = requst["daid"];
                    //解析现场已采集数据获取检查id     
                    object sjid = DbHelper.GetSingle(@"select top 1 jzid from " + DbHelper._FN + ".dbo.sj_fybj_yzjl where yzid='" + EscapeSql(bccrid) + "'");
                    if (sjid != null)
                    {
                        // An imaging-check model has to exist for this check id and daid before
                        // the photo record is looked up at all.
                        ExamOrderImagingCheck yxjcModel = bSjfybjyzjlyxjc.GetModel(currentOperator.yhid, sjid.ToString(), bccrid);
                        if (yxjcModel != null)
                        {
                            sj_photo_yzjl pzModel = bSjphotoyzjl.GetModel(currentOperator.yhid,
                                bccrlx, sjid.ToString());
                            // jo_bsxwv had no other parent when it was added to jo, so jo holds
                            // this same instance and the later Add still shows in the output. If
                            // no sjid was found earlier, jo_bsxwv is the empty object and imgUrlBc
                            // becomes its only property. If the model was missing, jo_bsxwv is
                            // null and the URL is dropped.
                            if (pzModel != null && jo_bsxwv != null)
                            {
                                jo_bsxwv.Add("imgUrlBc", pzModel.httpurl);
                            }
                        }
                    }


                    // The newest assessment report for the daid has no exam-type filter. Only the
                    // two signature URLs are added to it; no sentinel values are cleaned here.
                    object o_pgbg = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_pgbg where daid='" + EscapeSql(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (o_pgbg != null)
                    {
                        List<AssessmentRecord> _pgbg_list = bSjhjyypgbg.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_pgbg.ToString()) + "'");
                        if (_pgbg_list.Count > 0)
                        {
                            jo_pgbg = JObject.Parse(JsonHelper.SerializeObject(_pgbg_list[0]));
                            object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (n_sign_url != null)
                            {
                                jo_pgbg.Add("nsignUrl", n_sign_url.ToString());
                            }
                            else
                            {
                                jo_pgbg.Add("nsignUrl", "");
                            }
                            object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                            if (v_sign_url != null)
                            {
                                jo_pgbg.Add("vsignUrl", v_sign_url.ToString());
                            }
                            else
                            {
                                jo_pgbg.Add("vsignUrl", "");
                            }
                        }
                        else
                        {
                            jo_pgbg = null;
                        }
                    }
                    jo.Add("pgbgData", jo_pgbg);

                    // The newest follow-up record is serialized as is, except that its sfrq date
                    // is replaced when it equals the null-date sentinel.
                    object o_zysfdj = DbHelper.GetSingle(@"select top 1 sjid from " + DbHelper._FN + ".dbo.sj_hjyy_zysfdj where daid='" + EscapeSql(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (o_zysfdj != null)
                    {
                        List<ProfessionalDiagnosisRecord> hjyynzysfdj_list = bSjhjyyzysfdj.GetModelFilter(currentOperator.yhid, " and sjid='" + EscapeSql(o_zysfdj.ToString()) + "'");
                        if (hjyynzysfdj_list.Count > 0)
                        {
                            jo_zyxsfb = JObject.Parse(JsonHelper.SerializeObject(hjyynzysfdj_list[0]));
                            if (hjyynzysfdj_list[0].sfrq == DefaultValue.DefaultValueForNullDate)  // 防止传参错误时，database给出默认值
                            {
                                jo_zyxsfb.Remove("sfrq");
                                jo_zyxsfb.Add("sfrq", "");
                            }
                        }
                        else
                        {
                            jo_zyxsfb = null;
                        }
                    }

                    // As with the earlier sections, zysfData holds a filled object, {} when no
                    // sjid was found, or null when the model was missing.
                    jo.Add("zysfData", jo_zyxsfb);

                    // ck_fmxx holds the defect text for the newborn currently being processed. dt
                    // collects one row per newborn for rsjjData.xse.
                    string ck_fmxx = string.Empty;
                    DataTable dt = new DataTable();
                    // ckid is read from the newest basic record with zt=0 for the requested daid,
                    // not from the hjyy_jbzl model loaded above.
                    object ckid = DbHelper.GetSingle(@"select top 1 ckid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where daid='" + EscapeSql(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (ckid != null)
                    {
                        // The delivery rows for this ckid and operator are taken with all columns.
                        // The table is emitted unchanged as rsjjData.fmxx, even when it has no
                        // rows.
                        DataTable fmxx = DbHelper.Query(@"select * from  " + DbHelper._FN + ".dbo.sj_ycf_ck_fmdj where yhid='" + currentOperator.yhid + "' and ckid='"
                            + EscapeSql(ckid.ToString()) + "' and zt=0 ").Tables[0];
                        if (fmxx.Rows.Count > 0)
                        {
                            // Newborn records and delivery records are both filtered by ckid with
                            // zt=0. The delivery list supplies fmfs and fmyz for every newborn
                            // row.
                            List<NewbornRecord> hjyynycfckxsedj_list = bSjycfckxsedj.GetModelFilter(currentOperator.yhid, " and ckid='"
                            + EscapeSql(ckid.ToString()) + "' and zt=0 ");
                            List<ScreeningFamilyRecord> hjyynycfckfmdj_list = bSjycfckfmdj.GetModelFilter(currentOperator.yhid, " and ckid='"
                             + EscapeSql(ckid.ToString()) + "' and zt=0 ");
                            // Columns are defined only when at least one newborn exists. Otherwise
                            // dt stays without columns and rows when it is serialized.
                            if (hjyynycfckxsedj_list.Count > 0)
                            {
                                dt.Columns.Add("tc");
                                dt.Columns.Add("xm");
                                dt.Columns.Add("xb");
                                dt.Columns.Add("csyz");
                                dt.Columns.Add("tz");
                                dt.Columns.Add("tw");
                                dt.Columns.Add("cssj");
                                dt.Columns.Add("csjj");
                                dt.Columns.Add("csqx");
                                dt.Columns.Add("qxqk");
                                dt.Columns.Add("qxys");
                                dt.Columns.Add("fmfs");
                                dt.Columns.Add("fmyz");
                                for (int h = 0; h < hjyynycfckxsedj_list.Count; h++)
                                {
                                    DataRow row = dt.NewRow();
                                    // The text is cleared for each newborn so one without defect
                                    // details does not inherit the text of the previous newborn.
                                    ck_fmxx = string.Empty;
                                    row["tc"] = hjyynycfckxsedj_list[h].tc;
                                    row["xm"] = hjyynycfckxsedj_list[h].xm;
                                    row["xb"] = hjyynycfckxsedj_list[h].xb;
                                    row["csyz"] = hjyynycfckxsedj_list[h].csyz;
                                    row["tz"] = hjyynycfckxsedj_list[h].tz;
                                    row["tw"] = hjyynycfckxsedj_list[h].tw;
                                    row["cssj"] = hjyynycfckxsedj_list[h].cssj;
                                    row["csjj"] = hjyynycfckxsedj_list[h].csjj;
                                    // Delivery method fields always come from the first delivery
                                    // record, so every newborn row of a multiple birth shows the
                                    // same fmfs and fmyz.
                                    row["fmfs"] = hjyynycfckfmdj_list[0].fmfs;
                                    row["fmyz"] = hjyynycfckfmdj_list[0].fmyz;
                                    row["qxys"] = hjyynycfckxsedj_list[h].qxys;
                                    // The csqx flag prints as "是" only when it is true; any other
                                    // value prints as "否".
                                    row["csqx"] = hjyynycfckxsedj_list[h].csqx == true ? "是" : "否";
                                    // Defect records are matched by the newborn's etid and the
                                    // ckid, but only their presence is checked. The detail rows
                                    // are then loaded by etid alone.
                                    List<DefectRecord> hjyynycfckqxedj_list = bSjycfckqxedj.GetModelFilter(currentOperator.yhid, " and etid='"
                                        + EscapeSql(hjyynycfckxsedj_list[h].etid) + "' and ckid='" + EscapeSql(ckid.ToString()) + "' and zt=0");
                                    if (hjyynycfckqxedj_list.Count > 0)
                                    {
                                        List<DefectDetail> hjyynycfckqxedj_mx_list = bSjycfckqxedjmx.GetModelFilter(currentOperator.yhid, " and etid='"
                                          + EscapeSql(hjyynycfckxsedj_list[h].etid) + "' and zt=0");
                                        if (hjyynycfckqxedj_mx_list.Count > 0)
                                        {
                                            //公共方法获得传入listname和listname_mx数组集的相关属性  
                                            List<String> listName = new List<String>();
                                            // listName gives rs2Array the two names that label
                                            // each detail pair, zdxm and zdxm_mx.
                                            listName.Add("zdxm");
                                            listName.Add("zdxm_mx");
                                            List<List<String>> parentlist = new List<List<String>>();
                                            List<String> list;
                                            // Each detail adds its [zdxm, zdxm_mx] pair, and
                                            // rs2Array runs after every addition over the growing
                                            // list. With three details it runs on one, two, then
                                            // three pairs, and the three-pair result is the one
                                            // kept.
                                            for (int j = 0; j < hjyynycfckqxedj_mx_list.Count; j++)
                                            {
                                                list = new List<string>();
                                                list.Add(hjyynycfckqxedj_mx_list[j].zdxm);
                                                list.Add(hjyynycfckqxedj_mx_list[j].zdxm_mx);
                                                parentlist.Add(list);
                                                ck_fmxx = rs2Array(listName, parentlist);
                                            }
                                        }
                                    }

                                    // qxqk is "" when the newborn has no defect record or no
                                    // detail rows.
                                    row["qxqk"] = ck_fmxx;
                                    dt.Rows.Add(row);
                                }
                            }
                        }
                        // The success code is set here, before the remaining sections run. An
                        // exception after this point still returns with code 200 and the exception
                        // message.
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                        JObject fmxxObj = new JObject();
                        // rsjjData pairs the raw delivery table with the newborn table. Both are
                        // converted by JString.DataTableToJson.
                        fmxxObj.Add("fmxx", JString.DataTableToJson(fmxx));
                        fmxxObj.Add("xse", JString.DataTableToJson(dt));
                        jo.Add("rsjjData", fmxxObj);
                    }
                    else
                    {
                        // Without a ckid, both rsjjData entries are empty strings rather than
                        // empty tables.
                        JObject fmxxObj = new JObject();
                        fmxxObj.Add("fmxx", "");
                        fmxxObj.Add("xse", "");
                        jo.Add("rsjjData", fmxxObj);
                    }
                    // This second block builds a defect-centred table: one row per defect record
                    // rather than per newborn. It is emitted at the top level as xse, separate
                    // from rsjjData.xse.
                    string hjyynzysqdj_qxqk = string.Empty;
                    DataTable hjyynzysqdj_xse = new DataTable();
                    // dpcheck turns true only when some defect record has detail rows. It alone
                    // decides whether the built table or "[]" is emitted.
                    bool dpcheck = false;
                    // This query is the same as the one used for rsjjData. It reads the ckid again
                    // from the newest basic record for the daid.
                    object o_k_jbxx = DbHelper.GetSingle(@"select top 1 ckid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl where daid='" + EscapeSql(requst["daid"]) + "' and zt=0  order by cjrq desc");
                    if (o_k_jbxx != null)
                    {

                        DataTable hjyynycfckfmdj_xsedj = DbHelper.Query(@"select * from  " + DbHelper._FN + ".dbo.sj_ycf_ck_fmdj where yhid='" + currentOperator.yhid + "' and ckid='"
                             + EscapeSql(o_k_jbxx.ToString()) + "' and zt=0 ").Tables[0];
                        // Columns and rows are built only when delivery rows exist for the ckid
                        // and operator.
                        if (hjyynycfckfmdj_xsedj.Rows.Count > 0)
                        {
                            hjyynzysqdj_xse.Columns.Add("tc");
                            hjyynzysqdj_xse.Columns.Add("xm");
                            hjyynzysqdj_xse.Columns.Add("xb");
                            hjyynzysqdj_xse.Columns.Add("csyz");
                            hjyynzysqdj_xse.Columns.Add("tz");
                            hjyynzysqdj_xse.Columns.Add("tw");
                            hjyynzysqdj_xse.Columns.Add("cssj");
                            hjyynzysqdj_xse.Columns.Add("csjj");
                            hjyynzysqdj_xse.Columns.Add("csqx");
                            hjyynzysqdj_xse.Columns.Add("qxqk");
                            hjyynzysqdj_xse.Columns.Add("qxys");
                            hjyynzysqdj_xse.Columns.Add("zdyj");
                            hjyynzysqdj_xse.Columns.Add("qtyj");
                            hjyynzysqdj_xse.Columns.Add("tbrq");
                            hjyynzysqdj_xse.Columns.Add("tbys");
                            hjyynzysqdj_xse.Columns.Add("tbjgmc");
                            // All defect records for the ckid are loaded, regardless of which
                            // newborn they belong to.
                            List<DefectRecord> hjyynycfckqxedj_list = bSjycfckqxedj.GetModelFilter(currentOperator.yhid, "  and ckid='"
                               + EscapeSql(o_k_jbxx.ToString()) + "' and zt=0");
                            if (hjyynycfckqxedj_list.Count > 0)
                            {
                                for (int h = 0; h < hjyynycfckqxedj_list.Count; h++)
                                {
                                    DataRow row = hjyynzysqdj_xse.NewRow();
                                    hjyynzysqdj_qxqk = string.Empty;
                                    // The newborn for each defect is matched on ckid and etid, and
                                    // only the first match is used. When none matches, the newborn
                                    // columns of the row stay DBNull.
                                    List<NewbornRecord> hjyynycfckxsedj_list = bSjycfckxsedj.GetModelFilter(currentOperator.yhid, " and ckid='"
                                        + EscapeSql(hjyynycfckqxedj_list[h].ckid) + "' and etid='"
                             + EscapeSql(hjyynycfckqxedj_list[h].etid) + "' and zt=0 ");
                                    if (hjyynycfckxsedj_list.Count > 0)
                                    {
                                        row["tc"] = hjyynycfckxsedj_list[0].tc;
                                        row["xm"] = hjyynycfckxsedj_list[0].xm;
                                        row["xb"] = hjyynycfckxsedj_list[0].xb;
                                        row["csyz"] = hjyynycfckxsedj_list[0].csyz;
                                        row["tz"] = hjyynycfckxsedj_list[0].tz;
                                        row["tw"] = hjyynycfckxsedj_list[0].tw;
                                        row["cssj"] = hjyynycfckxsedj_list[0].cssj;
                                        row["csjj"] = hjyynycfckxsedj_list[0].csjj;
                                        row["qxys"] = hjyynycfckxsedj_list[0].qxys;
                                        row["csqx"] = hjyynycfckxsedj_list[0].csqx == true ? "是" : "否";
                                    }
                                    // qtyj is filled from the zdyj_qt field. The report date,
                                    // doctor and organisation name come straight from the defect
                                    // record.
                                    row["zdyj"] = hjyynycfckqxedj_list[h].zdyj;
                                    row["qtyj"] = hjyynycfckqxedj_list[h].zdyj_qt;
                                    row["tbrq"] = hjyynycfckqxedj_list[h].tbrq;
                                    row["tbys"] = hjyynycfckqxedj_list[h].tbys;
                                    row["tbjgmc"] = hjyynycfckqxedj_list[h].tbjgmc;
                                    List<DefectDetail> hjyynycfckqxedj_mx_list = bSjycfckqxedjmx.GetModelFilter(currentOperator.yhid, " and etid='"
                                          + EscapeSql(hjyynycfckqxedj_list[h].etid) + "'  and zt=0");
                                    // Here the pairs are collected first and rs2Array is called
                                    // once. For the same details this gives the same final text as
                                    // the per-iteration calls in the rsjjData loop.
                                    if (hjyynycfckqxedj_mx_list.Count > 0)
                                    {
                                        //公共方法获得传入listname和listname_mx数组集的相关属性 
                                        dpcheck = true;
                                        List<String> list;
                                        List<String> listName = new List<String>();
                                        listName.Add("zdxm");
                                        listName.Add("zdxm_mx");
                                        List<List<String>> parentlist = new List<List<String>>();
                                        for (int j = 0; j < hjyynycfckqxedj_mx_list.Count; j++)
                                        {
                                            list = new List<string>();
                                            list.Add(hjyynycfckqxedj_mx_list[j].zdxm);
                                            list.Add(hjyynycfckqxedj_mx_list[j].zdxm_mx);
                                            parentlist.Add(list);
                                        }
                                        hjyynzysqdj_qxqk = rs2Array(listName, parentlist);
                                    }
                                    row["qxqk"] = hjyynzysqdj_qxqk;
                                    hjyynzysqdj_xse.Rows.Add(row);
                                }
                            }
                        }
                        // When no defect has detail rows, the literal string "[]" is emitted even
                        // if the table holds rows. The xse key is missing entirely when no ckid
                        // was found.
                        if (dpcheck)
                        {
                            jo.Add("xse", JString.DataTableToJson(hjyynzysqdj_xse));
                        }
                        else
                        {
                            jo.Add("xse", "[]");
                        }
                    }

                    // dpscData carries only the two signature URLs and is filled only when the
                    // basic record was found.
                    if (hjyy_jbzl != null)
                    {
                        object n_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["n_grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                        if (n_sign_url != null)
                        {
                            jo_dpsc.Add("nsignUrl", n_sign_url.ToString());
                        }
                        else
                        {
                            jo_dpsc.Add("nsignUrl", "");
                        }
                        object v_sign_url = DbHelper.GetSingle(@"select top 1 url from " + DbHelper._PH + ".dbo.sj_sign_img where daid='" + EscapeSql(requst["daid"]) + "' and grid='" + EscapeSql(requst["grid"]) + "' and zt=0 and yhid='" + currentOperator.yhid + "'");
                        if (v_sign_url != null)
                        {
                            jo_dpsc.Add("vsignUrl", v_sign_url.ToString());
                        }
                        else
                        {
                            jo_dpsc.Add("vsignUrl", "");
                        }
                    }
                    jo.Add("dpscData", jo_dpsc);


                    if (hjyy_jbzl != null)
                    {
                        //添加已完成数据
                        string sql_cs = " select sum(a.wcs) as wcs,a.dqmc,a.rq from (";
                        // The inner query counts distinct daid values per district id and per
                        // month of cjrq. The region name comes from a database function given the
                        // district id.
                        sql_cs += " select count(distinct jbzl.daid) as wcs,sehr_dmk200.dbo.fun_pub_getdqmc(xzdq.dqid) as dqmc,";
                        sql_cs += @"month(jbzl.cjrq) as rq from " + DbHelper._FN +
                                      ".dbo.sj_hjyy_jbzl jbzl ";
                        sql_cs += " left join  " + DbHelper._DM +
                                  ".dbo.dm_xtgl_xzdq xzdq on jbzl.n_hkdz_dqid=xzdq.dqid";
                        // These filters sit in the LEFT JOIN's ON clause, but the WHERE clause
                        // keeps only rows with a non-null xzdq.dqmc. A record failing any filter
                        // loses its district match and is dropped, so only zt=0 records from the
                        // current year, in zt=0 districts, are counted.
                        sql_cs += " and jbzl.zt=0 and xzdq.zt=0 and year(jbzl.cjrq)=year(getdate())";
                        sql_cs += " where 1=1 and xzdq.dqmc is not null  group by xzdq.dqid,month(jbzl.cjrq)) a";
                        // The outer query sums the counts of districts that share the same name
                        // within a month. For example, two district ids both named A with 3 and 4
                        // records in month 5 give one row: A, 5, 7. Neither query filters by the
                        // requested daid or by the operator.
                        sql_cs += " group by dqmc,a.rq order by dqmc";
                        DataTable dt_cs = DbHelper.Query(sql_cs).Tables[0];
                        jo.Add("yywcsData", JString.DataTableToJson(dt_cs));
                    }
                    // This point is reached only after every section has been added, so the
                    // success code and message here describe a complete payload.
                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                    // The serialized root object is appended to the shared _json buffer, which the
                    // return passes on as the data field.
                    _json.Append(JsonHelper.SerializeObject(jo));
                }
            }
            catch (Exception exc)
            {
                // Only the message is replaced, after passing through JString.ReplaceAll. Anything
                // already appended to _json stays.
                strMsg = JString.ReplaceAll(exc.Message);
            }
            // The same call builds both success and failure responses, with _json possibly empty
            // when the permission check failed or an exception occurred.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }
    }
}
