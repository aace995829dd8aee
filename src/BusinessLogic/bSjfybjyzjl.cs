/*
 * Maps ExamOrder to sj_fybj_yzjl; GetModel keys are yhid, then sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl", "yhid", "sjid")]
    public class bSjfybjyzjl : DbTable<ExamOrder, bSjfybjyzjl>
    {
    }
}
