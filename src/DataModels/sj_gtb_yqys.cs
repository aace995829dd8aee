/*
 * Plain data holder with auto-properties only and no behavior.
 */
using System;

namespace DataModels
{
    public class sj_gtb_yqys
    {
        /// <summary>
        /// bbh, bbrq1, bbrq2, cjrq and last_modified are non-nullable DateTime, while gxrq and scrq
        /// are DateTime?, so only the latter two can be null.
        /// </summary>
        public DateTime bbh { get; set; }
        public string bblx { get; set; }
        public DateTime bbrq1 { get; set; }
        public DateTime bbrq2 { get; set; }
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        public DateTime cjrq { get; set; }
        public string dqid { get; set; }
        public string dqid_sj { get; set; }
        public string dqmc { get; set; }
        public string dwid { get; set; }
        public string dzlx { get; set; }
        public string fwjg_xian_dqfhmc { get; set; }
        public string fwjg_xiang_dqfhmc { get; set; }
        public string gxczyid { get; set; }
        public string gxczyxm { get; set; }
        public DateTime? gxrq { get; set; }
        public string hjlx { get; set; }
        public string jb { get; set; }
        /// <summary>
        /// jcfqs, jd, n_jcrs, n_ycrs, nf, v_jcrs, v_ycrs and yf are ints defaulting to 0; no total
        /// or check across the n_ and v_ pairs is done here.
        /// </summary>
        public int jcfqs { get; set; }
        /// <summary>
        /// Unlike on NationalTableRecord, jd and nf are ints here, so values moved between the two
        /// need conversion.
        /// </summary>
        public int jd { get; set; }
        public DateTime last_modified { get; set; }
        public int n_jcrs { get; set; }
        public int n_ycrs { get; set; }
        public int nf { get; set; }
        public string scczyid { get; set; }
        public string scczyxm { get; set; }
        public DateTime? scrq { get; set; }
        /// <summary>
        /// sd is a bool, false until set.
        /// </summary>
        public bool sd { get; set; }
        public string sjid { get; set; }
        public string xzdqid { get; set; }
        public int v_jcrs { get; set; }
        public int v_ycrs { get; set; }
        public int yf { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
