/*
 * Plain holder of ten properties; yc and zc are independent bools, so nothing stops both being
 * true or both false.
 */
using System;

namespace DataModels
{
    public class PremaritalStatRecord
    {
        public string daid { get; set; }
        public DateTime last_modified { get; set; }
        public string lb { get; set; }
        public string lx { get; set; }
        public string sjid { get; set; }
        public string xb { get; set; }
        public bool yc { get; set; }
        public string yhid { get; set; }
        public bool zc { get; set; }
        public byte zt { get; set; }
    }
}
