/*
 * Pulls laboratory results for premarital exam archives and writes them onto the stored female and
 * male history records. It also holds a yes/no lookup of one system setting and several plain data
 * classes for JSON exchange. gaLisResultWrite builds a filter from the request date range and the
 * current operator, then lists the matching archives with the sjid of their active female and male
 * records. For each side it queries the result view by dabh or n_dabh, maps the latest row of each
 * test code onto the model, and queues an update plus a log statement for ExecuteSqlTran. A
 * failure on one side is logged through bRzexcption and the loop carries on. getXtsz reads setting
 * 202004 for the operator and writes its answer into the handler's strCode, strMsg and _json
 * before returning them.
 */
using DataModels;
using BusinessLogic;
using JDBGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Net.Http;
using System.Web.UI;
using JGeneral;
using AppInterFace;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        #region 检验结果写入
        /// <summary>
        /// Serializable record whose keys on the wire are the DataMember names sjid, etid, zdxm and
        /// zdxm_mx, not the C# property names. Both the DataContract serializers and
        /// Newtonsoft.Json honour these names.
        /// </summary>
        [DataContract]
        public class DefectDetailJson
        {
            /// <summary>
            /// Backing fields start as string.Empty, so a property that is never assigned
            /// serializes as an empty string rather than null.
            /// </summary>
            string recordId = string.Empty;
            [DataMember(Name = "sjid")]
            public string RecordId
            {
                get
                {
                    return recordId;
                }
                // The setter assigns without any check, so assigning null stores null and replaces
                // the empty-string default.
                set
                {
                    recordId = value;
                }
            }
            string targetId = string.Empty;
            [DataMember(Name = "etid")]
            public string TargetId
            {
                get
                {
                    return targetId;
                }
                set
                {
                    targetId = value;
                }
            }
            string fieldItem = string.Empty;
            [DataMember(Name = "zdxm")]
            public string FieldItem
            {
                get
                {
                    return fieldItem;
                }
                set
                {
                    fieldItem = value;
                }
            }
            /// <summary>
            /// zdxm_mx is a separate key from zdxm. Both are free text, with no format checked on
            /// set.
            /// </summary>
            string fieldItemDetail = string.Empty;
            [DataMember(Name = "zdxm_mx")]
            public string FieldItemDetail
            {
                get
                {
                    return fieldItemDetail;
                }
                set
                {
                    fieldItemDetail = value;
                }
            }
        }
        /// <summary>
        ///  检验结果写入
        /// </summary>
        /// <returns></returns>
        public string gaLisResultWrite()
        {
            // The result code and message are only filled in after every archive has been
            // processed; see the return at the end of the method.
            string code = StatusCode._400;
            string retmsg = string.Empty;
            // A single statement list is shared by both sides of every archive. It is cleared
            // before each save, so a batch holds only one record's update and its log entry.
            ArrayList list = new ArrayList();
            // Collects the AND clauses for the archive query. Each clause starts with " and" so it
            // can follow the fixed "where jbzl.zt=0".
            StringBuilder whereSqlLis = new StringBuilder(); //检验参数
            #region 男女
            // Both models are declared once, outside the loop. GetModel replaces a model when the
            // archive row has an sjid for that side, and the mapping code then changes it in place
            // before UpdateSql turns it into a statement.
            ExamRecord _ModelN = new ExamRecord();
            FemaleHistoryRecord _ModelV = new FemaleHistoryRecord();
            #endregion
            // The archive filter is limited to the current operator's dwid and yhid. The same yhid
            // is passed to GetModel when the female and male records are loaded.
            string dwid = currentOperator.dwid;
            string user = currentOperator.yhid;
            // fwrq is a comma-separated pair: the part before the first comma is the start day and
            // the part after it is the end day. With no comma the end falls back to DateTime.Now,
            // so the range runs from the given day up to and including today.
            string fwrqs = requst["fwrq"].Split(',').Length == 0 ? DateTime.Now.ToString() : requst["fwrq"].Split(',')[0];
            string fwrqe = requst["fwrq"].Split(',').Length > 1 ? requst["fwrq"].Split(',')[1] : DateTime.Now.ToString();
            if (!string.IsNullOrEmpty(fwrqs))
            {
                // Dates are converted with JString.GMTToLocal before being cut to yyyy-MM-dd, so
                // the comparison uses the local calendar day.
                whereSqlLis.Append(" and jbzl.fwrq>='" + JString.GMTToLocal(fwrqs).ToString("yyyy-MM-dd") + "'");
            }
            if (!string.IsNullOrEmpty(fwrqe))
            {
                // The end bound is exclusive and moved forward one day. An end day D becomes fwrq
                // < D+1, so rows stamped at any time on D are still included.
                whereSqlLis.Append(" and  jbzl.fwrq<'" + JString.GMTToLocal(fwrqe).AddDays(1).ToString("yyyy-MM-dd") + "'");
            }
            if (!string.IsNullOrEmpty(dwid))
            {
                // Single quotes are doubled so the value stays inside its SQL string literal. The
                // same doubling is applied to each value concatenated into the queries below.
                whereSqlLis.Append(" and jbzl.dwid='" + dwid.Replace("'", "''") + "' ");
            }
            if (!string.IsNullOrEmpty(user))
            {
                whereSqlLis.Append(" and jbzl.yhid='" + user.Replace("'", "''") + "' ");
            }
            JArray JarrayLis = new JArray();
            // Lists active archives (zt=0) with the sjid of the active bsxwv and bsxwn records,
            // joined on daid. The left joins keep archives that have only one of those records or
            // neither. Results for each side are then looked up separately by dabh and n_dabh.
            JarrayLis = DbHelper.QueryArr("select dabh,n_dabh,jbzl.cjrq,bsxwn.sjid as n_sjid,bsxwv.sjid as v_sjid from " + DbHelper._FN + ".dbo.sj_hjyy_jbzl jbzl left join " + DbHelper._FN + ".dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid = jbzl.daid and bsxwv.zt=0 left join " + DbHelper._FN + ".dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.zt=0    where jbzl.zt=0  " + whereSqlLis.ToString() + " ");
            foreach (JObject item in JarrayLis)//循环档案写入检验结果
            {
                if (item["dabh"] != null)            //女方检验结果写入	
                {
                    // Reads every result row for this archive number from the HIS result view.
                    // sqrq is renamed to jzrq and result to jg, so the Select calls below sort and
                    // read by those names.
                    DataSet ds = DbHelper.Query("select  ywsx,sqrq as jzrq,result as jg  from " + DbHelper._HIS + ".dbo.vw_hjyy_LisData_jg where 1=1 and sqdh='" + item["dabh"].ToString().Replace("'", "''") + "'");
                    DataTable dtLis = ds.Tables[0];
                    dtLis.Dispose();
                    // The female model is only loaded when the archive row has a v_sjid. The
                    // reload before logging uses the loaded model's own yhid and sjid.
                    if (item["v_sjid"] != null)
                    {
                        _ModelV = bSjhjyybsxwv.GetModel(user, item["v_sjid"].ToString());
                    }
                    // With no result rows, nothing is mapped or saved for this side.
                    if (dtLis.Rows.Count > 0)
                    {
                        // Any exception while mapping jumps to the outer catch, for example a
                        // non-numeric value reaching Convert.ToDecimal. That catch logs it and
                        // skips the save for this side only, so the male side and later archives
                        // still run.
                        try
                        {
                            #region 单人项	
                            // Each test code is picked with DataTable.Select and sorted by jzrq
                            // descending. Index 0 is therefore the latest result when a test was
                            // run more than once, and older rows are ignored.
                            var _hiv = dtLis.Select("ywsx='HIV'", "jzrq desc");
                            if (_hiv.Length > 0)
                            {
                                // hivzx is set to 有 whenever an HIV row exists, whatever its
                                // result.
                                _ModelV.hivzx = "有";
                                // Only 阳性 or + counts as positive. Any other text, including an
                                // empty value, is written as 阴性, and every yes/no test below
                                // follows the same rule.
                                if (_hiv[0]["jg"].ToString() == "阳性" || _hiv[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.hivscjg = "阳性";
                                    _ModelV.hivsc = "阳性";
                                }
                                else
                                {
                                    _ModelV.hivsc = "阴性";
                                    _ModelV.hivscjg = "阴性";
                                }
                            }
                            // HBeAb also sets ygbmky_zx to 有. The other hepatitis B codes below
                            // write only their two result fields.
                            var _HBeAb = dtLis.Select("ywsx='HBeAb'", "jzrq desc");
                            if (_HBeAb.Length > 0)
                            {
                                _ModelV.ygbmky_zx = "有";
                                if (_HBeAb[0]["jg"].ToString() == "阳性" || _HBeAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.ygykt_jg = "阳性";
                                    _ModelV.hbeab = "阳性";
                                }
                                else
                                {
                                    _ModelV.ygykt_jg = "阴性";
                                    _ModelV.hbeab = "阴性";
                                }
                            }
                            var _HBeAg = dtLis.Select("ywsx='HBeAg'", "jzrq desc");
                            if (_HBeAg.Length > 0)
                            {
                                if (_HBeAg[0]["jg"].ToString() == "阳性" || _HBeAg[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.ygeky_jg = "阳性";
                                    _ModelV.hbeag = "阳性";
                                }
                                else
                                {
                                    _ModelV.ygeky_jg = "阴性";
                                    _ModelV.hbeag = "阴性";
                                }
                            }
                            var _HBsAb = dtLis.Select("ywsx='HBsAb'", "jzrq desc");
                            if (_HBsAb.Length > 0)
                            {
                                if (_HBsAb[0]["jg"].ToString() == "阳性" || _HBsAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.ygbmkt_jg = "阳性";
                                    _ModelV.hbsab = "阳性";
                                }
                                else
                                {
                                    _ModelV.ygbmkt_jg = "阴性";
                                    _ModelV.hbsab = "阴性";
                                }
                            }
                            // Like the other hepatitis B items, HBsAg writes the same outcome into
                            // two fields, so they always change together.
                            var _HBsAg = dtLis.Select("ywsx='HBsAg'", "jzrq desc");
                            if (_HBsAg.Length > 0)
                            {
                                if (_HBsAg[0]["jg"].ToString() == "阳性" || _HBsAg[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.ygbmky_jg = "阳性";
                                    _ModelV.hbsag = "阳性";
                                }
                                else
                                {
                                    _ModelV.ygbmky_jg = "阴性";
                                    _ModelV.hbsag = "阴性";
                                }
                            }
                            var _HBcAb = dtLis.Select("ywsx='HBcAb'", "jzrq desc");
                            if (_HBcAb.Length > 0)
                            {
                                if (_HBcAb[0]["jg"].ToString() == "阳性" || _HBcAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.yghxktjg = "阳性";
                                    _ModelV.hbcab = "阳性";
                                }
                                else
                                {
                                    _ModelV.yghxktjg = "阴性";
                                    _ModelV.hbcab = "阴性";
                                }
                            }
                            // TP-Ab sets mdzx to 有 and copies the outcome into both mdlxt and
                            // mdscjg.
                            var _TP_Ab = dtLis.Select("ywsx='TP-Ab'", "jzrq desc");
                            if (_TP_Ab.Length > 0)
                            {
                                _ModelV.mdzx = "有";
                                if (_TP_Ab[0]["jg"].ToString() == "阳性" || _TP_Ab[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.mdlxt = "阳性";
                                    _ModelV.mdscjg = "阳性";
                                }
                                else
                                {
                                    _ModelV.mdlxt = "阴性";
                                    _ModelV.mdscjg = "阴性";
                                }
                            }
                            // ABO accepts either the bare letter or the letter followed by 型, and
                            // always stores the 型 form; for example, B becomes B型. Any other
                            // value, including an empty string, leaves abo as it was loaded.
                            var _ABO = dtLis.Select("ywsx='ABO'", "jzrq desc");
                            if (_ABO.Length > 0)
                            {
                                if (_ABO[0]["jg"].ToString() == "A" || _ABO[0]["jg"].ToString() == "A型")
                                    _ModelV.abo = "A型";
                                else if (_ABO[0]["jg"].ToString() == "B" || _ABO[0]["jg"].ToString() == "B型")
                                    _ModelV.abo = "B型";
                                else if (_ABO[0]["jg"].ToString() == "AB" || _ABO[0]["jg"].ToString() == "AB型")
                                    _ModelV.abo = "AB型";
                                else if (_ABO[0]["jg"].ToString() == "O" || _ABO[0]["jg"].ToString() == "O型")
                                    _ModelV.abo = "O型";
                            }

                            // RH uses the same positive rule: 阳性 or + stores 阳性, and anything else
                            // stores 阴性.
                            var _RH = dtLis.Select("ywsx='RH'", "jzrq desc");
                            if (_RH.Length > 0)
                            {
                                if (_RH[0]["jg"].ToString() == "阳性" || _RH[0]["jg"].ToString() == "+")
                                    _ModelV.rh = "阳性";
                                else
                                    _ModelV.rh = "阴性";
                            }
                            // KSXTSY is parsed as a decimal into xt. An empty result leaves xt
                            // unchanged, while a non-numeric one throws and abandons this side's
                            // update.
                            var _KSXTSY = dtLis.Select("ywsx='KSXTSY'", "jzrq desc");
                            if (_KSXTSY.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_KSXTSY[0]["jg"].ToString()))
                                {
                                    _ModelV.xt = Convert.ToDecimal(_KSXTSY[0]["jg"].ToString());
                                }
                            }
                            var _XSXB = dtLis.Select("ywsx='XSXB'", "jzrq desc");
                            if (_XSXB.Length > 0)
                            {
                                if (_XSXB[0]["jg"].ToString() == "阳性" || _XSXB[0]["jg"].ToString() == "+")
                                    _ModelV.xsxb = "阳性";
                                else
                                    _ModelV.xsxb = "阴性";
                            }
                            var _NZJGR = dtLis.Select("ywsx='NZJGR'", "jzrq desc");
                            if (_NZJGR.Length > 0)
                            {
                                if (_NZJGR[0]["jg"].ToString() == "阳性" || _NZJGR[0]["jg"].ToString() == "+")
                                    _ModelV.nqjgr = "阳性";
                                else
                                    _ModelV.nqjgr = "阴性";
                            }
                            var _DCGR = dtLis.Select("ywsx='DCGR'", "jzrq desc");
                            if (_DCGR.Length > 0)
                            {
                                if (_DCGR[0]["jg"].ToString() == "阳性" || _DCGR[0]["jg"].ToString() == "+")
                                    _ModelV.dcgr = "阳性";
                                else
                                    _ModelV.dcgr = "阴性";
                            }
                            // BDQJD is copied as text, so any non-empty value is stored as
                            // reported, without parsing.
                            var _BDQJD = dtLis.Select("ywsx='BDQJD'", "jzrq desc");
                            if (_BDQJD.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_BDQJD[0]["jg"].ToString()))
                                    _ModelV.qjd = _BDQJD[0]["jg"].ToString();
                            }

                            var _ACWSY = dtLis.Select("ywsx='ACWSY'", "jzrq desc");
                            if (_ACWSY.Length > 0)
                            {
                                if (_ACWSY[0]["jg"].ToString() == "阳性" || _ACWSY[0]["jg"].ToString() == "+")
                                    _ModelV.axwsy = "阳性";
                                else
                                    _ModelV.axwsy = "阴性";
                            }

                            // On the female side, LQJSC fills both lqjsc and lqjjc. The male
                            // branch writes only lqjjc.
                            var _LQJSC = dtLis.Select("ywsx='LQJSC'", "jzrq desc");
                            if (_LQJSC.Length > 0)
                            {
                                if (_LQJSC[0]["jg"].ToString() == "阳性" || _LQJSC[0]["jg"].ToString() == "+")
                                {
                                    _ModelV.lqjsc = "阳性";
                                    _ModelV.lqjjc = "阳性";
                                }
                                else
                                {
                                    _ModelV.lqjsc = "阴性";
                                    _ModelV.lqjjc = "阴性";
                                }
                            }
                            var _SYYYT = dtLis.Select("ywsx='SYYYT'", "jzrq desc");
                            if (_SYYYT.Length > 0)
                            {
                                if (_SYYYT[0]["jg"].ToString() == "阳性" || _SYYYT[0]["jg"].ToString() == "+")
                                    _ModelV.syyytsc = "阳性";
                                else
                                    _ModelV.syyytsc = "阴性";
                            }
                            // HGB, RBC, PLT and WBC go through Convert.ToDecimal like KSXTSY, so
                            // these must arrive as numbers in the current culture's format.
                            var _HGB = dtLis.Select("ywsx='HGB'", "jzrq desc");
                            if (_HGB.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_HGB[0]["jg"].ToString()))
                                    _ModelV.xhdb = Convert.ToDecimal(_HGB[0]["jg"].ToString());
                            }
                            var _RBC = dtLis.Select("ywsx='RBC'", "jzrq desc");
                            if (_RBC.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_RBC[0]["jg"].ToString()))
                                    _ModelV.hxb = Convert.ToDecimal(_RBC[0]["jg"].ToString());
                            }
                            var _PLT = dtLis.Select("ywsx='PLT'", "jzrq desc");
                            if (_PLT.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_PLT[0]["jg"].ToString()))
                                    _ModelV.xxb = Convert.ToDecimal(_PLT[0]["jg"].ToString());
                            }
                            var _WBC = dtLis.Select("ywsx='WBC'", "jzrq desc");
                            if (_WBC.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_WBC[0]["jg"].ToString()))
                                    _ModelV.bxb = Convert.ToDecimal(_WBC[0]["jg"].ToString());
                            }
                            // Differential percentages are matched under two spellings, such as
                            // MON% or Mon%, and stored as strings. The row with the latest jzrq
                            // wins, whichever spelling it uses.
                            var _dhxbbl = dtLis.Select("ywsx='MON%' or ywsx='Mon%'", "jzrq desc");
                            if (_dhxbbl.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_dhxbbl[0]["jg"].ToString()))
                                    _ModelV.dhxbbl = _dhxbbl[0]["jg"].ToString();
                            }
                            var _lbxbbl = dtLis.Select("ywsx='LYM%' or ywsx='Lym%' ", "jzrq desc");
                            if (_lbxbbl.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_lbxbbl[0]["jg"].ToString()))
                                    _ModelV.lbxbbl = _lbxbbl[0]["jg"].ToString();
                            }
                            var _sjxlxbbl = dtLis.Select("ywsx='BASO%' or ywsx='Bas%'", "jzrq desc");
                            if (_sjxlxbbl.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_sjxlxbbl[0]["jg"].ToString()))
                                    _ModelV.sjxlxbbl = _sjxlxbbl[0]["jg"].ToString();
                            }
                            var _ssxlxbbl = dtLis.Select("ywsx='EO%' or ywsx='Eos%'", "jzrq desc");
                            if (_ssxlxbbl.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_ssxlxbbl[0]["jg"].ToString()))
                                    _ModelV.ssxlxbbl = _ssxlxbbl[0]["jg"].ToString();
                            }
                            // Neu% is matched under this one spelling only.
                            var _zxxlxbbl = dtLis.Select("ywsx='Neu%'", "jzrq desc");
                            if (_zxxlxbbl.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_zxxlxbbl[0]["jg"].ToString()))
                                    _ModelV.zxxlxbbl = _zxxlxbbl[0]["jg"].ToString();
                            }
                            // Cr is stored as a decimal in the model field named jg. That field is
                            // separate from the jg column alias these lookups read from.
                            var _Cr = dtLis.Select("ywsx='Cr'", "jzrq desc");
                            if (_Cr.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_Cr[0]["jg"].ToString()))
                                    _ModelV.jg = Convert.ToDecimal(_Cr[0]["jg"].ToString());
                            }
                            // TSH is parsed as a decimal into cjzxjs. An empty value leaves it
                            // unchanged.
                            var _TSH = dtLis.Select("ywsx='TSH'", "jzrq desc");
                            if (_TSH.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_TSH[0]["jg"].ToString()))
                                    _ModelV.cjzxjs = Convert.ToDecimal(_TSH[0]["jg"].ToString());
                            }
                            // ALT is kept both as a decimal in gbzam and as its original text in
                            // zam_yc. Values above 40 set zam to 异常, so 55 is flagged and 40 is
                            // not. At 40 or below, zam keeps its loaded value and is not cleared
                            // here.
                            var _ALT = dtLis.Select("ywsx='ALT'", "jzrq desc");
                            if (_ALT.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_ALT[0]["jg"].ToString()))
                                {
                                    _ModelV.gbzam = Convert.ToDecimal(_ALT[0]["jg"].ToString());
                                    _ModelV.zam_yc = _ALT[0]["jg"].ToString();
                                    if (Convert.ToDecimal(_ALT[0]["jg"].ToString()) > Convert.ToDecimal(40))
                                    {
                                        _ModelV.zam = "异常";
                                    }
                                }
                            }
                            // RV-Igg, CMV-IgG, CMV-IgM, TOXO-IgG and TOXO-IgM each write one
                            // field, using the same positive/negative rule.
                            var _RV_IgG = dtLis.Select("ywsx='RV-Igg'", "jzrq desc");
                            if (_RV_IgG.Length > 0)
                            {
                                if (_RV_IgG[0]["jg"].ToString() == "阳性" || _RV_IgG[0]["jg"].ToString() == "+")
                                    _ModelV.fzbdigg = "阳性";
                                else
                                    _ModelV.fzbdigg = "阴性";
                            }
                            var _CMV_IgG = dtLis.Select("ywsx='CMV-IgG'", "jzrq desc");
                            if (_CMV_IgG.Length > 0)
                            {
                                if (_CMV_IgG[0]["jg"].ToString() == "阳性" || _CMV_IgG[0]["jg"].ToString() == "+")
                                    _ModelV.jxbbdigg = "阳性";
                                else
                                    _ModelV.jxbbdigg = "阴性";
                            }
                            var _CMV_IgM = dtLis.Select("ywsx='CMV-IgM'", "jzrq desc");
                            if (_CMV_IgM.Length > 0)
                            {
                                if (_CMV_IgM[0]["jg"].ToString() == "阳性" || _CMV_IgM[0]["jg"].ToString() == "+")
                                    _ModelV.jxbbdigm = "阳性";
                                else
                                    _ModelV.jxbbdigm = "阴性";
                            }
                            var _ToxoIgG = dtLis.Select("ywsx='TOXO-IgG'", "jzrq desc");
                            if (_ToxoIgG.Length > 0)
                            {
                                if (_ToxoIgG[0]["jg"].ToString() == "阳性" || _ToxoIgG[0]["jg"].ToString() == "+")
                                    _ModelV.gxtigg = "阳性";
                                else
                                    _ModelV.gxtigg = "阴性";
                            }
                            var _ToxoIgM = dtLis.Select("ywsx='TOXO-IgM'", "jzrq desc");
                            if (_ToxoIgM.Length > 0)
                            {
                                if (_ToxoIgM[0]["jg"].ToString() == "阳性" || _ToxoIgM[0]["jg"].ToString() == "+")
                                    _ModelV.gxtigm = "阳性";
                                else
                                    _ModelV.gxtigm = "阴性";
                            }
                            #endregion
                            try
                            {
                                // Clearing first drops the statements from the previous side or
                                // archive. The update and its log statement are then handed to
                                // ExecuteSqlTran together in one call.
                                list.Clear();
                                list.Add(bSjhjyybsxwv.UpdateSql(_ModelV));
                                // The log statement is built from what GetModel returns at this
                                // point, looked up by the model's own yhid and sjid. This happens
                                // before ExecuteSqlTran has run the queued update.
                                FemaleHistoryRecord _model = bSjhjyybsxwv.GetModel(_ModelV.yhid, _ModelV.sjid);
                                // WrieteRzSql records an edit by the current operator under the
                                // label 化验数据更新.
                                list.Add(bRzsjhjyybsxwv.WrieteRzSql(_model, currentOperator, "edit", "化验数据更新"));
                                DbHelper.ExecuteSqlTran(list);
                            }
                            catch (Exception ex)
                            {
                                // A save failure is logged under vhyjgLoad and swallowed, so the
                                // loop moves on to the male side of the same archive.
                                bRzexcption.WriteExcption("vhyjgLoad[化验数据更新]", ex, currentOperator);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Mapping failures are logged here under the same label as save
                            // failures, so the log text alone does not tell the two apart.
                            bRzexcption.WriteExcption("vhyjgLoad[化验数据更新]", ex, currentOperator);
                        }
                    }
                }
                #region 男性检验结果写入

                // The male branch mirrors the female one. It uses its own result query keyed by
                // n_dabh and a model loaded by n_sjid.
                if (item["n_dabh"] != null)            //男方检验结果写入	
                {
                    DataSet dsn = DbHelper.Query("select  ywsx,sqrq as jzrq,result as jg  from " + DbHelper._HIS + ".dbo.vw_hjyy_LisData_jg where 1=1 and sqdh='" + item["n_dabh"].ToString().Replace("'", "''") + "'");
                    DataTable dtLisn = dsn.Tables[0];
                    dtLisn.Dispose();
                    if (item["n_sjid"] != null)
                    {
                        // The male model is only loaded when the archive row has an n_sjid.
                        _ModelN = bSjhjyybsxwn.GetModel(user, item["n_sjid"].ToString());
                    }
                    if (dtLisn.Rows.Count > 0)
                    {
                        try
                        {
                            #region 单人项	
                            // The male mapping covers a subset of the female tests: HIV, the five
                            // hepatitis B codes, TP-Ab, ABO, RH, Cr, LQJSC and ALT. It uses the
                            // same latest-row and positive/negative rules.
                            var _hiv = dtLisn.Select("ywsx='HIV'", "jzrq desc");
                            if (_hiv.Length > 0)
                            {
                                _ModelN.hivzx = "有";
                                if (_hiv[0]["jg"].ToString() == "阳性" || _hiv[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.hivscjg = "阳性";
                                    _ModelN.hivsc = "阳性";
                                }
                                else
                                {
                                    _ModelN.hivsc = "阴性";
                                    _ModelN.hivscjg = "阴性";
                                }
                            }
                            var _HBeAb = dtLisn.Select("ywsx='HBeAb'", "jzrq desc");
                            if (_HBeAb.Length > 0)
                            {
                                _ModelN.ygbmky_zx = "有";
                                if (_HBeAb[0]["jg"].ToString() == "阳性" || _HBeAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.ygykt_jg = "阳性";
                                    _ModelN.hbeab = "阳性";
                                }
                                else
                                {
                                    _ModelN.ygykt_jg = "阴性";
                                    _ModelN.hbeab = "阴性";
                                }
                            }
                            var _HBeAg = dtLisn.Select("ywsx='HBeAg'", "jzrq desc");
                            if (_HBeAg.Length > 0)
                            {
                                if (_HBeAg[0]["jg"].ToString() == "阳性" || _HBeAg[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.ygeky_jg = "阳性";
                                    _ModelN.hbeag = "阳性";
                                }
                                else
                                {
                                    _ModelN.ygeky_jg = "阴性";
                                    _ModelN.hbeag = "阴性";
                                }
                            }
                            var _HBsAb = dtLisn.Select("ywsx='HBsAb'", "jzrq desc");
                            if (_HBsAb.Length > 0)
                            {
                                if (_HBsAb[0]["jg"].ToString() == "阳性" || _HBsAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.ygbmkt_jg = "阳性";
                                    _ModelN.hbsab = "阳性";
                                }
                                else
                                {
                                    _ModelN.ygbmkt_jg = "阴性";
                                    _ModelN.hbsab = "阴性";
                                }
                            }
                            var _HBsAg = dtLisn.Select("ywsx='HBsAg'", "jzrq desc");
                            if (_HBsAg.Length > 0)
                            {
                                if (_HBsAg[0]["jg"].ToString() == "阳性" || _HBsAg[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.ygbmky_jg = "阳性";
                                    _ModelN.hbsag = "阳性";
                                }
                                else
                                {
                                    _ModelN.ygbmky_jg = "阴性";
                                    _ModelN.hbsag = "阴性";
                                }
                            }
                            var _HBcAb = dtLisn.Select("ywsx='HBcAb'", "jzrq desc");
                            if (_HBcAb.Length > 0)
                            {
                                if (_HBcAb[0]["jg"].ToString() == "阳性" || _HBcAb[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.yghxktjg = "阳性";
                                    _ModelN.hbcab = "阳性";
                                }
                                else
                                {
                                    _ModelN.yghxktjg = "阴性";
                                    _ModelN.hbcab = "阴性";
                                }
                            }
                            var _TP_Ab = dtLisn.Select("ywsx='TP-Ab'", "jzrq desc");
                            if (_TP_Ab.Length > 0)
                            {
                                _ModelN.mdzx = "有";
                                if (_TP_Ab[0]["jg"].ToString() == "阳性" || _TP_Ab[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.mdlxt = "阳性";
                                    _ModelN.mdscjg = "阳性";
                                }
                                else
                                {
                                    _ModelN.mdlxt = "阴性";
                                    _ModelN.mdscjg = "阴性";
                                }
                            }
                            var _ABO = dtLisn.Select("ywsx='ABO'", "jzrq desc");
                            if (_ABO.Length > 0)
                            {
                                if (_ABO[0]["jg"].ToString() == "A" || _ABO[0]["jg"].ToString() == "A型")
                                    _ModelN.abo = "A型";
                                else if (_ABO[0]["jg"].ToString() == "B" || _ABO[0]["jg"].ToString() == "B型")
                                    _ModelN.abo = "B型";
                                else if (_ABO[0]["jg"].ToString() == "AB" || _ABO[0]["jg"].ToString() == "AB型")
                                    _ModelN.abo = "AB型";
                                else if (_ABO[0]["jg"].ToString() == "O" || _ABO[0]["jg"].ToString() == "O型")
                                    _ModelN.abo = "O型";
                            }

                            var _RH = dtLisn.Select("ywsx='RH'", "jzrq desc");
                            if (_RH.Length > 0)
                            {
                                if (_RH[0]["jg"].ToString() == "阳性" || _RH[0]["jg"].ToString() == "+")
                                    _ModelN.rh = "阳性";
                                else
                                    _ModelN.rh = "阴性";
                            }

                            // As on the female side, Cr goes into the model's jg field as a
                            // decimal, and an empty value leaves it unchanged.
                            var _Cr = dtLisn.Select("ywsx='Cr'", "jzrq desc");
                            if (_Cr.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_Cr[0]["jg"].ToString()))
                                    _ModelN.jg = Convert.ToDecimal(_Cr[0]["jg"].ToString());
                            }
                            // Only lqjjc is written for the male side, with 阳性 or + giving 阳性.
                            var _LQJSC = dtLisn.Select("ywsx='LQJSC'", "jzrq desc");
                            if (_LQJSC.Length > 0)
                            {
                                if (_LQJSC[0]["jg"].ToString() == "阳性" || _LQJSC[0]["jg"].ToString() == "+")
                                {
                                    _ModelN.lqjjc = "阳性";
                                }
                                else
                                {
                                    _ModelN.lqjjc = "阴性";
                                }
                            }
                            // Same ALT handling as the female side: the decimal and the text are
                            // both stored, and zam is flagged 异常 only when the value is above 40.
                            var _ALT = dtLisn.Select("ywsx='ALT'", "jzrq desc");
                            if (_ALT.Length > 0)
                            {
                                if (!string.IsNullOrEmpty(_ALT[0]["jg"].ToString()))
                                {
                                    _ModelN.gbzam = Convert.ToDecimal(_ALT[0]["jg"].ToString());
                                    _ModelN.zam_yc = _ALT[0]["jg"].ToString();
                                    if (Convert.ToDecimal(_ALT[0]["jg"].ToString()) > Convert.ToDecimal(40))
                                    {
                                        _ModelN.zam = "异常";
                                    }
                                }
                            }
                            #endregion
                            try
                            {
                                // Same batch as the female save: the update and a log entry built
                                // from the model GetModel returns before the batch runs.
                                list.Clear();
                                list.Add(bSjhjyybsxwn.UpdateSql(_ModelN));
                                ExamRecord _model = bSjhjyybsxwn.GetModel(_ModelN.yhid, _ModelN.sjid);
                                list.Add(bRzsjhjyybsxwn.WrieteRzSql(_model, currentOperator, "edit", "化验数据更新"));
                                DbHelper.ExecuteSqlTran(list);
                            }
                            catch (Exception ex)
                            {
                                // Male-side failures are logged under nhyjgLoad, so they can be
                                // told apart from female-side ones.
                                bRzexcption.WriteExcption("nhyjgLoad[化验数据更新]", ex, currentOperator);
                            }
                        }
                        catch (Exception ex)
                        {
                            bRzexcption.WriteExcption("nhyjgLoad[化验数据更新]", ex, currentOperator);
                        }
                    }
                }
                #endregion
            }
            // Reached whenever the archive loop finishes, because each failure inside it is logged
            // rather than rethrown. An empty archive list also returns 200.
            code = StatusCode._200;
            retmsg = "数据获取成功";
            // The data field of the response is empty; callers get only the code and message.
            return JString.CallBackCode(code, retmsg, "data", "");
        }
        #endregion
        #region 判断当前医院是否使用HIS系统
        /// <summary>
        ///  判断当前医院是否使用HIS系统
        /// </summary>
        /// <returns></returns>
        public string getXtsz()
        {
            try
            {
                JObject _objJobjData = new JObject();
                // getDqz reads setting 202004 for this operator's yhid and dwid.
                string yyxzdm = BusinessLogic.bDmxtglxtszlocal.getDqz(currentOperator.yhid, currentOperator.dwid, "202004");
                // When the value is empty, this method assigns none of strCode, strMsg or _json.
                // The response then carries whatever they held before the call.
                if (!string.IsNullOrEmpty(yyxzdm))
                {
                    // The comparison is exact and case-sensitive. Only True maps to 是, and any
                    // other non-empty value, for example False or true, maps to 否.
                    if (yyxzdm == "True")
                    {
                        _objJobjData.Add("xtsz", "是");
                    }
                    else
                    {
                        _objJobjData.Add("xtsz", "否");
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    // _json is appended to, not replaced, so earlier content in it stays in the
                    // response. The TrimEnd in the return removes a trailing comma.
                    _json.Append(_objJobjData.ToString());
                }
            }
            catch (Exception ex)
            {
                // On error only the message is replaced, after passing through JString.ReplaceAll.
                // strCode keeps its previous value.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message);
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 接口数据类
        /// <summary>
        /// Plain property bag with no serialization attributes, so a JSON serializer maps each
        /// property under its own name, for example archiveId to archiveId. Every value is a
        /// string, including inputDate and bmodeStatus.
        /// </summary>
        public class BusiBmodeInfo
        {
            public string fil { get; set; }
            public string archiveId { get; set; }
            public string wifeBmode { get; set; }

            public string bmodeStatus { get; set; }

            public string rejectReason { get; set; }

            public string bmodeDesc { get; set; }

            public string bmodeCode { get; set; }

            public string doctorName { get; set; }

            public string inputDate { get; set; }
        }


        /// <summary>
        /// busiExamTemplateList is typed object, so it holds whatever shape is assigned or
        /// deserialized into it. Newtonsoft.Json, for example, leaves a JSON array there as a
        /// JArray.
        /// </summary>
        public class ClinicalExamination
        {
            public string archiveId { get; set; }
            public object busiExamTemplateList { get; set; }
            public string doctorName { get; set; }
            public string inputDate { get; set; }
            public string templateId { get; set; }
        }
        /// <summary>
        /// isModify and manuallCheckFlag are strings, so their values pass through without
        /// conversion or checks.
        /// </summary>
        public class EvaluationAdvice
        {
            public string archiveId { get; set; }
            public string doctorName { get; set; }
            public string inputDate { get; set; }
            public string isModify { get; set; }
            public string manuallCheckFlag { get; set; }

            public string adviceDetail { get; set; }
        }
        #endregion
    }
}
