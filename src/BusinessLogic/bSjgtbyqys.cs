using DataModels;
using JDBGeneral;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_gtb_yqys", "yhid", "sjid")]
    public class bSjgtbyqys : DbTable<sj_gtb_yqys, bSjgtbyqys>
    {
        /// <summary>
        /// 表格一行写回: 已有则按全部字段修改(空值也写入), 没有则新增
        /// </summary>
        public static string InsertUpdateSqlForValue(sj_gtb_yqys model)
        {
            return GetModel(model.yhid, model.sjid) != null ? UpdateSql(model) : AddSql(model);
        }
    }
}
