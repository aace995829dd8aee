/*
 * Maps ExamOrderReportView to vw_fybj_yzjl_bgd; GetModel keys are yhid, yzid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "vw_fybj_yzjl_bgd", "yhid", "yzid")]
    public class bVwfybjyzjlbgd : DbTable<ExamOrderReportView, bVwfybjyzjlbgd>
    {
    }
}
