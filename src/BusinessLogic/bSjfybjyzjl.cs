using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl", "yhid", "sjid")]
    public class bSjfybjyzjl : DbTable<ExamOrder, bSjfybjyzjl>
    {
        /// <summary>
        /// 医嘱已存在则修改, 否则新增
        /// </summary>
        public static string InsertUpdateSqlForValue(ExamOrder model)
        {
            return GetModel(model.yhid, model.sjid) == null ? AddSql(model) : UpdateSql(model);
        }
    }
}
