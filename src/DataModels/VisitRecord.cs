/*
 * Plain data holder with auto-properties only and no behavior.
 */
using System;

namespace DataModels
{
    public class VisitRecord
    {
        public string bssm { get; set; }
        public string cbzd { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        /// <summary>
        /// ghid, jzid, patientid and the other id strings are independent; nothing here checks that
        /// they refer to each other.
        /// </summary>
        public string ghid { get; set; }
        public string grid { get; set; }
        public string jzdh { get; set; }
        public string jzid { get; set; }
        public string jzkh { get; set; }
        public string jzksid { get; set; }
        public string jzksmc { get; set; }
        public string jzlb { get; set; }
        /// <summary>
        /// jzrq and last_modified are non-nullable DateTime, DateTime.MinValue until set.
        /// </summary>
        public DateTime jzrq { get; set; }
        public string jzys { get; set; }
        public string jzysid { get; set; }
        public string jzyy { get; set; }
        public string jzyyid { get; set; }
        public DateTime last_modified { get; set; }
        public string mkid { get; set; }
        public string patientid { get; set; }
        public string process { get; set; }
        /// <summary>
        /// wxcf and wxyz are bools defaulting to false, and zt is a byte defaulting to 0.
        /// </summary>
        public bool wxcf { get; set; }
        public bool wxyz { get; set; }
        public string yhid { get; set; }
        public string zssm { get; set; }
        public byte zt { get; set; }
    }
}
