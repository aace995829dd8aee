/*
 * Maps sj_photo_yzjl in the _PH database; GetModel keys are yhid, dyb, dybid.
 */
using DataModels;

namespace BusinessLogic
{
    [DbTable("_PH", "sj_photo_yzjl", "yhid", "dyb", "dybid")]
    public class bSjphotoyzjl : DbTable<sj_photo_yzjl, bSjphotoyzjl>
    {
    }
}
