/*
 * Maps PremaritalBasicRecord to sj_hjyy_jbzl; GetModel keys are yhid, then daid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_jbzl", "yhid", "daid")]
    public class bSjhjyyjbzl : DbTable<PremaritalBasicRecord, bSjhjyyjbzl>
    {
    }
}
