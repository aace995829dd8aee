/*
 * Empty DbTable subclass binding SecondPersonInfo to _FN, sj_fybj_grxx_ar, yhid, grid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_grxx_ar", "yhid", "grid")]
    public class bSjfybjgrxxar : DbTable<SecondPersonInfo, bSjfybjgrxxar>
    {
    }
}
