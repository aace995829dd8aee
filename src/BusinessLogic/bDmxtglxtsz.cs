/*
 * Maps SystemSetting to dm_xtgl_xtsz; GetModel takes xtszid first, then yhid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_xtsz", "xtszid", "yhid")]
    public class bDmxtglxtsz : DbTable<SystemSetting, bDmxtglxtsz>
    {
    }
}
