/*
 * Plain data holder of twelve properties with no behavior.
 */
using System;

namespace DataModels
{
    public class NewbornRecord
    {
        public string ckid { get; set; }
        public string csjj { get; set; }
        /// <summary>
        /// csqx is the only non-string property, a bool defaulting to false; cssj, tc, tw and tz
        /// are strings, so no numeric or time parsing happens here.
        /// </summary>
        public bool csqx { get; set; }
        public string cssj { get; set; }
        public string csyz { get; set; }
        public string etid { get; set; }
        public string qxys { get; set; }
        public string tc { get; set; }
        public string tw { get; set; }
        public string tz { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
    }
}
