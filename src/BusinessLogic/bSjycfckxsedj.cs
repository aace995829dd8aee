/*
 * Maps NewbornRecord to sj_ycf_ck_xsedj; GetModel keys are yhid, then etid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_ycf_ck_xsedj", "yhid", "etid")]
    public class bSjycfckxsedj : DbTable<NewbornRecord, bSjycfckxsedj>
    {
    }
}
