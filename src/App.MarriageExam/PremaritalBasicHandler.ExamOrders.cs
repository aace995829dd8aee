/*
 * Sends a 婚检 or 孕优 exam request to an external hospital interface and stores the resulting visit
 * and its orders locally. SubmitExamOrders reads an archive id, a female or male person id and a
 * category code from requst, loads that person's row, and builds one of two requests: a flat field
 * dictionary, or a JSON body that carries fixed lab and imaging item lists. Operators whose yhid
 * contains "522228" use BZ_IO_hydkdYh and all others use BZ_IO_hydkd. On a success code it inserts
 * one visit record and its orders as a single batch, then writes log statements on a background
 * task. The status code, the message and any interface reply go back through CallBackCode.
 */
using AppInterFace;
using BusinessLogic;
using DataModels;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 申请开单
        /// </summary>
        /// <returns></returns>
        public string SubmitExamOrders()
        {
            // Reply object returned as the "data" payload. Only the BZ_IO_hydkdYh path fills it;
            // on the BZ_IO_hydkd path, or when nothing is sent, it stays an empty object.
            JObject js = new JObject();
            try
            {
                // daid is the archive id, grid identifies the female person and n_grid the male
                // person. lb picks one of four categories: hjv, yyv, hjn or yyn. Any other lb
                // value matches no branch, so nothing is looked up or filled.
                string daid = requst["daid"];
                string id = requst["grid"];
                string nid = requst["n_grid"];
                string _grid = string.Empty;
                string lb = requst["lb"];

                // Field set for BZ_IO_hydkd. It is filled only on the non-"522228" path.
                Dictionary<string, string> dic = new Dictionary<string, string>();

                // JSON request body for BZ_IO_hydkdYh. It is filled only on the "522228" path.
                JObject jy = new JObject();
                //提交拆分id
                string dyb = string.Empty;
                // These values come from the loaded row and are copied onto the visit record. dyb
                // names the linked table, dybid holds that row's sjid, jzkh holds the dabh archive
                // number and cbzd holds the exam kind.
                string dybid = string.Empty;
                string jzkh = string.Empty;
                string cbzd = string.Empty;

                // lx collects the insert statements that run together in one ExecuteSqlTran call.
                // ListRz collects the log statements, which run later on a background task.
                ArrayList lx = new ArrayList();
                ArrayList ListRz = new ArrayList();


                // Maps the operator's ryid to the external doctor code through dm_xtgl_his_link.
                // Only active rows (zt=0) of the dm_xtgl_dw_rydm mapping count. A null result is
                // sent later as an empty applyDoctorCode.
                var docCode = JDBGeneral.DbHelper.GetSingle($"select top 1 link_id  from {DbHelper._DM}.dbo.dm_xtgl_his_link where dybid='{currentOperator.ryid}' and yhid='{currentOperator.yhid}' and dwid='{currentOperator.dwid}' and zt=0 and dyb='dm_xtgl_dw_rydm'");
                // Maps the operator's ksid to the external department code the same way, using the
                // dm_xtgl_dwdm_bmks mapping. A null result is sent as an empty applyDeptCode.
                var depCode = JDBGeneral.DbHelper.GetSingle($"select top 1 link_id  from {DbHelper._DM}.dbo.dm_xtgl_his_link where dybid='{currentOperator.ksid}' and yhid='{currentOperator.yhid}' and dwid='{currentOperator.dwid}' and zt=0 and dyb='dm_xtgl_dwdm_bmks'");

                #region 无痛

                // Eight item lists, one lab (Lis) list and one imaging (Pacs) list for each lb
                // category. Only the list pair that matches lb is sent, and only on the "522228"
                // path.
                JArray wts_hjvLisList = new JArray();
                JArray wts_yynPacsList = new JArray();
                JArray wts_hjvPacsList = new JArray();
                JArray wts_yyvPacsList = new JArray();
                JArray wts_hjnLisList = new JArray();
                JArray wts_yyvLisList = new JArray();
                JArray wts_yynLisList = new JArray();
                JArray wts_hjnPacsList = new JArray();
                JObject wtJbj = new JObject();
               
                // Each name here has a matching branch in the loop below. A name added without a
                // branch gets an empty object that is placed in no list.
                string[] examItemNames = { "血常规-五分类", "外周血染色体核型分析", "尿常规", "肝功能", "肾功能", "艾乙梅(初筛)", "白带常规", "常规心电图检查", "数字化摄影(DR)胸部正位", "腹部彩超", "妇科彩超", "妇科超声常规检查", "TORCH病毒(孕优)", "阴道分泌物检查","孕优检查女", "甲状腺功能检测", "孕优检查男", };

                // After the loop, hjv holds 7 lab and 4 imaging items, hjn holds 6 lab and 2
                // imaging, yyv holds 6 lab and 1 imaging, and yyn holds 3 lab and no imaging
                // items.
                for (int j = 0; j < examItemNames.Length; j++)
                {
                    // A new object is made on each pass, so the items do not share fields.
                    wtJbj = new JObject();
                    // Lab items carry lisType "2", executeDeptCode "6" and a specimenCode. Imaging
                    // items further down carry insType "3" and no specimenCode.
                    if (examItemNames[j] == "血常规-五分类")//项目代码写死
                    {
                        wtJbj.Add("orderCatalogNumber", "4897");
                        wtJbj.Add("price", "23");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "112");
                        wts_hjvLisList.Add(wtJbj);
                        wts_hjnLisList.Add(wtJbj);
                        wts_yynLisList.Add(wtJbj);
                        wts_yyvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "尿常规")//项目代码写死
                    {
                        wtJbj.Add("orderCatalogNumber", "5527");
                        wtJbj.Add("price", "3.80");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "2");
                        wts_hjvLisList.Add(wtJbj);
                        wts_hjnLisList.Add(wtJbj);
                        wts_yynLisList.Add(wtJbj);
                        wts_yyvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "TORCH病毒(孕优)")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "4757");
                        wtJbj.Add("price", "27");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        // This item goes only to the yyv lab list; the male 孕优 list never receives
                        // it.
                        wts_yyvLisList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "孕优检查女")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "4765");
                        // This item is sent with an empty price string, and so are several others
                        // below. No price is filled in before sending.
                        wtJbj.Add("price", "");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_yyvLisList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "孕优检查男")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "4769");
                        wtJbj.Add("price", "");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_yynLisList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "阴道分泌物检查")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "4766");
                        wtJbj.Add("price", "");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "110");
                        wts_yyvLisList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "甲状腺功能检测")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "4741");
                        wtJbj.Add("price", "");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_yyvLisList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "妇科超声常规检查")//项目代码写死
                    {
                        // This is the only yyv imaging item. It is an imaging entry, so it uses
                        // insType with no specimen code.
                        wtJbj.Add("orderCatalogNumber", "4914");
                        wtJbj.Add("price", "");
                        wtJbj.Add("insType", "3");
                        wtJbj.Add("executeDeptCode", "8");
                        wts_yyvPacsList.Add(wtJbj);

                    }
                    else if (examItemNames[j] == "外周血染色体核型分析")//项目代码写死
                    {
                        // This item goes to both 婚检 lab lists but to neither 孕优 list.
                        wtJbj.Add("orderCatalogNumber", "6053");
                        wtJbj.Add("price", "355");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "112");
                        wts_hjnLisList.Add(wtJbj);
                        wts_hjvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "肝功能")
                    {
                        wtJbj.Add("orderCatalogNumber", "4681");
                        wtJbj.Add("price", "59");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_hjnLisList.Add(wtJbj);
                        wts_hjvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "艾乙梅(初筛)")
                    {
                        wtJbj.Add("orderCatalogNumber", "4714");
                        wtJbj.Add("price", "43");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_hjnLisList.Add(wtJbj);
                        wts_hjvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "肾功能")
                    {
                        wtJbj.Add("orderCatalogNumber", "4682");
                        wtJbj.Add("price", "21.50");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "43");
                        wts_hjnLisList.Add(wtJbj);
                        wts_hjvLisList.Add(wtJbj);
                    }

                    else if (examItemNames[j] == "白带常规")//项目代码写死 
                    {
                        wtJbj.Add("orderCatalogNumber", "5232");
                        wtJbj.Add("price", "5");
                        wtJbj.Add("lisType", "2");
                        wtJbj.Add("executeDeptCode", "6");
                        wtJbj.Add("specimenCode", "110");
                        wts_hjvLisList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "常规心电图检查")
                    {
                        // This item goes to both 婚检 imaging lists.
                        wtJbj.Add("orderCatalogNumber", "4816");
                        wtJbj.Add("price", "25");
                        wtJbj.Add("insType", "3");
                        wtJbj.Add("executeDeptCode", "8");
                        wts_hjvPacsList.Add(wtJbj);
                        wts_hjnPacsList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "数字化摄影(DR)胸部正位")
                    {
                        wtJbj.Add("orderCatalogNumber", "5613");
                        wtJbj.Add("price", "62");
                        wtJbj.Add("insType", "3");
                        // This is the one imaging item whose executeDeptCode is "18" rather than
                        // "8".
                        wtJbj.Add("executeDeptCode", "18");
                        wts_hjvPacsList.Add(wtJbj);
                        wts_hjnPacsList.Add(wtJbj);
                    }
                    else if (examItemNames[j] == "腹部彩超")
                    {
                        wtJbj.Add("orderCatalogNumber", "4743");
                        wtJbj.Add("price", "90");
                        wtJbj.Add("insType", "3");
                        wtJbj.Add("executeDeptCode", "8");
                        wts_hjvPacsList.Add(wtJbj);
                    }

                    else if (examItemNames[j] == "妇科彩超")
                    {
                        wtJbj.Add("orderCatalogNumber", "5247");
                        wtJbj.Add("price", "75");
                        wtJbj.Add("insType", "3");
                        wtJbj.Add("executeDeptCode", "8");
                        wts_hjvPacsList.Add(wtJbj);
                    }
                }

                // Placeholder diagnosis with three empty fields. All four categories send this
                // same one-element list as diagnosisList.
                JObject zhencha = new JObject();
                JArray zhenduan1 = new JArray();
                // The list holds zhencha itself, so the fields set just below still show up in the
                // list.
                zhenduan1.Add(zhencha);

                zhencha.Add("diagnosisNo", "");
                zhencha.Add("diagnosisCode", "");
                zhencha.Add("diagnosisName", "");
              

                #endregion
                // In the female categories, jbzl.grid filters the query and the sj_hjyy_bsxwv row
                // is joined. The join keeps only active rows whose jclx matches the category.
                if (lb == "hjv")
                {
                    #region 体检女
                    ///婚检女

                    DataSet qs = DbHelper.Query($"select top 1 * from {DbHelper._FN}.dbo.sj_hjyy_jbzl jbzl left join {DbHelper._FN}.dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.zt=0 and jclx='婚检'  where jbzl.zt=0  and jbzl.daid='{EscapeSqlText(daid)}' and jbzl.yhid='{currentOperator.yhid}' and jbzl.grid='{EscapeSqlText(id)}'");

                    // The result is a left join, so a jbzl row with no matching bsxwv row still
                    // counts. In that case sjid and the joined columns come back null and are
                    // turned into strings. If no jbzl row is found at all, the send fields and
                    // identifiers stay empty.
                    if (qs.Tables[0].Rows.Count > 0)
                    {
                        // This yhid test picks the interface format. The same test is repeated in
                        // every branch and again before the call, so the body filled here always
                        // matches the call made.
                        if (currentOperator.yhid.Contains("522228"))
                        {
                            jy.Add("idCard", qs.Tables[0].Rows[0]["sfz_hm"].ToString());
                            jy.Add("symptom", "正常");
                            jy.Add("purpose", "婚检");
                            jy.Add("mainSuit", "");
                            jy.Add("pastHistory", "");
                            // docCode is null when no mapping row exists, and then an empty string
                            // is sent.
                            jy.Add("applyDoctorCode", docCode==null?"": docCode.ToString());
                            jy.Add("applyDeptCode", depCode == null ? "" : depCode.ToString());
                            // The apply time is the server's local time at the moment the request
                            // is built.
                            jy.Add("applyDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            jy.Add("diagnosisList", zhenduan1);
                            jy.Add("pacsList", wts_hjvPacsList);
                            jy.Add("lisList", wts_hjvLisList);
                        }
                        else
                        {
                            // The flat format takes personal data straight from the jbzl columns.
                            // sex is set from the branch, not read from the row.
                            dic.Add("name", qs.Tables[0].Rows[0]["xm"].ToString());
                            dic.Add("sex", "女");
                            dic.Add("idCardNo", qs.Tables[0].Rows[0]["sfz_hm"].ToString());
                            dic.Add("otherCardNo", "-");
                            dic.Add("address", qs.Tables[0].Rows[0]["xzdz_dqfhmc"].ToString());
                            dic.Add("birthdate", qs.Tables[0].Rows[0]["csrq"].ToString());
                            dic.Add("nation", qs.Tables[0].Rows[0]["mz"].ToString());
                            dic.Add("departmentName", "孕产保健部");
                            dic.Add("doctorName", currentOperator.xm);
                            // type carries the category to BZ_IO_hydkd: hjv sends "2", yyv "4",
                            // hjn "1" and yyn "3".
                            dic.Add("type", "2");
                        }

                        // Female categories link the visit to sj_hjyy_bsxwv and take grid and dabh
                        // from the female columns.
                        dyb = "sj_hjyy_bsxwv";
                        dybid = qs.Tables[0].Rows[0]["sjid"].ToString();
                        _grid = qs.Tables[0].Rows[0]["grid"].ToString();
                        jzkh = qs.Tables[0].Rows[0]["dabh"].ToString();
                        cbzd = "婚检";
                    }

                    #endregion
                }
                else if (lb == "yyv")
                {
                    #region 孕优女
                    // This mirrors the hjv query, except the joined row must have jclx '孕优'.
                    DataSet qs1 = DbHelper.Query($"select  top 1 * from {DbHelper._FN}.dbo.sj_hjyy_jbzl jbzl left join {DbHelper._FN}.dbo.sj_hjyy_bsxwv bsxwv on bsxwv.daid=jbzl.daid and bsxwv.zt=0   and jclx='孕优' where jbzl.zt=0  and jbzl.daid='{EscapeSqlText(daid)}' and jbzl.yhid='{currentOperator.yhid}' and jbzl.grid='{EscapeSqlText(id)}'");
                    if (qs1.Tables[0].Rows.Count > 0)
                    {
                        if (currentOperator.yhid.Contains("522228"))
                        {
                            jy.Add("idCard", qs1.Tables[0].Rows[0]["sfz_hm"].ToString());
                            jy.Add("symptom", "正常");
                            jy.Add("purpose", "孕优");
                            jy.Add("mainSuit", "");
                            jy.Add("pastHistory", "");
                            jy.Add("applyDoctorCode", docCode==null ? "" : docCode.ToString());
                            jy.Add("applyDeptCode", depCode == null ? "" : depCode.ToString());
                            jy.Add("applyDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            jy.Add("diagnosisList", zhenduan1);
                            jy.Add("pacsList", wts_yyvPacsList);
                            jy.Add("lisList", wts_yyvLisList);
                        }
                        else
                        {
                            dic.Add("name", qs1.Tables[0].Rows[0]["xm"].ToString());
                            dic.Add("sex", "女");
                            dic.Add("idCardNo", qs1.Tables[0].Rows[0]["sfz_hm"].ToString());
                            dic.Add("otherCardNo", "-");
                            dic.Add("address", qs1.Tables[0].Rows[0]["xzdz_dqfhmc"].ToString());
                            dic.Add("birthdate", qs1.Tables[0].Rows[0]["csrq"].ToString());
                            dic.Add("nation", qs1.Tables[0].Rows[0]["mz"].ToString());
                            dic.Add("departmentName", "孕产保健部");
                            dic.Add("doctorName", currentOperator.xm);
                            // "4" marks the female 孕优 category in the flat format.
                            dic.Add("type", "4");
                        }
                        dyb = "sj_hjyy_bsxwv";
                        dybid = qs1.Tables[0].Rows[0]["sjid"].ToString();
                        _grid = qs1.Tables[0].Rows[0]["grid"].ToString();
                        jzkh = qs1.Tables[0].Rows[0]["dabh"].ToString();
                        cbzd = "孕优";
                    }

                    #endregion
                }

                else if (lb == "hjn")
                {
                    #region 体检男
                    // Male categories filter on jbzl.n_grid and join sj_hjyy_bsxwn. The identity
                    // fields are read from the n_-prefixed columns.
                    DataSet qs2 = DbHelper.Query($"select  top 1 * from {DbHelper._FN}.dbo.sj_hjyy_jbzl jbzl left join {DbHelper._FN}.dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid  and bsxwn.zt=0 and jclx='婚检'  where jbzl.zt=0  and jbzl.daid='{EscapeSqlText(daid)}' and jbzl.yhid='{currentOperator.yhid}' and jbzl.n_grid='{EscapeSqlText(nid)}' ");
                    if (qs2.Tables[0].Rows.Count > 0)
                    {
                        if (currentOperator.yhid.Contains("522228"))
                        {
                            // The male ID number comes from n_sfz_hm, not sfz_hm.
                            jy.Add("idCard", qs2.Tables[0].Rows[0]["n_sfz_hm"].ToString());
                            jy.Add("symptom", "正常");
                            jy.Add("purpose", "婚检");
                            jy.Add("mainSuit", "");
                            jy.Add("pastHistory", "");
                            jy.Add("applyDoctorCode", docCode == null ? "" : docCode.ToString());
                            jy.Add("applyDeptCode", depCode == null ? "" : depCode.ToString());
                            jy.Add("applyDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            jy.Add("diagnosisList", zhenduan1);
                            jy.Add("pacsList", wts_hjnPacsList);
                            jy.Add("lisList", wts_hjnLisList);
                        }
                        else
                        {
                            dic.Add("name", qs2.Tables[0].Rows[0]["n_xm"].ToString());
                            dic.Add("sex", "男");
                            dic.Add("idCardNo", qs2.Tables[0].Rows[0]["n_sfz_hm"].ToString());
                            dic.Add("otherCardNo", "-");
                            dic.Add("address", qs2.Tables[0].Rows[0]["n_xzdz_dqfhmc"].ToString());
                            dic.Add("birthdate", qs2.Tables[0].Rows[0]["n_csrq"].ToString());
                            dic.Add("nation", qs2.Tables[0].Rows[0]["n_mz"].ToString());
                            dic.Add("departmentName", "孕产保健部");
                            dic.Add("doctorName", currentOperator.xm);
                            dic.Add("type", "1");
                        }
                        dyb = "sj_hjyy_bsxwn";
                        dybid = qs2.Tables[0].Rows[0]["sjid"].ToString();
                        // For male categories the person id stored on the visit is n_grid, and the
                        // archive number is n_dabh.
                        _grid = qs2.Tables[0].Rows[0]["n_grid"].ToString();
                        jzkh = qs2.Tables[0].Rows[0]["n_dabh"].ToString();
                        cbzd = "婚检";
                    }

                    #endregion
                }
                else if (lb == "yyn")
                {
                    #region 孕优男
                    // This mirrors the hjn query, except the joined row must have jclx '孕优'.
                    DataSet qs3 = DbHelper.Query($"select  top 1 * from {DbHelper._FN}.dbo.sj_hjyy_jbzl jbzl left join {DbHelper._FN}.dbo.sj_hjyy_bsxwn bsxwn on bsxwn.daid=jbzl.daid and bsxwn.zt=0 and jclx='孕优'  where jbzl.zt=0  and jbzl.daid='{EscapeSqlText(daid)}' and jbzl.yhid='{currentOperator.yhid}' and jbzl.n_grid='{EscapeSqlText(nid)}' ");
                    if (qs3.Tables[0].Rows.Count > 0)
                    {
                        if (currentOperator.yhid.Contains("522228"))
                        {
                            jy.Add("idCard", qs3.Tables[0].Rows[0]["n_sfz_hm"].ToString());
                            jy.Add("symptom", "正常");
                            jy.Add("purpose", "孕优");
                            jy.Add("mainSuit", "");
                            jy.Add("pastHistory", "");
                            jy.Add("applyDoctorCode", docCode == null ? "" : docCode.ToString());
                            jy.Add("applyDeptCode", depCode == null ? "" : depCode.ToString());
                            jy.Add("applyDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            jy.Add("diagnosisList", zhenduan1);
                            jy.Add("pacsList", wts_yynPacsList);
                            jy.Add("lisList", wts_yynLisList);
                        }
                        else
                        {
                            dic.Add("name", qs3.Tables[0].Rows[0]["n_xm"].ToString());
                            dic.Add("sex", "男");
                            dic.Add("idCardNo", qs3.Tables[0].Rows[0]["n_sfz_hm"].ToString());
                            dic.Add("otherCardNo", "-");
                            dic.Add("address", qs3.Tables[0].Rows[0]["n_xzdz_dqfhmc"].ToString());
                            dic.Add("birthdate", qs3.Tables[0].Rows[0]["n_csrq"].ToString());
                            dic.Add("nation", qs3.Tables[0].Rows[0]["n_mz"].ToString());
                            dic.Add("departmentName", "孕产保健部");
                            dic.Add("doctorName", currentOperator.xm);
                            // "3" marks the male 孕优 category in the flat format.
                            dic.Add("type", "3");
                        }
                        dyb = "sj_hjyy_bsxwn";
                        dybid = qs3.Tables[0].Rows[0]["sjid"].ToString();
                        _grid = qs3.Tables[0].Rows[0]["n_grid"].ToString();
                        jzkh = qs3.Tables[0].Rows[0]["n_dabh"].ToString();
                        cbzd = "孕优";
                    }

                    #endregion
                }

                // The interface is called only while strMsg holds no message. This check runs even
                // when no row was found, in which case the call goes out with empty fields.
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The same yhid test as above picks BZ_IO_hydkd with dic or BZ_IO_hydkdYh with
                    // jy.
                    if (!currentOperator.yhid.Contains("522228"))
                    {
                        // The reply must be JSON that contains statusCode, message, patientId and
                        // ghid. If any of these is absent, the indexer gives null and ToString
                        // throws. That exception reaches the outer catch, which returns code 400.
                        JObject jobj = JObject.Parse(BZ_IO_hydkd(currentOperator, dic, ref strMsg));
                        strCode = jobj["statusCode"].ToString();
                        strMsg = jobj["message"].ToString();
                        var patientId = jobj["patientId"].ToString();
                        var ghid = jobj["ghid"].ToString();
                        // Local records are written only when the interface answers "200". For any
                        // other code, its message is returned and nothing is stored.
                        if (strCode == "200")
                        {
                            VisitRecord model = new VisitRecord();

                            model = new VisitRecord();
                            model.yhid = currentOperator.yhid;
                            // On this path the visit id is made locally by GetTableid. The
                            // BZ_IO_hydkdYh path uses the visitNumber returned by the interface
                            // instead.
                            model.jzid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                            model.dwid = currentOperator.dwid;
                            model.zt = 0;
                            // dyb and dybid point the visit at the joined exam row. grid, daid and
                            // jzkh tie it to the person and the archive.
                            model.dyb = dyb;
                            model.dybid = dybid;
                            model.grid = _grid;
                            model.daid = daid;
                            model.patientid = patientId;//病人标识
                            model.ghid = ghid;//挂号id
                            model.mkid = "202";//孕产保健
                            model.process = "就诊中";
                            model.jzkh = jzkh;//档案号
                            model.jzdh = jzkh;//档案号
                            model.jzrq = System.DateTime.Now;
                            model.jzlb = "普通就诊";
                            model.jzyy = currentOperator.dwmc;
                            model.jzyyid = currentOperator.dwid;
                            model.jzysid = currentOperator.ryid;
                            model.jzys = currentOperator.xm;
                            model.jzksid = currentOperator.ksid;
                            model.jzksmc = currentOperator.ksmc;
                            model.zssm = "无";
                            model.bssm = "无";
                            model.cbzd = cbzd;
                            model.wxyz = false;
                            model.wxcf = false;
                            model.last_modified = System.DateTime.Now;



                            // This path always records these seven order names, whatever the
                            // category. They are not taken from the item lists built above.
                            string[] yzmcArray = { "血常规", "尿常规", "肾功", "肝功", "乙肝两对半", "梅毒筛查", "HIV筛查" };

                            ExamOrder modelYz = new ExamOrder();
                            // Each pass builds one order number, skips names already present, and
                            // adds the insert and log statements to the batch.
                            for (int i = 0; i < yzmcArray.Length; i++)
                            {
                                //医嘱去重
                                long yzdh_a = Convert.ToInt64("202" + DateTime.Now.ToString("yyMMdd") + "00");
                                // The order number is "202", then the day as yyMMdd, then two more
                                // digits: 11 digits in all. The LIKE pattern keeps the first nine
                                // digits and matches any two digits after them, so MAX finds the
                                // highest number used for that day. When GetSingle returns a
                                // value, the next number is that value plus one. Otherwise the
                                // base ending in 00 stays.
                                object yzdh_aSaveAdd = JDBGeneral.DbHelper.GetSingle($"select MAX(CONVERT(bigint,yzdh)) as num from {DbHelper._FN}.dbo.sj_fybj_yzjl where yzdh like '{yzdh_a.ToString().Substring(0, 9)}__' ");
                                if (yzdh_aSaveAdd != null)
                                {
                                    long sum1 = Convert.ToInt64(yzdh_aSaveAdd);
                                    sum1++;
                                    yzdh_a = sum1;
                                }
                                // Nothing is inserted until the loop ends, so MAX returns the same
                                // value on every pass. Adding the pass index keeps the numbers in
                                // one run distinct. Example: if the day's MAX ends in 05, pass 0
                                // gets 06 and pass 2 gets 08. A skipped pass leaves a gap. Past 99
                                // orders in a day, the numbers run into the next day's prefix.
                                yzdh_a += i;
                                //查询医嘱是否存在
                                List<ExamOrder> list = BusinessLogic.bSjfybjyzjl.GetModelFilter(currentOperator.yhid, $" and yzid='{EscapeSqlText(_grid)}' and yzmc='{yzmcArray[i]}' and zt=0 ");
                                // An active order with the same yzid and yzmc already exists, so
                                // this name is skipped. Because of this, a repeated submission
                                // does not add duplicate orders.
                                if (list.Count > 0)
                                    continue;
                                // A new object is made for each order, so each statement added to
                                // lx describes its own order.
                                modelYz = new ExamOrder();
                                modelYz.yhid = currentOperator.yhid;
                                modelYz.yzid = _grid;
                                modelYz.yzmc = yzmcArray[i];
                                // Each order gets its own sjid from GetTableid and points to the
                                // visit through jzid.
                                modelYz.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                                modelYz.jzid = model.jzid;
                                // yzdh stores the computed number as text. That is why the MAX
                                // query above converts it to bigint.
                                modelYz.yzdh = yzdh_a.ToString();
                                modelYz.yzfl = "化验";
                                modelYz.sl = 1;
                                modelYz.free = false;
                                modelYz.xh = 1;
                                modelYz.process = "待检查";
                                modelYz.zt = 0;
                                modelYz.lrr = currentOperator.xm;
                                modelYz.lrrid = currentOperator.ryid;
                                modelYz.lrsj = System.DateTime.Now;
                                modelYz.dwid = currentOperator.dwid;
                                modelYz.dy = false;
                                modelYz.last_modified = System.DateTime.Now;
                                // AddSql's result goes into the batch. The write happens only when
                                // the whole batch runs below.
                                lx.Add(bSjfybjyzjl.AddSql(modelYz));
                                ListRz.Add(BusinessLogic.YzjlLogWriter.WrieteRzSql(modelYz, currentOperator, "add", "医嘱记录新增"));
                            }
                            // The visit insert is added after all the order inserts, then
                            // everything runs in one ExecuteSqlTran call.
                            lx.Add(BusinessLogic.bSjfybjjzjl.AddSql(model));
                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(model, currentOperator, "add", "就诊记录数据提交"));

                            // The interface has already accepted the request at this point. If
                            // this batch throws, the outer catch returns 400 even though the
                            // external order exists.
                            JDBGeneral.DbHelper.ExecuteSqlTran(lx);

                            // lx is reset here so its statements are not reused; the log list is
                            // not reset.
                            lx = new ArrayList();
                            //调用异步任务更新 
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    // Any VisitRecord entries in ListRz get one more log
                                    // statement. ToList takes a snapshot first, so adding to
                                    // ListRz inside the loop does not disturb the iteration.
                                    if (ListRz.Count > 0)
                                    {
                                        foreach (VisitRecord jzsjrz in ListRz.OfType<VisitRecord>().ToList())
                                        {
                                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(jzsjrz, currentOperator, "add", "就诊记录提交"));
                                        }
                                    }
                                    // All collected log statements run as one batch. The task is
                                    // not awaited, so the reply may go back before the logs are
                                    // written.
                                    if (ListRz.Count > 0)
                                    {
                                        JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);


                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Failures inside the task are only logged under
                                    // "jzjlSaveCallBack". They never change the code or message
                                    // returned to the caller.
                                    bRzexcption.WriteExcption("jzjlSaveCallBack", ex, currentOperator);
                                }
                            });
                            //启动任务，并安排到当前任务队列线程中执行任务(System.Threading.Tasks.TaskScheduler)
                            task.Start();
                        }


                    }
                    else
                    {

                        string registerNumber = "";
                        string visitNumber = "";
                        string patientId = "";
                        // The reply must parse as JSON, otherwise JObject.Parse throws and the
                        // outer catch returns 400. code and message are read only when present; if
                        // code is absent, strCode is not set here.
                        js = JObject.Parse(AppInterFace.BzInterFace.BZ_IO_hydkdYh(currentOperator, jy, ref strMsg));
                        if (js != null)
                        {
                            if (js["code"] != null)
                            {
                                strCode = js["code"].ToString();
                            }
                            if (js["message"] != null)
                            {
                                strMsg = js["message"].ToString();
                            }

                            // The sent request body is added to the reply under objParm, so it is
                            // returned to the caller alongside the interface's answer.
                            js.Add("objParm", jy.ToString());
                        }

                        // This interface reports success as "0". The code is mapped to "200" so
                        // the check below and the caller see the same success code as on the other
                        // path.
                        if (strCode == "0")
                        {
                            strCode = "200";
                            // On success the reply must contain data with registerNumber,
                            // visitNumber, patientId and orderList. The order list is also copied
                            // to the top level of the reply.
                            registerNumber = js["data"]["registerNumber"].ToString();
                            visitNumber = js["data"]["visitNumber"].ToString();
                            patientId = js["data"]["patientId"].ToString();
                            js.Add("orderList", js["data"]["orderList"]);
                        }

                        // These three keys are always added to the reply. When the call did not
                        // succeed they stay empty strings.
                        js.Add("ghid", registerNumber);
                        js.Add("jzid", visitNumber);
                        js.Add("patientid", patientId);
                        if (strCode == "200")
                        {

                            // The orders to record come from the interface's orderList here, not
                            // from a fixed name list. Each entry must have an orderName.
                            string qk = js["data"]["orderList"].ToString();

                            JArray orderList = JArray.Parse(qk);
                            VisitRecord model = new VisitRecord();

                            model = new VisitRecord();
                            model.yhid = currentOperator.yhid;
                            // The visit id is the interface's visitNumber, so later orders link to
                            // the external visit.
                            model.jzid = visitNumber;
                            model.dwid = currentOperator.dwid;
                            model.zt = 0;
                            model.dyb = dyb;
                            model.dybid = dybid;
                            model.grid = _grid;
                            model.daid = daid;
                            model.patientid = patientId;//病人标识
                            model.ghid = registerNumber;//挂号id
                            model.mkid = "202";//孕产保健
                            model.process = "就诊中";
                            model.jzkh = jzkh;//档案号
                            model.jzdh = jzkh;//档案号
                            model.jzrq = System.DateTime.Now;
                            model.jzlb = "普通就诊";
                            model.jzyy = currentOperator.dwmc;
                            model.jzyyid = currentOperator.dwid;
                            model.jzysid = currentOperator.ryid;
                            model.jzys = currentOperator.xm;
                            model.jzksid = currentOperator.ksid;
                            model.jzksmc = currentOperator.ksmc;
                            model.zssm = "无";
                            model.bssm = "无";
                            model.cbzd = cbzd;
                            model.wxyz = false;
                            model.wxcf = false;
                            model.last_modified = System.DateTime.Now;

                            ExamOrder modelYz = new ExamOrder();

                            // This uses the same number rule and skip rule as the other path. Here
                            // the pass index runs over the returned orderList, so skipped entries
                            // also leave gaps.
                            for (int i = 0; i < orderList.Count; i++)
                            {
                                //医嘱去重
                                long yzdh_a = Convert.ToInt64("202" + DateTime.Now.ToString("yyMMdd") + "00");
                                // This is the same day-prefix MAX query as above. Example: if it
                                // returns a number ending in 11, the first new order ends in 12.
                                object yzdh_aSaveAdd = JDBGeneral.DbHelper.GetSingle($"select MAX(CONVERT(bigint,yzdh)) as num from {DbHelper._FN}.dbo.sj_fybj_yzjl where yzdh like '{yzdh_a.ToString().Substring(0, 9)}__' ");
                                if (yzdh_aSaveAdd != null)
                                {
                                    long sum1 = Convert.ToInt64(yzdh_aSaveAdd);
                                    sum1++;
                                    yzdh_a = sum1;
                                }
                                // MAX does not change within the loop, so the index keeps the
                                // numbers in this batch apart.
                                yzdh_a += i;
                                //查询医嘱是否存在
                                List<ExamOrder> list = BusinessLogic.bSjfybjyzjl.GetModelFilter(currentOperator.yhid, $" and yzid='{EscapeSqlText(_grid)}' and yzmc='{EscapeSqlText(orderList[i]["orderName"].ToString())}' and zt=0 ");
                                if (list.Count > 0)
                                    continue;
                                modelYz = new ExamOrder();
                                modelYz.yhid = currentOperator.yhid;
                                modelYz.yzid = _grid;
                                // Each returned orderName becomes the order name. The duplicate
                                // check above escapes it before putting it into the filter.
                                modelYz.yzmc = orderList[i]["orderName"].ToString();
                                modelYz.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                                modelYz.jzid = model.jzid;
                                modelYz.yzdh = yzdh_a.ToString();
                                modelYz.yzfl = "化验";
                                modelYz.sl = 1;
                                modelYz.free = false;
                                modelYz.xh = 1;
                                modelYz.process = "待检查";
                                modelYz.zt = 0;
                                modelYz.lrr = currentOperator.xm;
                                modelYz.lrrid = currentOperator.ryid;
                                modelYz.lrsj = System.DateTime.Now;
                                modelYz.dwid = currentOperator.dwid;
                                modelYz.dy = false;
                                modelYz.last_modified = System.DateTime.Now;
                                lx.Add(bSjfybjyzjl.AddSql(modelYz));
                                ListRz.Add(BusinessLogic.YzjlLogWriter.WrieteRzSql(modelYz, currentOperator, "add", "医嘱记录新增"));
                            }
                            // As on the other path, the visit insert goes last in the same batch
                            // as its orders.
                            lx.Add(BusinessLogic.bSjfybjjzjl.AddSql(model));
                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(model, currentOperator, "add", "就诊记录数据提交"));

                            // The orders and the visit are written together here, after the
                            // external request has already succeeded.
                            JDBGeneral.DbHelper.ExecuteSqlTran(lx);

                            lx = new ArrayList();
                            //调用异步任务更新 
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    if (ListRz.Count > 0)
                                    {
                                        // This takes a snapshot before iterating, so ListRz can
                                        // grow inside the loop. Errors end up only in the
                                        // exception log.
                                        foreach (VisitRecord jzsjrz in ListRz.OfType<VisitRecord>().ToList())
                                        {
                                            ListRz.Add(VisitRecordLogWriter.WrieteRzSql(jzsjrz, currentOperator, "add", "就诊记录提交"));
                                        }
                                    }
                                    if (ListRz.Count > 0)
                                    {
                                        JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);


                                    }
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("jzjlSaveCallBack", ex, currentOperator);
                                }
                            });
                            //启动任务，并安排到当前任务队列线程中执行任务(System.Threading.Tasks.TaskScheduler)
                            task.Start();
                        }
                    }

                }
            }
            catch (Exception exc)
            {
                // Any exception in the steps above, including a failed parse or a missing reply
                // key, ends here. It sets code 400 and passes the exception message through
                // JString.ReplaceAll.
                strCode = StatusCode._400;
                strMsg = JString.ReplaceAll(exc.Message);
            }

            // The reply carries strCode, strMsg and js as text under "data". js is "{}" unless the
            // BZ_IO_hydkdYh path filled it.
            return JString.CallBackCode(strCode, strMsg, "data", js.ToString());
        }

    }
}
