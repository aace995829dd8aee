/*
 * Plain data holder with auto-properties only and no behavior.
 */
using System;

namespace DataModels
{
    public class FeeBasicRecord
    {
        public string bz { get; set; }
        /// <summary>
        /// csrq is a non-nullable DateTime, so an unknown value reads as DateTime.MinValue.
        /// </summary>
        public DateTime csrq { get; set; }
        public string gj { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// hkdz_* and jtzz_* form two parallel groups of four strings each (arrdqid, dqfhmc, dqid,
        /// mx); nothing here keeps the members of a group consistent with each other.
        /// </summary>
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public string jtzz_mx { get; set; }
        public DateTime last_modified { get; set; }
        public string mz { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
