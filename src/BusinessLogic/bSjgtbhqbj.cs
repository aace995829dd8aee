/*
 * Maps NationalTableRecord to sj_gtb_hqbj; GetModel keys are yhid, then sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_gtb_hqbj", "yhid", "sjid")]
    public class bSjgtbhqbj : DbTable<NationalTableRecord, bSjgtbhqbj>
    {
    }
}
