/*
 * Maps ProfessionalDiagnosisRecord to sj_hjyy_zysfdj; GetModel keys are yhid, sjid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_FN", "sj_hjyy_zysfdj", "yhid", "sjid")]
    public class bSjhjyyzysfdj : DbTable<ProfessionalDiagnosisRecord, bSjhjyyzysfdj>
    {
    }
}
