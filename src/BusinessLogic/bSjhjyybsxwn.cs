/*
 * Maps ExamRecord to sj_hjyy_bsxwn; GetModel keys are yhid, then sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_bsxwn", "yhid", "sjid")]
    public class bSjhjyybsxwn : DbTable<ExamRecord, bSjhjyybsxwn>
    {
    }
}
