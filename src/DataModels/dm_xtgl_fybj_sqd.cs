using System;

namespace DataModels
{
    public class dm_xtgl_fybj_sqd
    {
    }
}
