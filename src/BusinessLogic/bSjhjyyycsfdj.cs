/*
 * Maps sj_hjyy_ycsfdj; GetModel keys are yhid, daid, grid, sjid, in order.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_ycsfdj", "yhid", "daid", "grid", "sjid")]
    public class bSjhjyyycsfdj : DbTable<sj_hjyy_ycsfdj, bSjhjyyycsfdj>
    {
    }
}
