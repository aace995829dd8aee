/*
 * Maps AssessmentRecord to sj_hjyy_pgbg; GetModel keys are yhid, then sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_pgbg", "yhid", "sjid")]
    public class bSjhjyypgbg : DbTable<AssessmentRecord, bSjhjyypgbg>
    {
    }
}
