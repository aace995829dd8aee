/*
 * Maps dm_xtgl_fybj_sqd in the _DM database; GetModel keys are yhid, sqdid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_fybj_sqd", "yhid", "sqdid")]
    public class bDmxtglfybjsqd : DbTable<dm_xtgl_fybj_sqd, bDmxtglfybjsqd>
    {
    }
}
