/*
 * Empty DbTable subclass binding FeeBasicRecord to _FN, sj_fybj_grxx, yhid, grid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_grxx", "yhid", "grid")]
    public class bSjfybjgrxx : DbTable<FeeBasicRecord, bSjfybjgrxx>
    {
    }
}
