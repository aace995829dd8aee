/*
 * Loads operators and checks their permissions and unit jurisdiction with direct count queries.
 * LoadCzy maps a joined query onto loginCzy with DbTable's Load. Load does not need a
 * DbTableAttribute, so bLoginCzy needs none.
 */
using System.Collections.Generic;
using DataModels;
using JDBGeneral;
using JGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 操作员: 登录信息、操作权限、管辖单位
    /// </summary>
    public class bLoginCzy
    {
        public static loginCzy LoadCzy(string czyid, string czyksid)
        {
            // Only active operators (zt=0) match. The unit join is inner, so the operator's unit
            // must exist. The department join is left, so an unmatched czyksid leaves ksid and
            // ksmc unset.
            List<loginCzy> list = DbTable<loginCzy, bLoginCzy>.Load("select czy.czyid,czy.yhid,czy.ryid,czy.xm,czy.czyjb,czy.czyjbmc,czy.dwid,dw.mc as dwmc,dw.dqid,ks.ksid,ks.mc as ksmc from "
                + DbHelper._DM + ".dbo.dm_xtgl_czy czy inner join " + DbHelper._DM + ".dbo.dm_xtgl_dwdm dw on dw.yhid=czy.yhid and dw.dwid=czy.dwid left join "
                + DbHelper._DM + ".dbo.dm_xtgl_dwdm_bmks ks on ks.yhid=czy.yhid and ks.dwid=czy.dwid and ks.ksid=" + SqlValue.Literal(czyksid)
                + " where czy.zt=0 and czy.czyid=" + SqlValue.Literal(czyid));
            // Null when the operator is missing or inactive.
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 操作员对表 bm 是否有 czfs(add/edit/delete) 权限; 无权限时给出状态与信息
        /// </summary>
        public static bool AppCheckOperator(loginCzy czy, string bm, string czfs, ref string strCode, ref string strMsg)
        {
            // strCode is set to 400 on every call, even when permission is granted, so it only
            // carries meaning when the result is false.
            strCode = StatusCode._400;
            object o = DbHelper.GetSingle("select count(1) from " + DbHelper._DM + ".dbo.dm_xtgl_czyqx where yhid=" + SqlValue.Literal(czy.yhid) + " and czyid="
                + SqlValue.Literal(czy.czyid) + " and bm=" + SqlValue.Literal(bm) + " and czfs=" + SqlValue.Literal(czfs.Trim()));
            // Any matching permission row grants access. czfs is trimmed before the comparison.
            if (System.Convert.ToInt32(o) > 0)
            {
                strMsg = string.Empty;
                return true;
            }
            strMsg = "当前操作员没有" + bm + "的" + czfs + "权限";
            return false;
        }

        /// <summary>
        /// 是否本单位或下级(管辖)单位
        /// </summary>
        public static bool checkGxdw(loginCzy czy, string dwid)
        {
            // The operator's own unit passes without a query.
            if (dwid == czy.dwid)
            {
                return true;
            }
            // Only units whose sjdwid is the operator's unit count, so units below those do not.
            object o = DbHelper.GetSingle("select count(1) from " + DbHelper._DM + ".dbo.dm_xtgl_dwdm where yhid=" + SqlValue.Literal(czy.yhid) + " and dwid=" + SqlValue.Literal(dwid) + " and sjdwid=" + SqlValue.Literal(czy.dwid));
            return System.Convert.ToInt32(o) > 0;
        }
    }
}
