/*
 * Reads a user's type yhlx from dm_xtgl_yhxlh, and returns 4 when the user has no row.
 */
using System;
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 用户许可: 用户类型(级别)
    /// </summary>
    public class bDmxtglyhxlh
    {
        public static int LoadYhlx(string yhid)
        {
            object o = DbHelper.GetSingle("select yhlx from " + DbHelper._DM + ".dbo.dm_xtgl_yhxlh where yhid=" + SqlValue.Literal(yhid));
            return o == null ? 4 : Convert.ToInt32(o);
        }
    }
}
