/*
 * Maps FemaleHistoryRecord to sj_hjyy_bsxwv; GetModel keys are yhid, sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_bsxwv", "yhid", "sjid")]
    public class bSjhjyybsxwv : DbTable<FemaleHistoryRecord, bSjhjyybsxwv>
    {
    }
}
