/*
 * Maps dm_xtgl_fxyszd_xm in the _DM database; GetModel keys are yhid, zdxmid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_fxyszd_xm", "yhid", "zdxmid")]
    public class bDmxtglfxyszdxm : DbTable<dm_xtgl_fxyszd_xm, bDmxtglfxyszdxm>
    {
    }
}
