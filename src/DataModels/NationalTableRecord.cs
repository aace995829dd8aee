/*
 * Plain data holder with auto-properties only and no behavior, so every value comes from whoever
 * fills it.
 */
using System;

namespace DataModels
{
    public class NationalTableRecord
    {
        /// <summary>
        /// bbh, bcrq, cjrq and last_modified are non-nullable DateTime, whereas gxrq and scrq are
        /// DateTime?, so only those two can hold null.
        /// </summary>
        public DateTime bbh { get; set; }
        public DateTime bcrq { get; set; }
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        public DateTime cjrq { get; set; }
        public string cxfl { get; set; }
        public string dl { get; set; }
        public string dqfhjc { get; set; }
        public string dqid { get; set; }
        public string dqid_sj { get; set; }
        public string dqmc { get; set; }
        public string dwfzw { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// e1 through e32 are 32 separate int properties with no shared array or total; each starts
        /// at 0, and code that sums or loops over them has to name each one or use reflection.
        /// </summary>
        public int e1 { get; set; }
        public int e2 { get; set; }
        public int e3 { get; set; }
        public int e4 { get; set; }
        public int e5 { get; set; }
        public int e6 { get; set; }
        public int e7 { get; set; }
        public int e8 { get; set; }
        public int e9 { get; set; }
        public int e10 { get; set; }
        public int e11 { get; set; }
        public int e12 { get; set; }
        public int e13 { get; set; }
        public int e14 { get; set; }
        public int e15 { get; set; }
        public int e16 { get; set; }
        public int e17 { get; set; }
        public int e18 { get; set; }
        public int e19 { get; set; }
        public int e20 { get; set; }
        public int e21 { get; set; }
        public int e22 { get; set; }
        public int e23 { get; set; }
        public int e24 { get; set; }
        public int e25 { get; set; }
        public int e26 { get; set; }
        public int e27 { get; set; }
        public int e28 { get; set; }
        public int e29 { get; set; }
        public int e30 { get; set; }
        public int e31 { get; set; }
        public int e32 { get; set; }
        public string gxczyxm { get; set; }
        /// <summary>
        /// Nullable, unlike cjrq, so null stays distinguishable from DateTime.MinValue here.
        /// </summary>
        public DateTime? gxrq { get; set; }
        public string hklb { get; set; }
        public string jd { get; set; }
        public string jzfl { get; set; }
        public DateTime last_modified { get; set; }
        public string mc { get; set; }
        public string nf { get; set; }
        public string scczyid { get; set; }
        public string scczyxm { get; set; }
        public DateTime? scrq { get; set; }
        /// <summary>
        /// sd and tb_ysc are bools and default to false.
        /// </summary>
        public bool sd { get; set; }
        public string sjid { get; set; }
        /// <summary>
        /// sjjb is an int next to the string sjjbmc; nothing here keeps the two in step.
        /// </summary>
        public int sjjb { get; set; }
        public string sjjbmc { get; set; }
        public bool tb_ysc { get; set; }
        public string tbdw { get; set; }
        public string tbr { get; set; }
        public string xzdqid { get; set; }
        public string yhid { get; set; }
        /// <summary>
        /// zt is a byte, 0 to 255.
        /// </summary>
        public byte zt { get; set; }
    }
}
