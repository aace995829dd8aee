using System;

namespace DataModels
{
    public class NationalTableRecord
    {
        public DateTime bbh { get; set; }
        public DateTime bcrq { get; set; }
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        public DateTime cjrq { get; set; }
        public string cxfl { get; set; }
        public string dl { get; set; }
        public string dqfhjc { get; set; }
        public string dqid { get; set; }
        public string dqid_sj { get; set; }
        public string dqmc { get; set; }
        public string dwfzw { get; set; }
        public string dwid { get; set; }
        public string e25 { get; set; }
        public string e26 { get; set; }
        public string e27 { get; set; }
        public string e28 { get; set; }
        public string e29 { get; set; }
        public string e30 { get; set; }
        public string e31 { get; set; }
        public string e32 { get; set; }
        public string gxczyxm { get; set; }
        public DateTime gxrq { get; set; }
        public string hklb { get; set; }
        public int jd { get; set; }
        public string jzfl { get; set; }
        public DateTime last_modified { get; set; }
        public string mc { get; set; }
        public int nf { get; set; }
        public string scczyid { get; set; }
        public string scczyxm { get; set; }
        public DateTime scrq { get; set; }
        public bool sd { get; set; }
        public string sjid { get; set; }
        public string sjjb { get; set; }
        public string sjjbmc { get; set; }
        public bool tb_ysc { get; set; }
        public string tbdw { get; set; }
        public string tbr { get; set; }
        public string xzdqid { get; set; }
        public string yhid { get; set; }
        public byte zt { get; set; }
    }
}
