/*
 * Maps dm_xtgl_fxyszd_lb in the _DM database; GetModel keys are yhid, zdlbid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_fxyszd_lb", "yhid", "zdlbid")]
    public class bDmxtglfxyszdlb : DbTable<dm_xtgl_fxyszd_lb, bDmxtglfxyszdlb>
    {
    }
}
