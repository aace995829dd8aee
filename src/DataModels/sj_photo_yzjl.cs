/*
 * Has the same seven property names and types as sj_photo_img, in a different order, but shares no
 * base type with it.
 */
using System;

namespace DataModels
{
    public class sj_photo_yzjl
    {
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string httpurl { get; set; }
        public string imgbase { get; set; }
        public DateTime last_modified { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
