/*
 * Maps ExamOrderImagingCheck to sj_fybj_yzjl_yxjc; GetModel keys are yhid, jzid, yzid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_yzjl_yxjc", "yhid", "jzid", "yzid")]
    public class bSjfybjyzjlyxjc : DbTable<ExamOrderImagingCheck, bSjfybjyzjlyxjc>
    {
    }
}
