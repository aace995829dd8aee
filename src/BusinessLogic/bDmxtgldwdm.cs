/*
 * Maps OrganizationCode to dm_xtgl_dwdm; GetModel keys are yhid, then dwid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_dwdm", "yhid", "dwid")]
    public class bDmxtgldwdm : DbTable<OrganizationCode, bDmxtgldwdm>
    {
    }
}
