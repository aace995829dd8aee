using System;

namespace DataModels
{
    public class dm_xtgl_fybj_sqd
    {
        public string bz { get; set; }
        public string dwid { get; set; }
        public string mc { get; set; }
        public string mkid { get; set; }
        public string sqdid { get; set; }
        public string xmmc { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
