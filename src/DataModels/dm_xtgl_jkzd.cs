/*
 * Plain data holder with auto-properties only.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_jkzd
    {
        /// <summary>
        /// dm, fxid, fxys, ssxm, xmmc and zdlbid also appear on dm_xtgl_fxyszd, but this class
        /// neither inherits from nor refers to it.
        /// </summary>
        public string dm { get; set; }
        public string fxid { get; set; }
        public string fxys { get; set; }
        public DateTime last_modified { get; set; }
        /// <summary>
        /// sd and ty are bools, false by default; xh and zt are bytes, 0 by default.
        /// </summary>
        public bool sd { get; set; }
        public string ssxm { get; set; }
        public bool ty { get; set; }
        public string xb { get; set; }
        public byte xh { get; set; }
        public string xmmc { get; set; }
        public string yhid { get; set; }
        public string zdid { get; set; }
        public string zdlbid { get; set; }
        public string zdlr { get; set; }
        public string zdxmid { get; set; }
        public byte zt { get; set; }
    }
}
