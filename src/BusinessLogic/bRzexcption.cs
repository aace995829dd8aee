/*
 * Writes one exception log row with the method name, the full exception text and the current time.
 */
using System;
using DataModels;
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 异常日志
    /// </summary>
    public class bRzexcption
    {
        public static void WriteExcption(string name, Exception e, loginCzy czy)
        {
            // A null operator still gets logged, with null user and person ids. The row id is
            // generated with an empty unit id.
            DbHelper.ExecuteSql("insert into " + DbHelper._FN + ".dbo.rz_xtgl_excption(rzid,yhid,czyid,ff,nr,czsj) values(" + SqlValue.Literal(JImportData.GetTableid("")) + "," + SqlValue.Literal(czy == null ? null : czy.yhid) + ","
                + SqlValue.Literal(czy == null ? null : czy.ryid) + "," + SqlValue.Literal(name) + "," + SqlValue.Literal(e.ToString()) + "," + SqlValue.Literal(DateTime.Now) + ")");
        }
    }
}
