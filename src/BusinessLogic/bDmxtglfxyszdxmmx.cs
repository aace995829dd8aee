/*
 * Maps dm_xtgl_fxyszd_xm_mx in the _DM database; GetModel keys are yhid, mxid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_fxyszd_xm_mx", "yhid", "mxid")]
    public class bDmxtglfxyszdxmmx : DbTable<dm_xtgl_fxyszd_xm_mx, bDmxtglfxyszdxmmx>
    {
    }
}
