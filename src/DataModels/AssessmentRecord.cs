/*
 * Holds one record as plain auto-properties with no logic, so every value is exactly what the
 * caller or a data mapper assigns.
 */
using System;

namespace DataModels
{
    public class AssessmentRecord
    {
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        /// <summary>
        /// cjrq, gxrq, last_modified, scrq and the three *_txrq properties are non-nullable
        /// DateTime, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime cjrq { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string fxrq { get; set; }
        public string grid { get; set; }
        public string gxczyid { get; set; }
        public string gxczyxm { get; set; }
        public DateTime gxrq { get; set; }
        public string jcjg { get; set; }
        public string jgpd { get; set; }
        public DateTime last_modified { get; set; }
        public string n_grid { get; set; }
        public string pgqk { get; set; }
        public string qz_qm { get; set; }
        public DateTime qz_txrq { get; set; }
        public string scczyid { get; set; }
        public string scczyxm { get; set; }
        public DateTime scrq { get; set; }
        public string sjid { get; set; }
        public string yhid { get; set; }
        public DateTime ys_txrq { get; set; }
        public string ysjy { get; set; }
        public string ysqm { get; set; }
        public string yxyj { get; set; }
        public string zf_qm { get; set; }
        public DateTime zf_txrq { get; set; }
        /// <summary>
        /// zt is a byte, so it holds 0 through 255, and it is 0 on a new instance.
        /// </summary>
        public byte zt { get; set; }
        public string zxzdjg { get; set; }
    }
}
