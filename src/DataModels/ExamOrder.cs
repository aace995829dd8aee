/*
 * Plain data holder for one row, with auto-properties only and no validation.
 */
using System;

namespace DataModels
{
    public class ExamOrder
    {
        public string dwid { get; set; }
        /// <summary>
        /// dy and free are bools that default to false, so an unassigned flag cannot be told apart
        /// from an explicit false.
        /// </summary>
        public bool dy { get; set; }
        public bool free { get; set; }
        public string jzid { get; set; }
        public DateTime last_modified { get; set; }
        public string lrr { get; set; }
        public string lrrid { get; set; }
        public DateTime lrsj { get; set; }
        public string process { get; set; }
        public string sjid { get; set; }
        /// <summary>
        /// sl is an int while xh and zt are bytes; putting an int into xh or zt needs an explicit
        /// cast.
        /// </summary>
        public int sl { get; set; }
        public byte xh { get; set; }
        public string yhid { get; set; }
        public string yzdh { get; set; }
        public string yzfl { get; set; }
        public string yzid { get; set; }
        public string yzmc { get; set; }
        public byte zt { get; set; }
    }
}
