/*
 * Empty DbTable subclass binding VisitRecord to _FN, sj_fybj_jzjl, yhid, jzid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_fybj_jzjl", "yhid", "jzid")]
    public class bSjfybjjzjl : DbTable<VisitRecord, bSjfybjjzjl>
    {
    }
}
