/*
 * Reads requisition item data for the exam requisition screens.
 */
using System;
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 申请单项目
    /// </summary>
    public class bSjfybjsqdmx
    {
        /// <summary>
        /// 申请单已选项目的分组(采样管/检查)数
        /// </summary>
        public static int groupNumberLoad(string yhid, string dwid, string sqdh)
        {
            // Counts distinct zh groups among the selected (xz=1) and active (zt=0) items of one
            // requisition. Returns 0 when none match.
            return Convert.ToInt32(DbHelper.GetSingle("select count(distinct zh) from " + DbHelper._FN + ".dbo.sj_fybj_sqd_mx where yhid=" + SqlValue.Literal(yhid)
                + " and dwid=" + SqlValue.Literal(dwid) + " and sqdh=" + SqlValue.Literal(sqdh) + " and xz=1 and zt=0"));
        }
    }
}
