/*
 * Writes one operation-log row into rz_sj_czrz per call. A log class derives from LogWriter<TSelf>
 * and carries LogTableAttribute. The attribute names the business table, stored as bm, and the key
 * property, whose value becomes jlid. The whole model is stored as JSON in nr, together with the
 * operator's details and the current time.
 */
using System;
using JDBGeneral;
using JGeneral;
using DataModels;

namespace BusinessLogic
{
    /// <summary>
    /// 日志类所记的业务表及其主键字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LogTableAttribute : Attribute
    {
        public string Name, Key;

        public LogTableAttribute(string name, string key)
        {
            Name = name;
            Key = key;
        }
    }

    /// <summary>
    /// 各日志类共用: 一次操作一行操作日志(rz_sj_czrz), 记录当时的数据
    /// </summary>
    public abstract class LogWriter<TSelf>
    {
        /// <summary>
        /// Read once per TSelf. The key property is then looked up by name on the model's runtime
        /// type.
        /// </summary>
        private static readonly LogTableAttribute Info = (LogTableAttribute)Attribute.GetCustomAttribute(typeof(TSelf), typeof(LogTableAttribute));

        public static string WrieteRzSql(object model, loginCzy czy, string czfs, string czsm)
        {
            // For example, a writer tagged ("sj_gtb_hqbj", "sjid") logs the model's sjid value as
            // jlid.
            object key = model.GetType().GetProperty(Info.Key).GetValue(model);
            // czfs is trimmed before it is stored.
            return "insert into " + DbHelper._FN + ".dbo.rz_sj_czrz(rzid,yhid,bm,jlid,czfs,czsm,nr,czyid,czyxm,dwid,czsj) values("
                + SqlValue.Literal(JImportData.GetTableid(czy.dwid)) + "," + SqlValue.Literal(czy.yhid) + "," + SqlValue.Literal(Info.Name) + ","
                + SqlValue.Literal(Convert.ToString(key)) + "," + SqlValue.Literal(czfs.Trim()) + "," + SqlValue.Literal(czsm) + ","
                + SqlValue.Literal(JsonHelper.SerializeObject(model)) + "," + SqlValue.Literal(czy.ryid) + "," + SqlValue.Literal(czy.xm) + ","
                + SqlValue.Literal(czy.dwid) + "," + SqlValue.Literal(DateTime.Now) + ")";
        }

        public static bool WrieteRz(object model, loginCzy czy, string czfs, string czsm)
        {
            // True when the insert affects at least one row.
            return DbHelper.ExecuteSql(WrieteRzSql(model, czy, czfs, czsm)) > 0;
        }
    }
}
