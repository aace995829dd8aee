/*
 * Seven properties with no behavior; httpurl and imgbase are both plain strings, and either may be
 * null.
 */
using System;

namespace DataModels
{
    public class sj_photo_img
    {
        public string yhid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string httpurl { get; set; }
        public string imgbase { get; set; }
        public byte zt { get; set; }
        public DateTime last_modified { get; set; }
    }
}
