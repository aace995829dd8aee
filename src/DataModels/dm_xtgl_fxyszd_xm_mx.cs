/*
 * Plain data holder with auto-properties only and no behavior.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_fxyszd_xm_mx
    {
        /// <summary>
        /// bbh and last_modified are non-nullable DateTime, DateTime.MinValue when unset.
        /// </summary>
        public DateTime bbh { get; set; }
        public string dm { get; set; }
        public string fzdm { get; set; }
        public string fzlb { get; set; }
        public DateTime last_modified { get; set; }
        public string mc { get; set; }
        public string mxid { get; set; }
        /// <summary>
        /// sd and ty are bools; xh and zt are bytes limited to 0 through 255.
        /// </summary>
        public bool sd { get; set; }
        public bool ty { get; set; }
        public byte xh { get; set; }
        public string yhid { get; set; }
        public string zdlb { get; set; }
        public string zdxmid { get; set; }
        public byte zt { get; set; }
    }
}
