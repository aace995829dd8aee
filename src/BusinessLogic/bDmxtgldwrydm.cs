/*
 * Maps StaffCode to dm_xtgl_dwrydm; GetModel keys are yhid, then ryid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_dwrydm", "yhid", "ryid")]
    public class bDmxtgldwrydm : DbTable<StaffCode, bDmxtgldwrydm>
    {
    }
}
