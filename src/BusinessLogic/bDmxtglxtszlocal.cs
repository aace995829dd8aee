/*
 * Reads the setting value dqz. It uses the unit's row in dm_xtgl_xtsz_local first and falls back
 * to the user-level row in dm_xtgl_xtsz.
 */
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 单位系统设置; 单位未设置时取用户的系统设置
    /// </summary>
    public class bDmxtglxtszlocal
    {
        public static string getDqz(string yhid, string dwid, string xtszid)
        {
            object o = DbHelper.GetSingle("select dqz from " + DbHelper._DM + ".dbo.dm_xtgl_xtsz_local where yhid=" + SqlValue.Literal(yhid) + " and dwid=" + SqlValue.Literal(dwid) + " and xtszid=" + SqlValue.Literal(xtszid));
            // The fallback query runs only when the local query returns no row.
            if (o == null)
            {
                o = DbHelper.GetSingle("select dqz from " + DbHelper._DM + ".dbo.dm_xtgl_xtsz where yhid=" + SqlValue.Literal(yhid) + " and xtszid=" + SqlValue.Literal(xtszid));
            }
            // Returns an empty string when neither table has a row.
            return o == null ? "" : o.ToString();
        }
    }
}
