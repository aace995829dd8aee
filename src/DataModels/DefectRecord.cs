/*
 * Plain data holder with auto-properties only; values are set and read by outside code.
 */
using System;

namespace DataModels
{
    public class DefectRecord
    {
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string etid { get; set; }
        /// <summary>
        /// jxqzsj, tbrq and last_modified are non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime jxqzsj { get; set; }
        public DateTime last_modified { get; set; }
        public string tbjgid { get; set; }
        public string tbjgmc { get; set; }
        public DateTime tbrq { get; set; }
        public string tbys { get; set; }
        public string tbysid { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string yhid { get; set; }
        public string zdyj { get; set; }
        public string zdyj_qt { get; set; }
        /// <summary>
        /// zt is a byte, 0 to 255, and zero until assigned.
        /// </summary>
        public byte zt { get; set; }
    }
}
