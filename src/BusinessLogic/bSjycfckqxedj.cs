/*
 * Maps DefectRecord to sj_ycf_ck_qxedj; GetModel keys are yhid, then etid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_ycf_ck_qxedj", "yhid", "etid")]
    public class bSjycfckqxedj : DbTable<DefectRecord, bSjycfckqxedj>
    {
    }
}
