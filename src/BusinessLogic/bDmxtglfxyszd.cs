/*
 * Maps dm_xtgl_fxyszd in the _DM database; GetModel keys are yhid, fxid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_fxyszd", "yhid", "fxid")]
    public class bDmxtglfxyszd : DbTable<dm_xtgl_fxyszd, bDmxtglfxyszd>
    {
    }
}
