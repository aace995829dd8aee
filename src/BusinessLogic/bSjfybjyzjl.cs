using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl", "yhid", "yzid")]
    public class bSjfybjyzjl : DbTable<ExamOrder, bSjfybjyzjl>
    {
    }
}
