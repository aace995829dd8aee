/*
 * Plain data holder of thirteen properties with no behavior.
 */
using System;

namespace DataModels
{
    public class wcbjJson
    {
        /// <summary>
        /// ar_csrq, fmrq, jdrq and mcyj are non-nullable DateTime, so they cannot hold null and
        /// read as DateTime.MinValue when never set.
        /// </summary>
        public DateTime ar_csrq { get; set; }
        public string ar_lxdh { get; set; }
        public string ar_sfzhm { get; set; }
        public string ar_xm { get; set; }
        public string chxydz_arrdqid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public DateTime fmrq { get; set; }
        public string grid { get; set; }
        public string hyzk { get; set; }
        public DateTime jdrq { get; set; }
        public string lxdh { get; set; }
        public DateTime mcyj { get; set; }
    }
}
