/*
 * Maps dm_xtgl_jkzd in the _DM database; GetModel keys are yhid, zdid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_jkzd", "yhid", "zdid")]
    public class bDmxtgljkzd : DbTable<dm_xtgl_jkzd, bDmxtgljkzd>
    {
    }
}
