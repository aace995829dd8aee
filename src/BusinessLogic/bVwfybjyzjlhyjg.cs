/*
 * Maps ExamOrderLabResult to vw_fybj_yzjl_hyjg; GetModel keys are yhid, yzid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "vw_fybj_yzjl_hyjg", "yhid", "yzid")]
    public class bVwfybjyzjlhyjg : DbTable<ExamOrderLabResult, bVwfybjyzjlhyjg>
    {
    }
}
