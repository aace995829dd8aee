/*
 * Plain data holder with auto-properties only; img here is a bool, not the string used on
 * ExamImagingItem.
 */
using System;

namespace DataModels
{
    public class ExamOrderImagingCheck
    {
        public string dwid { get; set; }
        public bool img { get; set; }
        public string jglx { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; }
        /// <summary>
        /// shsj, zxsj and last_modified are non-nullable DateTime, so a row without those times
        /// still carries a value, DateTime.MinValue by default.
        /// </summary>
        public DateTime shsj { get; set; }
        public string shys { get; set; }
        public string shysid { get; set; }
        public byte xh { get; set; }
        public string yhid { get; set; }
        public string yxid { get; set; }
        public string yxjg { get; set; }
        public string yxjl { get; set; }
        public string yxlr { get; set; }
        public string yzid { get; set; }
        public byte zt { get; set; }
        public DateTime zxsj { get; set; }
        public string zxys { get; set; }
        public string zxysid { get; set; }
    }
}
