/*
 * Creates a maternal record in sj_ycf_jbzl with a single insert. The values come from the given
 * data and the current operator.
 */
using System;
using DataModels;
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 孕产妇基本资料(sj_ycf_jbzl)
    /// </summary>
    public class bSjycfjbzl
    {
        /// <summary>
        /// 完成建档: 由婚检孕优档案建孕产妇档案(ycfid 为空时取新号), 返回 ycfid
        /// </summary>
        public static string wcbjWjdSave(string ycfid, wcbjJson wcbj, loginCzy czy)
        {
            // A supplied ycfid is used as given. An empty one gets a new id generated for the
            // operator's unit.
            if (string.IsNullOrEmpty(ycfid))
            {
                ycfid = JImportData.GetTableid(czy.dwid);
            }
            // A subquery, so the ID card number is copied from sj_fybj_grxx at insert time. When
            // no row has that grid, sfz_hm is stored as null.
            string sfz_hm = "(select sfz_hm from " + DbHelper._FN + ".dbo.sj_fybj_grxx where grid=" + SqlValue.Literal(wcbj.grid) + ")";
            string sql = "insert into " + DbHelper._FN + ".dbo.sj_ycf_jbzl(ycfid,yhid,grid,sfz_hm,dyb,dybid,lxdh,mcyj,jdrq,fmrq,hyzk,ar_xm,ar_sfzhm,ar_lxdh,ar_csrq,chxydz_arrdqid,dwid,cjczyid,cjczyxm,cjrq,zt,last_modified) values("
                    + SqlValue.Literal(ycfid) + "," + SqlValue.Literal(czy.yhid) + "," + SqlValue.Literal(wcbj.grid) + "," + sfz_hm + "," + SqlValue.Literal(wcbj.dyb) + "," + SqlValue.Literal(wcbj.dybid) + ","
                    + SqlValue.Literal(wcbj.lxdh) + "," + SqlValue.Literal(wcbj.mcyj) + "," + SqlValue.Literal(wcbj.jdrq) + "," + SqlValue.Literal(wcbj.fmrq) + "," + SqlValue.Literal(wcbj.hyzk) + ","
                    + SqlValue.Literal(wcbj.ar_xm) + "," + SqlValue.Literal(wcbj.ar_sfzhm) + "," + SqlValue.Literal(wcbj.ar_lxdh) + "," + SqlValue.Literal(wcbj.ar_csrq) + "," + SqlValue.Literal(wcbj.chxydz_arrdqid) + ","
                    + SqlValue.Literal(czy.dwid) + "," + SqlValue.Literal(czy.ryid) + "," + SqlValue.Literal(czy.xm) + "," + SqlValue.Literal(DateTime.Now) + ",0," + SqlValue.Literal(DateTime.Now) + ")";
            // Returns an empty string when no row was inserted. The new row gets zt=0, and cjrq
            // and last_modified both come from the server clock.
            return DbHelper.ExecuteSql(sql) > 0 ? ycfid : string.Empty;
        }
    }
}
