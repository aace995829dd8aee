/*
 * Maps sj_photo_img in the _PH database; GetModel keys are yhid, dyb, dybid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_PH", "sj_photo_img", "yhid", "dyb", "dybid")]
    public class bSjphotoimg : DbTable<sj_photo_img, bSjphotoimg>
    {
    }
}
