/*
 * Holds three strings, mc, sqdid and xmmc, with no behavior.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_fybj_sqd
    {
        public string mc { get; set; }
        public string sqdid { get; set; }
        public string xmmc { get; set; }
    }
}
