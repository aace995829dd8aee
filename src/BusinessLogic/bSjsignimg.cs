/*
 * Maps sj_sign_img in the _PH database; GetModel keys are yhid, signid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_PH", "sj_sign_img", "yhid", "signid")]
    public class bSjsignimg : DbTable<sj_sign_img, bSjsignimg>
    {
    }
}
