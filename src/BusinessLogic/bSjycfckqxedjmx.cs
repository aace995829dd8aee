/*
 * Maps DefectDetail to sj_ycf_ck_qxedj_mx; GetModel keys are yhid, then sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_ycf_ck_qxedj_mx", "yhid", "sjid")]
    public class bSjycfckqxedjmx : DbTable<DefectDetail, bSjycfckqxedjmx>
    {
    }
}
