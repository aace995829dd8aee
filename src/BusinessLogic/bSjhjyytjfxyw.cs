/*
 * Maps PremaritalStatRecord to sj_hjyy_tjfxyw; GetModel keys are yhid, sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_tjfxyw", "yhid", "sjid")]
    public class bSjhjyytjfxyw : DbTable<PremaritalStatRecord, bSjhjyytjfxyw>
    {
    }
}
