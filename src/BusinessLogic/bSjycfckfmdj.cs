/*
 * Maps ScreeningFamilyRecord to sj_ycf_ck_fmdj; GetModel keys are yhid, then ckid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_ycf_ck_fmdj", "yhid", "ckid")]
    public class bSjycfckfmdj : DbTable<ScreeningFamilyRecord, bSjycfckfmdj>
    {
    }
}
