/*
 * Plain data holder with auto-properties only.
 */
using System;

namespace DataModels
{
    public class sj_hjyy_ycsfdj
    {
        public string daid { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// dyb and dybid also appear on sj_photo_img, sj_photo_yzjl, sj_sign_img, VisitRecord and
        /// wcbjJson; nothing in this class ties it to those.
        /// </summary>
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string grid { get; set; }
        public string jclx { get; set; }
        public string jxsf { get; set; }
        public DateTime last_modified { get; set; }
        public string sfdwid { get; set; }
        public string sfdwmc { get; set; }
        public string sfjg { get; set; }
        public string sflr { get; set; }
        /// <summary>
        /// sfrq and last_modified are non-nullable DateTime; zt below is a byte defaulting to 0.
        /// </summary>
        public DateTime sfrq { get; set; }
        public string sfys { get; set; }
        public string sfysid { get; set; }
        public string sjid { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
