/*
 * Maps DepartmentInfo to dm_xtgl_dwdm_bmks; GetModel keys are yhid, ksid, dwid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_dwdm_bmks", "yhid", "ksid", "dwid")]
    public class bDmxtgldwdmbmks : DbTable<DepartmentInfo, bDmxtgldwdmbmks>
    {
    }
}
