/*
 * Plain data holder with auto-properties only; it has no methods, so filling, checking and saving
 * happen outside it.
 */
using System;

namespace DataModels
{
    public class ProfessionalDiagnosisRecord
    {
        public string bc_qtqk { get; set; }
        public string bcjcjg { get; set; }
        public string brxy { get; set; }
        public string bryj { get; set; }
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        /// <summary>
        /// cjrq, gxrq, scrq, sfrq and last_modified are non-nullable DateTime, so unset ones read
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime cjrq { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string fyff { get; set; }
        public string fyqk { get; set; }
        /// <summary>
        /// Several properties come as a base and _mx pair (fyqk/fyqk_mx, hbqk/hbqk_mx,
        /// jcyhys/jcyhys_mx); both halves are plain strings and no link between them is enforced.
        /// </summary>
        public string fyqk_mx { get; set; }
        public string fyys { get; set; }
        public string fyyw { get; set; }
        public string grid { get; set; }
        public string gxczyid { get; set; }
        public string gxczyxm { get; set; }
        public DateTime gxrq { get; set; }
        public string hbqk { get; set; }
        public string hbqk_mx { get; set; }
        public string jcydys { get; set; }
        public string jcyhys { get; set; }
        public string jcyhys_mx { get; set; }
        public string jkjcpj { get; set; }
        public string jsrl { get; set; }
        public DateTime last_modified { get; set; }
        /// <summary>
        /// mcyj is a DateTime while mcyjzq next to it is a string, so only mcyj gets date typing.
        /// </summary>
        public DateTime mcyj { get; set; }
        public string mcyjzq { get; set; }
        public string nrssy { get; set; }
        public string qtjg { get; set; }
        public string qtqk { get; set; }
        public string qtydys { get; set; }
        public string qtzyjg { get; set; }
        public string qtzz { get; set; }
        public string scczyid { get; set; }
        public string scczyxm { get; set; }
        public DateTime scrq { get; set; }
        public string sfhy { get; set; }
        /// <summary>
        /// sfjgid/sfjgmc and sfysid/sfys store an id and a second string side by side; setting one
        /// does not update the other.
        /// </summary>
        public string sfjgid { get; set; }
        public string sfjgmc { get; set; }
        public DateTime sfrq { get; set; }
        public string sfys { get; set; }
        public string sfysid { get; set; }
        public string sfyy { get; set; }
        public string sjid { get; set; }
        public string tjhzz { get; set; }
        public string yhid { get; set; }
        public string yssc { get; set; }
        public string ywmc { get; set; }
        public string zfxy { get; set; }
        public string zfyj { get; set; }
        public string zrzyjg { get; set; }
        /// <summary>
        /// zt is a byte, 0 until assigned.
        /// </summary>
        public byte zt { get; set; }
    }
}
