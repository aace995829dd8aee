using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl_yxjc", "yhid", "yxid")]
    public class bSjfybjyzjlyxjc : DbTable<ExamOrderImagingCheck, bSjfybjyzjlyxjc>
    {
    }
}
