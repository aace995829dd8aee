/*
 * Empty DbTable subclass whose attribute gives _DM, dm_xtgl_yzdm_mx, yhid and yzid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_DM", "dm_xtgl_yzdm_mx", "yhid", "yzid")]
    public class bDmxtglyzdmmx : DbTable<ExamCodeDetail, bDmxtglyzdmmx>
    {
    }
}
