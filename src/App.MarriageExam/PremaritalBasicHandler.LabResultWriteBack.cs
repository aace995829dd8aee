/*
 * Copies laboratory results for one visit into a FemaleHistoryRecord and writes the updated record
 * back to the database. LoadLabResults reads every non-null result row for the record's daid and
 * yhid plus the given jzid. For each known lab code it takes the newest row and maps its raw value
 * onto one or more record properties. Qualitative results are reduced to 阳性 or 阴性, numeric results
 * are parsed through LabNumber, and a few values are copied as plain text. SqlLiteral prepares
 * values for the concatenated query text. Failures after the first three queries are logged
 * through bRzexcption and are not rethrown.
 */
using AppInterFace;
using DataModels;
using BusinessLogic;
using eroStandComm;
using JDBGeneral;
using System;
using System.Collections;
using System.Data;
using System.Web;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// Doubles every single quote so the text can sit between single quotes in the concatenated
        /// T-SQL below; for example ab'c becomes ab''c. A null argument becomes an empty string
        /// through Convert.ToString, so the query then compares against ''.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Returns the first run of digits found anywhere in the value, with an optional fractional
        /// part, or an empty string when there are no digits. For example "5.6 mmol/L" gives "5.6"
        /// and "&lt;0.5" gives "0.5". "-3" gives "3" because the sign is not part of the pattern,
        /// and "12." gives "12". Callers test for the empty string before handing the text to
        /// Convert.ToDecimal.
        /// </summary>
        private static string LabNumber(object value)
        {
            return System.Text.RegularExpressions.Regex.Match(Convert.ToString(value), @"\d+(\.\d+)?").Value;
        }

        /// <summary>
        /// Fills lab fields of bsxwv from the results stored for visit jzid, then saves the record
        /// together with an operation-log entry through ExecuteSqlTran. Czy is passed to both the
        /// log entry and the exception entries. Nothing is changed or written when the view has no
        /// rows for this record and visit.
        /// </summary>
        private static void LoadLabResults(FemaleHistoryRecord bsxwv, DataModels.loginCzy Czy, HttpRequest res, string jzid)
        {
            ArrayList sqlarr = new ArrayList();
            // Rows are limited to those with a non-null jg value that match all three keys. Every
            // lab code below is looked up in this one in-memory table rather than by a further
            // query.
            DataTable dt = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_jzjl_hyjg where jg is not null and daid='" + SqlLiteral(bsxwv.daid) + "'  and jzid='" + SqlLiteral(jzid) + "' and yhid='" + SqlLiteral(bsxwv.yhid) + "'").Tables[0];
            dt.Dispose();

            // The blood-routine (血常规) and urinalysis (尿液分析) summaries come from the order tables
            // instead of the view, joined on jzid and limited to rows where both zt columns are 0.
            // Each query returns at most one value, which is checked for null before use. These
            // queries sit outside the try blocks, so a database error here reaches the caller.
            object xcgResult = JDBGeneral.DbHelper.GetSingle("select  top 1 hyjc.hyjg from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid   where  yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='血常规'     and yzjl.jzid='" + SqlLiteral(jzid) + "' and yzjl.yhid='" + SqlLiteral(bsxwv.yhid) + "'");
            object ncgResult = JDBGeneral.DbHelper.GetSingle("select top 1 hyjc.hyjg  from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid  where   yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='尿液分析'     and yzjl.jzid='" + SqlLiteral(jzid) + "' and yzjl.yhid='" + SqlLiteral(bsxwv.yhid) + "'");



            // When the view returned no rows, the two order-table summaries are ignored as well
            // and the record is neither changed nor saved.
            if (dt.Rows.Count > 0)
            {
                // Any exception while mapping, such as an overflow from Convert.ToDecimal on a
                // very long run of digits, jumps to the outer catch. Fields already set on bsxwv
                // stay changed, the remaining codes are not mapped, and the save is skipped.
                try
                {

                    // Each lookup below follows one pattern. DataTable.Select picks the rows whose
                    // ywsx equals the code exactly and sorts them by jzrq descending. Only the
                    // first, newest row is used. A code with no rows leaves its record fields
                    // untouched.
                    DataRow[] dataupdrow = dt.Select("ywsx='HIV'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        // Only the exact strings 阳性 or + count as positive. Every other value,
                        // including an empty string, "-" or any other wording, is stored as 阴性.
                        // All the qualitative codes below use the same rule.
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.hivscjg = "阳性";
                        else
                            bsxwv.hivscjg = "阴性";
                        
                    }


                    dataupdrow = dt.Select("ywsx='HBeAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        // ygbmky_zx is set to 有 whenever an HBeAb row exists, whatever its result.
                        bsxwv.ygbmky_zx = "有";
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.ygykt_jg = "阳性";
                            bsxwv.hbeab = "阳性";
                        }
                        else
                        {
                            bsxwv.ygykt_jg = "阴性";
                            bsxwv.hbeab = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBeAg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.ygeky_jg = "阳性";
                            bsxwv.hbeag = "阳性";
                        }
                        else
                        {
                            bsxwv.ygeky_jg = "阴性";
                            bsxwv.hbeag = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBsAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.ygbmkt_jg = "阳性";
                            bsxwv.hbsab = "阳性";
                        }
                        else
                        {
                            bsxwv.ygbmkt_jg = "阴性";
                            bsxwv.hbsab = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBsAg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.ygbmky_jg = "阳性";
                            bsxwv.hbsag = "阳性";
                        }
                        else
                        {
                            bsxwv.ygbmky_jg = "阴性";
                            bsxwv.hbsag = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBcAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.yghxktjg = "阳性";
                            bsxwv.hbcab = "阳性";
                        }
                        else
                        {
                            bsxwv.yghxktjg = "阴性";
                            bsxwv.hbcab = "阴性";
                        }
                    }
                    // TPHA sets two fields from the result and sets mdzx to 有 in both branches.
                    dataupdrow = dt.Select("ywsx='TPHA'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.mdlxt = "阳性";
                            bsxwv.mdscjg = "阳性";
                            bsxwv.mdzx = "有";

                        }
                        else
                        {
                            bsxwv.mdlxt = "阴性";
                            bsxwv.mdscjg = "阴性";
                            bsxwv.mdzx = "有";
                        }
                    }
                    // Only A, B, AB and O are recognised, with or without the trailing 型. Any
                    // other text leaves abo as it was rather than falling back to a default.
                    dataupdrow = dt.Select("ywsx='ABO'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "A" || dataupdrow[0]["jg"].ToString() == "A型")
                            bsxwv.abo = "A型";
                        else if (dataupdrow[0]["jg"].ToString() == "B" || dataupdrow[0]["jg"].ToString() == "B型")
                            bsxwv.abo = "B型";
                        else if (dataupdrow[0]["jg"].ToString() == "AB" || dataupdrow[0]["jg"].ToString() == "AB型")
                            bsxwv.abo = "AB型";
                        else if (dataupdrow[0]["jg"].ToString() == "O" || dataupdrow[0]["jg"].ToString() == "O型")
                            bsxwv.abo = "O型";

                    }
                    dataupdrow = dt.Select("ywsx='RH'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.rh = "阳性";
                        else
                            bsxwv.rh = "阴性";
                    }
                    // Numeric codes store the number that LabNumber extracts, so "6.1 mmol/L" is
                    // stored as 6.1. When the text holds no digits, the field keeps its previous
                    // value.
                    dataupdrow = dt.Select("ywsx='KSXTSY'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                        {
                            bsxwv.xt = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));

                        }

                    }
                    dataupdrow = dt.Select("ywsx='XSXB'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.xsxb = "阳性";
                        else
                            bsxwv.xsxb = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='NZJGR'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.nqjgr = "阳性";
                        else
                            bsxwv.nqjgr = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='DCGR'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.dcgr = "阳性";
                        else
                            bsxwv.dcgr = "阴性";
                    }
                    // BDQJD is copied verbatim, without parsing, whenever its text is non-empty.
                    dataupdrow = dt.Select("ywsx='BDQJD'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.qjd = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='ACWSY'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.axwsy = "阳性";
                        else
                            bsxwv.axwsy = "阴性";
                    }

                    dataupdrow = dt.Select("ywsx='LQJSC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            bsxwv.lqjsc = "阳性";
                            bsxwv.lqjjc = "阳性";
                        }
                        else
                        {
                            bsxwv.lqjsc = "阴性";
                            bsxwv.lqjjc = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='SYYYT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.syyytsc = "阳性";
                        else
                            bsxwv.syyytsc = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='HGB'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.xhdb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='RBC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.hxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='PLT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.xxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='WBC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.bxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    // Percentage codes are copied as raw text, so a value such as "8.5%" keeps its
                    // unit. In a Select filter the % here is a literal character, because
                    // wildcards apply only to LIKE.
                    dataupdrow = dt.Select("ywsx='MON%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.dhxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='LYM%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.lbxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='BASO%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.sjxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='EO%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.ssxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='Neu%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            bsxwv.zxxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    // Cr and TSH follow the numeric rule. The Cr number is assigned to the
                    // record's jg property, not to the view column of the same name.
                    dataupdrow = dt.Select("ywsx='Cr'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.jg = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='TSH'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            bsxwv.cjzxjs = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }

                    // ALT stores both the parsed number in gbzam and the untouched text in zam_yc.
                    // Both are written only when the text contains digits.
                    dataupdrow = dt.Select("ywsx='ALT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                        {
                            bsxwv.gbzam = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                            bsxwv.zam_yc = dataupdrow[0]["jg"].ToString();
                            // The comparison is strict: "56 U/L" parses to 56, which is above 40,
                            // so zam becomes 异常, while exactly 40 does not. No branch sets zam
                            // back to a normal value, so a result at or below 40 leaves whatever
                            // zam held before.
                            if (Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"])) > Convert.ToDecimal("40"))
                            {
                                bsxwv.zam = "异常";
                            }
                        }
                    }
                    dataupdrow = dt.Select("ywsx='RV-Igg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.fzbdigg = "阳性";
                        else
                            bsxwv.fzbdigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='CMV-IgG'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.jxbbdigg = "阳性";
                        else
                            bsxwv.jxbbdigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='CMV-IgM'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.jxbbdigm = "阳性";
                        else
                            bsxwv.jxbbdigm = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='TOXO-IgG'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.gxtigg = "阳性";
                        else
                            bsxwv.gxtigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='TOXO-IgM'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            bsxwv.gxtigm = "阳性";
                        else
                            bsxwv.gxtigm = "阴性";
                    }
                    // The urinalysis and blood-routine summaries treat 未见异常 or 正常 as normal and
                    // only the exact text 异常 as abnormal. Any other wording leaves ncg or xcg
                    // unchanged. This differs from the positive/negative codes, where anything
                    // else counts as negative.
                    if (ncgResult != null)
                    {
                        if (ncgResult.ToString() == "未见异常" || ncgResult.ToString() == "正常") { bsxwv.ncg = "正常"; }
                        else
                        { if (ncgResult.ToString() == "异常") { bsxwv.ncg = "异常"; } }

                    }
                    if (xcgResult != null)
                    {
                        if (xcgResult.ToString() == "未见异常" || xcgResult.ToString() == "正常") { bsxwv.xcg = "正常"; }
                        else
                        { if (xcgResult.ToString() == "异常") { bsxwv.xcg = "异常"; } }

                    }

                    // The save has its own handler, so a database failure is logged with the same
                    // tag as a mapping failure without reaching the outer catch. In neither case
                    // is the exception rethrown, so the caller cannot tell whether the update
                    // reached the database.
                    try
                    {
                        // The record update and a log entry built from the model returned by
                        // GetModel are collected in sqlarr and submitted in one ExecuteSqlTran
                        // call. GetModel is keyed on yhid and sjid, so both must already be set on
                        // bsxwv.
                        sqlarr.Add(bSjhjyybsxwv.UpdateSql(bsxwv));
                        FemaleHistoryRecord savedModel = bSjhjyybsxwv.GetModel(bsxwv.yhid, bsxwv.sjid);
                        sqlarr.Add(bRzsjhjyybsxwv.WrieteRzSql(savedModel, Czy, "edit", "化验数据更新"));
                        DbHelper.ExecuteSqlTran(sqlarr);
                    }
                    catch (Exception ex)
                    {
                        bRzexcption.WriteExcption("vhyjgLoad[化验数据更新]", ex, Czy);
                    }

                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("vhyjgLoad[化验数据更新]", ex, Czy);
                }
            }
        }
    }


}
