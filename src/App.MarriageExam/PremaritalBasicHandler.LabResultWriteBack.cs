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
        private static string SqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string LabNumber(object value)
        {
            return System.Text.RegularExpressions.Regex.Match(Convert.ToString(value), @"\d+(\.\d+)?").Value;
        }

        private static void LoadLabResults(FemaleHistoryRecord jbzl, DataModels.loginCzy Czy, HttpRequest res, string jzid)
        {
            ArrayList sqlarr = new ArrayList();
            DataTable dt = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper._FN + ".dbo.vw_fybj_jzjl_hyjg where jg is not null and daid='" + SqlLiteral(jbzl.daid) + "'  and jzid='" + SqlLiteral(jzid) + "' and yhid='" + SqlLiteral(jbzl.yhid) + "'").Tables[0];
            dt.Dispose();

            object xcgResult = JDBGeneral.DbHelper.GetSingle("select  top 1 hyjc.hyjg from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid   where  yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='血常规'     and yzjl.jzid='" + SqlLiteral(jzid) + "' and yzjl.yhid='" + SqlLiteral(jbzl.yhid) + "'");
            object ncgResult = JDBGeneral.DbHelper.GetSingle("select top 1 hyjc.hyjg  from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl yzjl inner join " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl_hyjc hyjc on yzjl.jzid=hyjc.jzid  where   yzjl.zt=0 and hyjc.zt=0  and yzjl.yzmc='尿液分析'     and yzjl.jzid='" + SqlLiteral(jzid) + "' and yzjl.yhid='" + SqlLiteral(jbzl.yhid) + "'");



            if (dt.Rows.Count > 0)
            {
                try
                {

                    DataRow[] dataupdrow = dt.Select("ywsx='HIV'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.hivscjg = "阳性";
                        else
                            jbzl.hivscjg = "阴性";
                        
                    }


                    dataupdrow = dt.Select("ywsx='HBeAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        jbzl.ygbmky_zx = "有";
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.ygykt_jg = "阳性";
                            jbzl.hbeab = "阳性";
                        }
                        else
                        {
                            jbzl.ygykt_jg = "阴性";
                            jbzl.hbeab = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBeAg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.ygeky_jg = "阳性";
                            jbzl.hbeag = "阳性";
                        }
                        else
                        {
                            jbzl.ygeky_jg = "阴性";
                            jbzl.hbeag = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBsAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.ygbmkt_jg = "阳性";
                            jbzl.hbsab = "阳性";
                        }
                        else
                        {
                            jbzl.ygbmkt_jg = "阴性";
                            jbzl.hbsab = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBsAg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.ygbmky_jg = "阳性";
                            jbzl.hbsag = "阳性";
                        }
                        else
                        {
                            jbzl.ygbmky_jg = "阴性";
                            jbzl.hbsag = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='HBcAb'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.yghxktjg = "阳性";
                            jbzl.hbcab = "阳性";
                        }
                        else
                        {
                            jbzl.yghxktjg = "阴性";
                            jbzl.hbcab = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='TPHA'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.mdlxt = "阳性";
                            jbzl.mdscjg = "阳性";
                            jbzl.mdzx = "有";

                        }
                        else
                        {
                            jbzl.mdlxt = "阴性";
                            jbzl.mdscjg = "阴性";
                            jbzl.mdzx = "有";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='ABO'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "A" || dataupdrow[0]["jg"].ToString() == "A型")
                            jbzl.abo = "A型";
                        else if (dataupdrow[0]["jg"].ToString() == "B" || dataupdrow[0]["jg"].ToString() == "B型")
                            jbzl.abo = "B型";
                        else if (dataupdrow[0]["jg"].ToString() == "AB" || dataupdrow[0]["jg"].ToString() == "AB型")
                            jbzl.abo = "AB型";
                        else if (dataupdrow[0]["jg"].ToString() == "O" || dataupdrow[0]["jg"].ToString() == "O型")
                            jbzl.abo = "O型";

                    }
                    dataupdrow = dt.Select("ywsx='RH'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.rh = "阳性";
                        else
                            jbzl.rh = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='KSXTSY'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                        {
                            jbzl.xt = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));

                        }

                    }
                    dataupdrow = dt.Select("ywsx='XSXB'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.xsxb = "阳性";
                        else
                            jbzl.xsxb = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='NZJGR'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.nqjgr = "阳性";
                        else
                            jbzl.nqjgr = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='DCGR'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.dcgr = "阳性";
                        else
                            jbzl.dcgr = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='BDQJD'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.qjd = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='ACWSY'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.axwsy = "阳性";
                        else
                            jbzl.axwsy = "阴性";
                    }

                    dataupdrow = dt.Select("ywsx='LQJSC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                        {
                            jbzl.lqjsc = "阳性";
                            jbzl.lqjjc = "阳性";
                        }
                        else
                        {
                            jbzl.lqjsc = "阴性";
                            jbzl.lqjjc = "阴性";
                        }
                    }
                    dataupdrow = dt.Select("ywsx='SYYYT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.syyytsc = "阳性";
                        else
                            jbzl.syyytsc = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='HGB'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.xhdb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='RBC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.hxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='PLT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.xxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='WBC'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.bxb = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='MON%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.dhxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='LYM%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.lbxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='BASO%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.sjxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='EO%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.ssxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='Neu%'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() != "")
                            jbzl.zxxlxbbl = dataupdrow[0]["jg"].ToString();
                    }
                    dataupdrow = dt.Select("ywsx='Cr'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.jg = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }
                    dataupdrow = dt.Select("ywsx='TSH'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                            jbzl.cjzxjs = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                    }

                    dataupdrow = dt.Select("ywsx='ALT'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (LabNumber(dataupdrow[0]["jg"]) != "")
                        {
                            jbzl.gbzam = Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"]));
                            jbzl.zam_yc = dataupdrow[0]["jg"].ToString();
                            if (Convert.ToDecimal(LabNumber(dataupdrow[0]["jg"])) > Convert.ToDecimal("40"))
                            {
                                jbzl.zam = "异常";
                            }
                        }
                    }
                    dataupdrow = dt.Select("ywsx='RV-Igg'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.fzbdigg = "阳性";
                        else
                            jbzl.fzbdigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='CMV-IgG'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.jxbbdigg = "阳性";
                        else
                            jbzl.jxbbdigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='CMV-IgM'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.jxbbdigm = "阳性";
                        else
                            jbzl.jxbbdigm = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='TOXO-IgG'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.gxtigg = "阳性";
                        else
                            jbzl.gxtigg = "阴性";
                    }
                    dataupdrow = dt.Select("ywsx='TOXO-IgM'", "jzrq desc");
                    if (dataupdrow.Length > 0)
                    {
                        if (dataupdrow[0]["jg"].ToString() == "阳性" || dataupdrow[0]["jg"].ToString() == "+")
                            jbzl.gxtigm = "阳性";
                        else
                            jbzl.gxtigm = "阴性";
                    }
                    if (ncgResult != null)
                    {
                        if (ncgResult.ToString() == "未见异常" || ncgResult.ToString() == "正常") { jbzl.ncg = "正常"; }
                        else
                        { if (ncgResult.ToString() == "异常") { jbzl.ncg = "异常"; } }

                    }
                    if (xcgResult != null)
                    {
                        if (xcgResult.ToString() == "未见异常" || xcgResult.ToString() == "正常") { jbzl.xcg = "正常"; }
                        else
                        { if (xcgResult.ToString() == "异常") { jbzl.xcg = "异常"; } }

                    }

                    try
                    {
                        sqlarr.Add(bSjhjyybsxwv.UpdateSql(jbzl));
                        FemaleHistoryRecord savedModel = bSjhjyybsxwv.GetModel(jbzl.yhid, jbzl.sjid);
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
