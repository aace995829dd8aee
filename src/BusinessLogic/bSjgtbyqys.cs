/*
 * Maps sj_gtb_yqys in the _FN database; GetModel keys are yhid, sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_gtb_yqys", "yhid", "sjid")]
    public class bSjgtbyqys : DbTable<sj_gtb_yqys, bSjgtbyqys>
    {
    }
}
