/*
 * Maps ExamImagingItem to sj_fybj_yzjl_yxjc_yx; GetModel keys are yhid, yxid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl_yxjc_yx", "yhid", "yxid")]
    public class bSjfybjyzjlyxjcyx : DbTable<ExamImagingItem, bSjfybjyzjlyxjcyx>
    {
    }
}
