using DataModels;
using JDBGeneral;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_gtb_hqbj", "yhid", "sjid")]
    public class bSjgtbhqbj : DbTable<NationalTableRecord, bSjgtbhqbj>
    {
        /// <summary>
        /// 有则按模型全部字段(含空值)修改, 无则新增
        /// </summary>
        public static string InsertUpdateSqlForValue(NationalTableRecord model)
        {
            string add = AddSql(model);
            int values = add.IndexOf(") values(");
            return UpdateSql(model) + ";\r\n" + add.Substring(0, values + 1) + " select " + add.Substring(values + 9, add.Length - values - 10)
                + " where not exists(select 1 from " + DbHelper._FN + ".dbo.sj_gtb_hqbj where yhid=" + SqlValue.Literal(model.yhid) + " and sjid=" + SqlValue.Literal(model.sjid) + ")";
        }
    }
}
