/*
 * Plain data holder of eight auto-properties with no behavior; a new instance has null strings,
 * DateTime.MinValue for last_modified and 0 for zt.
 */
using System;

namespace DataModels
{
    public class DefectDetail
    {
        public string dwid { get; set; }
        public string etid { get; set; }
        public DateTime last_modified { get; set; }
        public string sjid { get; set; }
        public string yhid { get; set; }
        public string zdxm { get; set; }
        public string zdxm_mx { get; set; }
        public byte zt { get; set; }
    }
}
