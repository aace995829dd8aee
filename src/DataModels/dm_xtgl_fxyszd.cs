/*
 * Plain data holder with auto-properties only.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_fxyszd
    {
        public string colunm_id { get; set; }
        public string dbzz { get; set; }
        public string dm { get; set; }
        public string dw { get; set; }
        public string fxid { get; set; }
        public string fxys { get; set; }
        public string gbzz { get; set; }
        public string jtxx { get; set; }
        /// <summary>
        /// last_modified is the only DateTime and is non-nullable, so it reads as DateTime.MinValue
        /// until set.
        /// </summary>
        public DateTime last_modified { get; set; }
        /// <summary>
        /// sd and ty are bools and default to false.
        /// </summary>
        public bool sd { get; set; }
        public string ssxm { get; set; }
        public bool ty { get; set; }
        public string xb { get; set; }
        public string xmmc { get; set; }
        public string ycsm { get; set; }
        public string yhid { get; set; }
        public string zczfw { get; set; }
        /// <summary>
        /// zdlbid also appears on dm_xtgl_fxyszd_lb and dm_xtgl_jkzd; nothing here enforces a link
        /// between them.
        /// </summary>
        public string zdlbid { get; set; }
        public byte zt { get; set; }
        public string zzbx { get; set; }
    }
}
