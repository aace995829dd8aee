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
            if (!string.IsNullOrEmpty(requst["sjid"]))
            {
                model = bSjhjyybsxwn.GetModel(currentOperator.yhid, requst["sjid"]);
            }
            model.yhid = currentOperator.yhid;
            model.n_grid = _jbzl.n_grid;
            model.daid = _jbzl.daid;
            model.jclx = requst["jclx"];
            string dqyw = requst["dqyw"];
            strmsg = string.Empty;
            string[] syyws = requst["syyw"].Split(',');
            if (model.jclx == "婚检")
            {
                //病史询问
                for (int i = 0; i < syyws.Length; i++)
                {
                    if (syyws[i] == "bsxw")
                    {

                        if (dqyw == "bsxw" || currentOperator.ryid == model.bsxw_jcysid)
                        {
                            string bsxwYsid = model.bsxw_jcysid;
                            string bsxwJgid = model.bsxw_jcjgid;
                            model.n_xygx = (string)requst["n_xygx"] == null ? "" : requst["n_xygx"].ToString();
                            model.n_jwhys = (string)requst["n_jwhys"] == null ? "" : requst["n_jwhys"].ToString();
                            model.n_zn = (string)requst["n_zn"] == null ? "" : requst["n_zn"].ToString();
                            model.n_jws = (string)requst["n_jws"] == null ? "" : requst["n_jws"].ToString();
                            model.n_sss = (string)requst["n_sss"] == null ? "" : requst["n_sss"].ToString();
                            model.n_sss_mx = (string)requst["n_sss_mx"] == null ? "" : requst["n_sss_mx"].ToString();
                            model.n_jzycs = (string)requst["n_jzycs"] == null ? "" : requst["n_jzycs"].ToString();
                            model.n_ycshzgx = (string)requst["n_ycshzgx"] == null ? "" : requst["n_ycshzgx"].ToString();
                            model.n_xbs = (string)requst["n_xbs"] == null ? "" : requst["n_xbs"].ToString();
                            model.n_qksm = (string)requst["n_qksm"] == null ? "" : requst["n_qksm"].ToString();
                            model.n_jqhps = (string)requst["n_jqhps"] == null ? "" : requst["n_jqhps"].ToString();
                            if (!string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                model.bsxw_jcysid = requst["bsxw_jcysid"];
                                model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"]) ? model.bsxw_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                            }
                            model.bsxw_jcrq = (string)requst["bsxw_jcrq"] == null ? model.bsxw_jcrq : JGeneral.JString.GMTToLocal(requst["bsxw_jcrq"]);
                            model.bsxw_jcjgid = (string)requst["bsxw_jcjgid"] == null ? model.bsxw_jcjgid : Convert.ToString(requst["bsxw_jcjgid"]);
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
                            model.n_jws_jbmc = (string)requst["n_jws_jbmc"] == null ? "" : requst["n_jws_jbmc"].ToString();
                            model.n_jws_jsjb_fbcs = requst["n_jws_jsjb_fbcs"] != null && requst["n_jws_jsjb_fbcs"] != "" ? Convert.ToInt32(requst["n_jws_jsjb_fbcs"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            model.n_jws_jsjb_fbrq = requst["n_jws_jsjb_fbrq"] != null && requst["n_jws_jsjb_fbrq"] != "" ? JGeneral.JString.GMTToLocal(requst["n_jws_jsjb_fbrq"]) : model.n_jws_jsjb_fbrq;
                            model.fyyw = (string)requst["fyyw"] == null ? model.fyyw : Convert.ToString(requst["fyyw"]);
                            model.shsynl = (string)requst["shsynl"] == null ? "" : requst["shsynl"].ToString();
                            model.n_sss_ssrq = requst["n_sss_ssrq"] != null && requst["n_sss_ssrq"] != "" ? JGeneral.JString.GMTToLocal(requst["n_sss_ssrq"]) : model.n_sss_ssrq;
                            model.n_zn_n = requst["n_zn_n"] != null && requst["n_zn_n"] != "" ? Convert.ToInt32(requst["n_zn_n"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            model.n_zn_v = requst["n_zn_v"] != null && requst["n_zn_v"] != "" ? Convert.ToInt32(requst["n_zn_v"]) : eroStandComm.DefaultValue.DefaultValueForInt;
                            model.ycxjb_zn = (string)requst["ycxjb_zn"] == null ? "" : requst["ycxjb_zn"].ToString();
                            model.n_xygx_qt = (string)requst["n_xygx_qt"] == null ? "" : requst["n_xygx_qt"].ToString();
                            model.ycxjb_zn_mc = (string)requst["ycxjb_zn_mc"] == null ? "" : requst["ycxjb_zn_mc"].ToString();
                            //必填项
                            if (model.bsxw_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "询问日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                            {
                                strmsg += "询问机构不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                strmsg += "询问医生不能为空!";
                            }
                            if (DateTime.Compare(DateTime.Now, model.bsxw_jcrq) < 0)
                            {
                                strmsg += "询问日期不能大于当前日期!";
                            }
                            //同一天只有一次病史询问数据相关检查
                            if (!model.bsxw_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> bsxwndata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_hqbj=1  ");
                                if (bsxwndata.Count > 0)
                                {
                                    strmsg += "该人员当日已有病史询问记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.bsxw_hqbj)
                            {
                                if (!bLoginCzy.checkGxdw(currentOperator, bsxwJgid))
                                {
                                    strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                                }
                                if (currentOperator.ryid != bsxwYsid)
                                {
                                    strmsg += "非本操作员录入病史询问数据，不能修改！";
                                }
                            }
                            model.bsxw_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "tgjc")
                    {
                        if (dqyw == "tgjc" || currentOperator.ryid == model.tgjc_jcysid)
                        {
                            model.sg = (string)requst["sg"] == null ? model.sg : Convert.ToString(requst["sg"]);
                            model.tz = (string)requst["tz"] == null ? model.tz : Convert.ToString(requst["tz"]);
                            model.tzzs = (string)requst["tzzs"] == null ? model.tzzs : Convert.ToString(requst["tzzs"]);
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
                            model.jszt = (string)requst["jszt"] == null ? model.jszt : Convert.ToString(requst["jszt"]);
                            model.jszt_yc = (string)requst["jszt_yc"] == null ? model.jszt_yc : Convert.ToString(requst["jszt_yc"]);
                            model.tstt = (string)requst["tstt"] == null ? model.tstt : Convert.ToString(requst["tstt"]);
                            model.tstt_yc = (string)requst["tstt_yc"] == null ? model.tstt_yc : Convert.ToString(requst["tstt_yc"]);
                            model.wg = (string)requst["wg"] == null ? model.wg : Convert.ToString(requst["wg"]);
                            model.wg_yc = (string)requst["wg_yc"] == null ? model.wg_yc : Convert.ToString(requst["wg_yc"]);
                            model.tsmr = (string)requst["tsmr"] == null ? model.tsmr : Convert.ToString(requst["tsmr"]);
                            model.tsmr_yc = (string)requst["tsmr_yc"] == null ? model.tsmr_yc : Convert.ToString(requst["tsmr_yc"]);
                            model.pf = (string)requst["pf"] == null ? model.pf : Convert.ToString(requst["pf"]);
                            model.pf_yc = (string)requst["pf_yc"] == null ? model.pf_yc : Convert.ToString(requst["pf_yc"]);
                            model.jzx = (string)requst["jzx"] == null ? model.jzx : Convert.ToString(requst["jzx"]);
                            model.jzx_yc = (string)requst["jzx_yc"] == null ? model.jzx_yc : Convert.ToString(requst["jzx_yc"]);
                            model.zy = (string)requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
                            model.zy_yc = (string)requst["zy_yc"] == null ? model.zy_yc : Convert.ToString(requst["zy_yc"]);
                            model.fei = (string)requst["fei"] == null ? model.fei : Convert.ToString(requst["fei"]);
                            model.fei_yc = (string)requst["fei_yc"] == null ? model.fei_yc : Convert.ToString(requst["fei_yc"]);
                            model.gan = (string)requst["gan"] == null ? model.gan : Convert.ToString(requst["gan"]);
                            model.gan_yc = (string)requst["gan_yc"] == null ? model.gan_yc : Convert.ToString(requst["gan_yc"]);
                            model.szjz = (string)requst["szjz"] == null ? model.szjz : Convert.ToString(requst["szjz"]);
                            model.szjz_yc = (string)requst["szjz_yc"] == null ? model.szjz_yc : Convert.ToString(requst["szjz_yc"]);
                            model.zl = (string)requst["zl"] == null ? model.zl : Convert.ToString(requst["zl"]);
                            model.bsnl = (string)requst["bsnl"] == null ? model.bsnl : Convert.ToString(requst["bsnl"]);
                            model.xn = requst["xn"];
                            if (!string.IsNullOrEmpty(requst["xl"]))
                            {
                                model.xl = Convert.ToByte(requst["xl"]);
                            }
                            else
                            {
                                model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.slz = (string)requst["slz"] == null ? model.slz : Convert.ToString(requst["slz"]);
                            model.sly = (string)requst["sly"] == null ? model.sly : Convert.ToString(requst["sly"]);
                            string tgjcYsid = model.tgjc_jcysid;
                            if (!string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                            {
                                model.tgjc_jcysid = requst["tgjc_jcysid"];
                                model.tgjc_jcys = string.IsNullOrEmpty(requst["tgjc_jcysid"]) ? model.tgjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["tgjc_jcysid"]).xm;
                            }
                            model.tgjc_jcrq = (string)requst["tgjc_jcrq"] == null ? model.tgjc_jcrq : JGeneral.JString.GMTToLocal(requst["tgjc_jcrq"]);
                            //必填项
                            if (model.tgjc_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "体格检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["tgjc_jcysid"]))
                            {
                                strmsg += "体格检查医生不能为空!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) > 0))
                            {
                                strmsg += "体格检查日期不能大于当前日期!";
                            }
                            //同一天只有一次体格检查数据相关检查
                            if (!model.tgjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> tgjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_hqbj=1");
                                if (tgjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有体格检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.tgjc_hqbj)
                            {
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)体格检查数据不能修改!";
                                }
                                if (currentOperator.ryid != tgjcYsid)
                                {
                                    strmsg += "非本操作员录入体格检查数据，不能修改！";
                                }
                            }
                            model.tgjc_hqbj = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "nkjc")
                    {
                        if (dqyw == "nkjc" || currentOperator.ryid == model.nkjc_jcysid)
                        {
                            model.hj = (string)requst["hj"] == null ? model.hj : Convert.ToString(requst["hj"]);
                            model.bp = (string)requst["bp"] == null ? model.bp : Convert.ToString(requst["bp"]);
                            model.ym = (string)requst["ym"] == null ? model.ym : Convert.ToString(requst["ym"]);
                            model.yinj = (string)requst["yinj"] == null ? model.yinj : Convert.ToString(requst["yinj"]);
                            model.gw = (string)requst["gw"] == null ? model.gw : Convert.ToString(requst["gw"]);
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
                            model.fg = (string)requst["fg"] == null ? model.fg : Convert.ToString(requst["fg"]);
                            model.jsjmqz = (string)requst["jsjmqz"] == null ? model.jsjmqz : Convert.ToString(requst["jsjmqz"]);
                            model.bw = (string)requst["bw"] == null ? model.bw : Convert.ToString(requst["bw"]);
                            model.cd = (string)requst["cd"] == null ? model.cd : Convert.ToString(requst["cd"]);
                            model.ndxl = (string)requst["ndxl"] == null ? model.ndxl : Convert.ToString(requst["ndxl"]);
                            model.qtnkjc = (string)requst["qtnkjc"] == null ? model.qtnkjc : Convert.ToString(requst["qtnkjc"]);
                            string nkjcYsid = model.nkjc_jcysid;
                            if (requst["nkjc_jcysid"] != null)
                            {
                                model.nkjc_jcysid = requst["nkjc_jcysid"];
                                model.nkjc_jcys = string.IsNullOrEmpty(requst["nkjc_jcysid"]) ? model.nkjc_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["nkjc_jcysid"]).xm;
                            }
                            model.nkjc_jcrq = (string)requst["nkjc_jcrq"] == null ? model.nkjc_jcrq : JGeneral.JString.GMTToLocal(requst["nkjc_jcrq"]);
                            model.fg_z = (string)requst["fg_z"] == null ? model.fg_z : Convert.ToString(requst["fg_z"]);
                            model.fg_z_yc = (string)requst["fg_z_yc"] == null ? model.fg_z_yc : Convert.ToString(requst["fg_z_yc"]);
                            model.fg_y = (string)requst["fg_y"] == null ? model.fg_y : Convert.ToString(requst["fg_y"]);
                            model.fg_y_yc = (string)requst["fg_y_yc"] == null ? model.fg_y_yc : Convert.ToString(requst["fg_y_yc"]);
                            model.gwz = (string)requst["gwz"] == null ? model.gwz : Convert.ToString(requst["gwz"]);
                            model.gwy = (string)requst["gwy"] == null ? model.gwy : Convert.ToString(requst["gwy"]);
                            model.jsjmqz_z = (string)requst["jsjmqz_z"] == null ? model.jsjmqz_z : Convert.ToString(requst["jsjmqz_z"]);
                            model.jsjmqz_y = (string)requst["jsjmqz_y"] == null ? model.jsjmqz_y : Convert.ToString(requst["jsjmqz_y"]);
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
                            if (!model.nkjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> nkjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and nkjc_jcrq='" + model.nkjc_jcrq.ToString() + "' and nkjc_hqbj=1");
                                if (nkjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有男科检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.nkjc_hqbj)
                            {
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
                        if (dqyw == "sysjc" || currentOperator.ryid == model.sys_jcysid)
                        {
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
                            string sysYsid = model.sys_jcysid;
                            if (requst["sys_jcysid"] != null)
                            {
                                model.sys_jcysid = requst["sys_jcysid"];
                                model.sys_jcys = string.IsNullOrEmpty(requst["sys_jcysid"]) ? model.sys_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sys_jcysid"]).xm;
                            }
                            model.sys_jcrq = (string)requst["sys_jcrq"] == null ? model.sys_jcrq : JGeneral.JString.GMTToLocal(requst["sys_jcrq"]);
                            //必填项
                            if (model.sys_jcrq == DefaultValue.DefaultValueForNullDate)
                            {
                                strmsg += "实验室检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["sys_jcysid"]))
                            {
                                strmsg += "实验室检查医生不能为空!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.sys_jcrq) > 0))
                            {
                                strmsg += "实验室检查日期不能大于当前日期!";
                            }
                            //同一天只有一次实验室检查数据相关检查
                            if (!model.sysjc_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> symdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and sys_jcrq='" + model.sys_jcrq.ToString() + "' and sysjc_hqbj=1");
                                if (symdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有实验室检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.sysjc_hqbj)
                            {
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
                        if (dqyw == "jcxx" || currentOperator.ryid == model.jcysid)
                        {
                            model.jcjg = (string)requst["jcjg"] == null ? model.jcjg : Convert.ToString(requst["jcjg"]);
                            model.jcjg_qt = (string)requst["jcjg_qt"] == null ? model.jcjg_qt : Convert.ToString(requst["jcjg_qt"]);
                            model.hqwszx = (string)requst["hqwszx"] == null ? model.hqwszx : Convert.ToString(requst["hqwszx"]);
                            model.zxzdjg = (string)requst["zxzdjg"] == null ? model.zxzdjg : Convert.ToString(requst["zxzdjg"]);
                            model.yxyj = (string)requst["yxyj"] == null ? model.yxyj : Convert.ToString(requst["yxyj"]);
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
                            string jcxxYsid = model.jcysid;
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
                            model.jcrq = (string)requst["jcrq"] == null ? model.jcrq : JGeneral.JString.GMTToLocal(requst["jcrq"]);
                            model.zz = (string)requst["zz"] == null ? model.zz : Convert.ToString(requst["zz"]);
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
                            model.zzrq = (string)requst["zzrq"] == null ? model.zzrq : JGeneral.JString.GMTToLocal(requst["zzrq"]);
                            model.jbzd = (string)requst["jbzd"] == null ? model.jbzd : Convert.ToString(requst["jbzd"]);
                            model.bcbs = (string)requst["bcbs"] == null ? model.bcbs : Convert.ToString(requst["bcbs"]);
                            model.jyb_jcjy = (string)requst["jyb_jcjy"] == null ? model.jyb_jcjy : Convert.ToString(requst["jyb_jcjy"]);
                            model.jyjcxm = (string)requst["jyjcxm"] == null ? model.jyjcxm : Convert.ToString(requst["jyjcxm"]);
                            model.jyjc_td = (string)requst["jyjc_td"] == null ? model.jyjc_td : Convert.ToString(requst["jyjc_td"]);
                            model.qfyxzm = (string)requst["qfyxzm"] == null ? model.qfyxzm : Convert.ToString(requst["qfyxzm"]);
                            model.qfsj = (string)requst["qfsj"] == null ? model.qfsj : JGeneral.JString.GMTToLocal(requst["qfsj"]);
                            //必填项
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
                            if (!(DateTime.Compare(DateTime.Now, model.jcrq) > 0))
                            {
                                strmsg += "检查日期不能大于当前日期!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.zzrq) > 0))
                            {
                                strmsg += "转诊日期不能大于当前日期!";
                            }
                            if (model.yyrq != DefaultValue.DefaultValueForNullDate && DateTime.Compare(DateTime.Today, model.yyrq) > 0)
                            {
                                strmsg += "预约日期不能小于当前日期!";
                            }
                            //同一天只有一次检查信息相关检查
                            if (!model.jcxx_hqbj && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> jcxxdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and jcrq='" + model.jcrq.ToString() + "' and jcxx_hqbj=1");
                                if (jcxxdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有检查信息记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.jcxx_hqbj)
                            {
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)检查数据不能修改!";
                                }
                                if (currentOperator.ryid != jcxxYsid)
                                {
                                    strmsg += "非本操作员录入检查数据，不能修改！";
                                }
                            }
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
                    if (syyws[i] == "bsxw")
                    {

                        if (dqyw == "bsxw" || currentOperator.ryid == model.bsxw_jcysid)
                        {
                            model.n_chb = requst["n_chb"];
                            model.n_chb_qt = requst["n_chb_qt"];
                            model.n_csqx = requst["n_csqx"];
                            model.n_csqx_jtbm = requst["n_csqx_jtbm"];
                            model.nkjb = (string)requst["nkjb"] == null ? model.nkjb : Convert.ToString(requst["nkjb"]);
                            model.nkjb_qt = (string)requst["nkjb_qt"] == null ? model.nkjb_qt : Convert.ToString(requst["nkjb_qt"]);
                            model.fyyw = (string)requst["fyyw"] == null ? model.fyyw : Convert.ToString(requst["fyyw"]);
                            model.fyyw_qt = (string)requst["fyyw_qt"] == null ? model.fyyw_qt : Convert.ToString(requst["fyyw_qt"]);
                            model.zsym = (string)requst["zsym"] == null ? model.zsym : Convert.ToString(requst["zsym"]);
                            model.zsym_qt = (string)requst["zsym_qt"] == null ? model.zsym_qt : Convert.ToString(requst["zsym_qt"]);
                            model.jsrl = (string)requst["jsrl"] == null ? model.jsrl : Convert.ToString(requst["jsrl"]);
                            model.yssc = (string)requst["yssc"] == null ? model.yssc : Convert.ToString(requst["yssc"]);
                            model.sysrsh = (string)requst["sysrsh"] == null ? model.sysrsh : Convert.ToString(requst["sysrsh"]);
                            model.xy = (string)requst["xy"] == null ? model.xy : Convert.ToString(requst["xy"]);
                            model.xyzs = (string)requst["xyzs"] == null ? model.xyzs : Convert.ToString(requst["xyzs"]);
                            model.bdxy = (string)requst["bdxy"] == null ? model.bdxy : Convert.ToString(requst["bdxy"]);
                            model.bdxyfz = (string)requst["bdxyfz"] == null ? model.bdxyfz : Convert.ToString(requst["bdxyfz"]);
                            model.yj = (string)requst["yj"] == null ? model.yj : Convert.ToString(requst["yj"]);
                            model.yjl = (string)requst["yjl"] == null ? model.yjl : Convert.ToString(requst["yjl"]);
                            model.sydp = (string)requst["sydp"] == null ? model.sydp : Convert.ToString(requst["sydp"]);
                            model.dpmc = (string)requst["dpmc"] == null ? model.dpmc : Convert.ToString(requst["dpmc"]);
                            model.hjys = (string)requst["hjys"] == null ? model.hjys : Convert.ToString(requst["hjys"]);
                            model.hjys_qt = (string)requst["hjys_qt"] == null ? model.hjys_qt : Convert.ToString(requst["hjys_qt"]);
                            model.gzyl = (string)requst["gzyl"] == null ? model.gzyl : Convert.ToString(requst["gzyl"]);
                            model.tsgx = (string)requst["tsgx"] == null ? model.tsgx : Convert.ToString(requst["tsgx"]);
                            model.jjyl = (string)requst["jjyl"] == null ? model.jjyl : Convert.ToString(requst["jjyl"]);
                            model.hyzb = (string)requst["hyzb"] == null ? model.hyzb : Convert.ToString(requst["hyzb"]);
                            string bsxwYsid = model.bsxw_jcysid;
                            string bsxwJgid = model.bsxw_jcjgid;
                            if (requst["bsxw_jcysid"] != null)
                            {
                                model.bsxw_jcysid = requst["bsxw_jcysid"];
                                model.bsxw_jcys = string.IsNullOrEmpty(requst["bsxw_jcysid"]) ? model.bsxw_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["bsxw_jcysid"]).xm;
                            }
                            if (!string.IsNullOrEmpty(requst["bsxw_jcrq"]))
                            {
                                model.bsxw_jcrq = JGeneral.JString.GMTToLocal(requst["bsxw_jcrq"]);
                            }
                            model.bsxw_jcjgid = (string)requst["bsxw_jcjgid"] == null ? model.bsxw_jcjgid : Convert.ToString(requst["bsxw_jcjgid"]);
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
                            if (string.IsNullOrEmpty(requst["bsxw_jcjgid"]))
                            {
                                strmsg += "询问机构不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["bsxw_jcysid"]))
                            {
                                strmsg += "询问医生不能为空!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.bsxw_jcrq) > 0))
                            {
                                strmsg += "询问日期不能大于当前日期!";
                            }
                            //同一天只有一次病史询问数据相关检查
                            if (!model.bsxw_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> bsxwndata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and bsxw_jcrq='" + model.bsxw_jcrq.ToString() + "' and bsxw_yqys=1  ");
                                if (bsxwndata.Count > 0)
                                {
                                    strmsg += "该人员当日已有病史询问记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.bsxw_yqys)
                            {
                                if (!bLoginCzy.checkGxdw(currentOperator, bsxwJgid))
                                {
                                    strmsg += "非本单位(辖区单位)病史询问数据不能修改!";
                                }
                                if (currentOperator.ryid != bsxwYsid)
                                {
                                    strmsg += "非本操作员录入病史询问数据，不能修改！";
                                }
                            }
                            model.bsxw_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (syyws[i] == "tgjc")
                    {
                        if (dqyw == "tgjc" || currentOperator.ryid == model.tgjc_jcysid)
                        {
                            model.sg = (string)requst["sg"] == null ? model.sg : Convert.ToString(requst["sg"]);
                            model.tz = (string)requst["tz"] == null ? model.tz : Convert.ToString(requst["tz"]);
                            model.tzzs = (string)requst["tzzs"] == null ? model.tzzs : Convert.ToString(requst["tzzs"]);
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
                            model.jszt = (string)requst["jszt"] == null ? model.jszt : Convert.ToString(requst["jszt"]);
                            model.jszt_yc = (string)requst["jszt_yc"] == null ? model.jszt_yc : Convert.ToString(requst["jszt_yc"]);
                            model.tstt = (string)requst["tstt"] == null ? model.tstt : Convert.ToString(requst["tstt"]);
                            model.tstt_yc = (string)requst["tstt_yc"] == null ? model.tstt_yc : Convert.ToString(requst["tstt_yc"]);
                            model.wg = (string)requst["wg"] == null ? model.wg : Convert.ToString(requst["wg"]);
                            model.wg_yc = (string)requst["wg_yc"] == null ? model.wg_yc : Convert.ToString(requst["wg_yc"]);
                            model.tsmr = (string)requst["tsmr"] == null ? model.tsmr : Convert.ToString(requst["tsmr"]);
                            model.tsmr_yc = (string)requst["tsmr_yc"] == null ? model.tsmr_yc : Convert.ToString(requst["tsmr_yc"]);
                            model.pf = (string)requst["pf"] == null ? model.pf : Convert.ToString(requst["pf"]);
                            model.pf_yc = (string)requst["pf_yc"] == null ? model.pf_yc : Convert.ToString(requst["pf_yc"]);
                            model.jzx = (string)requst["jzx"] == null ? model.jzx : Convert.ToString(requst["jzx"]);
                            model.jzx_yc = (string)requst["jzx_yc"] == null ? model.jzx_yc : Convert.ToString(requst["jzx_yc"]);
                            model.zy = (string)requst["zy"] == null ? model.zy : Convert.ToString(requst["zy"]);
                            model.zy_yc = (string)requst["zy_yc"] == null ? model.zy_yc : Convert.ToString(requst["zy_yc"]);
                            model.fei = (string)requst["fei"] == null ? model.fei : Convert.ToString(requst["fei"]);
                            model.fei_yc = (string)requst["fei_yc"] == null ? model.fei_yc : Convert.ToString(requst["fei_yc"]);
                            model.gan = (string)requst["gan"] == null ? model.gan : Convert.ToString(requst["gan"]);
                            model.gan_yc = (string)requst["gan_yc"] == null ? model.gan_yc : Convert.ToString(requst["gan_yc"]);
                            model.szjz = (string)requst["szjz"] == null ? model.szjz : Convert.ToString(requst["szjz"]);
                            model.szjz_yc = (string)requst["szjz_yc"] == null ? model.szjz_yc : Convert.ToString(requst["szjz_yc"]);
                            model.zl = (string)requst["zl"] == null ? model.zl : Convert.ToString(requst["zl"]);
                            model.bsnl = (string)requst["bsnl"] == null ? model.bsnl : Convert.ToString(requst["bsnl"]);
                            model.xn = requst["xn"];
                            if (!string.IsNullOrEmpty(requst["xl"]))
                            {
                                model.xl = Convert.ToByte(requst["xl"]);
                            }
                            else
                            {
                                model.xl = eroStandComm.DefaultValue.DefaultValueForByte;
                            }
                            model.slz = (string)requst["slz"] == null ? model.slz : Convert.ToString(requst["slz"]);
                            model.sly = (string)requst["sly"] == null ? model.sly : Convert.ToString(requst["sly"]);
                            string tgjcYsid = model.tgjc_jcysid;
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
                            if (!(DateTime.Compare(DateTime.Now, model.tgjc_jcrq) > 0))
                            {
                                strmsg += "体格检查日期不能大于当前日期!";
                            }
                            //同一天只有一次体格检查数据相关检查
                            if (!model.tgjc_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> tgjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and tgjc_jcrq='" + model.tgjc_jcrq.ToString() + "' and tgjc_yqys=1");
                                if (tgjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有体格检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.tgjc_yqys)
                            {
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
                        if (dqyw == "nkjc" || currentOperator.ryid == model.nkjc_jcysid)
                        {
                            model.hj = (string)requst["hj"] == null ? model.hj : Convert.ToString(requst["hj"]);
                            model.bp = (string)requst["bp"] == null ? model.bp : Convert.ToString(requst["bp"]);
                            model.ym = (string)requst["ym"] == null ? model.ym : Convert.ToString(requst["ym"]);
                            model.yinj = (string)requst["yinj"] == null ? model.yinj : Convert.ToString(requst["yinj"]);
                            model.gw = (string)requst["gw"] == null ? model.gw : Convert.ToString(requst["gw"]);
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
                            model.fg = (string)requst["fg"] == null ? model.fg : Convert.ToString(requst["fg"]);
                            model.jsjmqz = (string)requst["jsjmqz"] == null ? model.jsjmqz : Convert.ToString(requst["jsjmqz"]);
                            model.bw = (string)requst["bw"] == null ? model.bw : Convert.ToString(requst["bw"]);
                            model.cd = (string)requst["cd"] == null ? model.cd : Convert.ToString(requst["cd"]);
                            model.ndxl = (string)requst["ndxl"] == null ? model.ndxl : Convert.ToString(requst["ndxl"]);
                            model.qtnkjc = (string)requst["qtnkjc"] == null ? model.qtnkjc : Convert.ToString(requst["qtnkjc"]);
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
                                List<ExamRecord> nkjcdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and nkjc_jcrq='" + model.nkjc_jcrq.ToString() + "' and nkjc_yqys=1");
                                if (nkjcdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有男科检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.nkjc_yqys)
                            {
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
                        if (dqyw == "sysjc" || currentOperator.ryid == model.sys_jcysid)
                        {
                            model.hbsag = (string)requst["hbsag"] == null ? model.hbsag : Convert.ToString(requst["hbsag"]);
                            model.hbsab = (string)requst["hbsab"] == null ? model.hbsab : Convert.ToString(requst["hbsab"]);
                            model.hbeag = (string)requst["hbeag"] == null ? model.hbeag : Convert.ToString(requst["hbeag"]);
                            model.hbeab = (string)requst["hbeab"] == null ? model.hbeab : Convert.ToString(requst["hbeab"]);
                            model.hbcab = (string)requst["hbcab"] == null ? model.hbcab : Convert.ToString(requst["hbcab"]);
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
                            model.hivsc = (string)requst["hivsc"] == null ? model.hivsc : Convert.ToString(requst["hivsc"]);
                            model.abo = (string)requst["abo"] == null ? model.abo : Convert.ToString(requst["abo"]);
                            model.rh = (string)requst["rh"] == null ? model.rh : Convert.ToString(requst["rh"]);
                            model.mdlxt = (string)requst["mdlxt"] == null ? model.mdlxt : Convert.ToString(requst["mdlxt"]);
                            model.ncg = (string)requst["ncg"] == null ? model.ncg : Convert.ToString(requst["ncg"]);
                            model.ncg_yc = (string)requst["ncg_yc"] == null ? model.ncg_yc : Convert.ToString(requst["ncg_yc"]);
                            string sysYsid = model.sys_jcysid;
                            if (requst["sys_jcysid"] != null)
                            {
                                model.sys_jcysid = requst["sys_jcysid"];
                                model.sys_jcys = string.IsNullOrEmpty(requst["sys_jcysid"]) ? model.sys_jcys : bDmxtgldwrydm.GetModel(currentOperator.yhid, requst["sys_jcysid"]).xm;
                            }
                            if (!string.IsNullOrEmpty(requst["sys_jcrq"]))
                            {
                                model.sys_jcrq = JGeneral.JString.GMTToLocal(requst["sys_jcrq"]);
                            }
                            //向他检列表插入数据
                            if (requst["tgjc_jcysid"] != null)
                            {
                                bool bt = true, yc = false;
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
                                insetTjfxywData(model.daid, "男", "yqys", "tgjc", bt, yc);
                            }
                            if (requst["nkjc_jcysid"] != null)
                            {
                                bool bt = true, yc = false;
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
                                insetTjfxywData(model.daid, "男", "yqys", "szxt", bt, yc);
                            }
                            if (requst["sys_jcysid"] != null)
                            {
                                //尿常规
                                bool bt = true, yc = false;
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
                                insetTjfxywData(model.daid, "男", "yqys", "xx", bt, yc);
                                //乙肝
                                bt = true; yc = false;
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
                            if (!string.IsNullOrEmpty(requst["gbzam"]))
                            {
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
                            tp = true; tpyc = false;
                            if (!string.IsNullOrEmpty(requst["jg"]))
                            {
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
                                strmsg += "实验室检查日期不能为空!";
                            }
                            if (string.IsNullOrEmpty(requst["sys_jcysid"]))
                            {
                                strmsg += "实验室检查医生不能为空!";
                            }
                            if (!(DateTime.Compare(DateTime.Now, model.sys_jcrq) > 0))
                            {
                                strmsg += "实验室检查日期不能大于当前日期!";
                            }
                            //同一天只有一次实验室检查数据相关检查
                            if (!model.sysjc_yqys && string.IsNullOrEmpty(strmsg))
                            {
                                List<ExamRecord> symdata = BusinessLogic.bSjhjyybsxwn.GetModelFilter(currentOperator.yhid, " and n_grid='" + EscapeSqlLiteral(model.n_grid) + "'and daid='" + EscapeSqlLiteral(model.daid) + "' and sys_jcrq='" + model.sys_jcrq.ToString() + "' and sysjc_yqys=1");
                                if (symdata.Count > 0)
                                {
                                    strmsg += "该人员当日已有实验室检查记录存在!";
                                }
                            }
                            //比对当前单位，(辖区单位修改权限)/权限验证,录入人修改权限
                            if (model.sysjc_yqys)
                            {
                                if (!bLoginCzy.checkGxdw(currentOperator, model.dwid))
                                {
                                    strmsg += "非本单位(辖区单位)实验室检查数据不能修改!";
                                }
                                if (currentOperator.ryid != sysYsid)
                                {
                                    strmsg += "非本操作员录入实验室检查数据，不能修改！";
                                }
                            }
                            model.sysjc_yqys = true;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            model.zt = 0;
            model.dwid = currentOperator.dwid;
            model.last_modified = DateTime.Now;
            return model;
        }
    }
}
