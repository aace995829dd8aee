/*
 * Plain data holder with auto-properties only.
 */
using System;

namespace DataModels
{
    public class sj_sign_img
    {
        public string cjr { get; set; }
        public string cjrid { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string fwmc { get; set; }
        /// <summary>
        /// fwrq and last_modified are non-nullable DateTime, DateTime.MinValue until set.
        /// </summary>
        public DateTime fwrq { get; set; }
        public string fwyyid { get; set; }
        public string fwyymc { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; }
        /// <summary>
        /// signgroupid and signid are independent strings; nothing here groups records by
        /// signgroupid.
        /// </summary>
        public string signgroupid { get; set; }
        public string signid { get; set; }
        public string txlx { get; set; }
        public string txsm { get; set; }
        /// <summary>
        /// url is a plain string, not a Uri, so no format check happens on assignment.
        /// </summary>
        public string url { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
