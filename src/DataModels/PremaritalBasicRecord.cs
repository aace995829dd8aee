/*
 * Plain data holder with auto-properties only; many unprefixed properties have an n_-prefixed
 * twin, such as xm and n_xm or csrq and n_csrq, and nothing here keeps a pair consistent.
 */
using System;

namespace DataModels
{
    public class PremaritalBasicRecord
    {
        public string cjczyid { get; set; }
        public string cjczyxm { get; set; }
        /// <summary>
        /// cjrq, csrq, fwrq, jhsj, last_modified, n_csrq and txrq are all non-nullable DateTime, so
        /// an unknown date reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime cjrq { get; set; }
        public string ckid { get; set; }
        public DateTime csrq { get; set; }
        public string dabh { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string fwjg { get; set; }
        /// <summary>
        /// Of the fwjg_* properties only the xian group has id-suffixed members (fwjg_xian_dqid,
        /// fwjg_xian_dwid); the sheng, shi and xiang ones carry only dqmc.
        /// </summary>
        public string fwjg_sheng_dqmc { get; set; }
        public string fwjg_shi_dqmc { get; set; }
        public string fwjg_xian_dqid { get; set; }
        public string fwjg_xian_dqmc { get; set; }
        public string fwjg_xian_dwid { get; set; }
        public string fwjg_xian_dwmc { get; set; }
        public string fwjg_xiang_dqmc { get; set; }
        public string fwjgmc { get; set; }
        public DateTime fwrq { get; set; }
        public string fwys { get; set; }
        public string fwysid { get; set; }
        public string gj { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// hkdz_*, xzdz_* and their n_ copies all repeat the same four-part set arrdqid, dqfhmc,
        /// dqid and mx.
        /// </summary>
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string hkxz { get; set; }
        public DateTime jhsj { get; set; }
        public DateTime last_modified { get; set; }
        public string ldrkqk { get; set; }
        public string lxdh { get; set; }
        public string lxkkh { get; set; }
        public string mz { get; set; }
        public DateTime n_csrq { get; set; }
        public string n_dabh { get; set; }
        public string n_gj { get; set; }
        public string n_grid { get; set; }
        public string n_hkdz_arrdqid { get; set; }
        public string n_hkdz_dqfhmc { get; set; }
        public string n_hkdz_dqid { get; set; }
        public string n_hkdz_mx { get; set; }
        public string n_hkxz { get; set; }
        public string n_lxdh { get; set; }
        public string n_mz { get; set; }
        /// <summary>
        /// nl and n_nl are strings, not numbers, and nothing here derives them from csrq or n_csrq.
        /// </summary>
        public string n_nl { get; set; }
        public string n_sfz_hm { get; set; }
        public string n_sfz_lx { get; set; }
        public string n_whcd { get; set; }
        public string n_xm { get; set; }
        public string n_xygx { get; set; }
        public string n_xzdz_arrdqid { get; set; }
        public string n_xzdz_dqfhmc { get; set; }
        public string n_xzdz_dqid { get; set; }
        public string n_xzdz_mx { get; set; }
        public string n_zy { get; set; }
        public string nl { get; set; }
        /// <summary>
        /// nsf and vsf are bools, false until set.
        /// </summary>
        public bool nsf { get; set; }
        public string qsqk { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public DateTime txrq { get; set; }
        public string txys { get; set; }
        public bool vsf { get; set; }
        public string whcd { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string xygx { get; set; }
        public string xzdz_arrdqid { get; set; }
        public string xzdz_dqfhmc { get; set; }
        public string xzdz_dqid { get; set; }
        public string xzdz_mx { get; set; }
        public string ycfid { get; set; }
        public string yhid { get; set; }
        /// <summary>
        /// zt is a byte, 0 on a new instance.
        /// </summary>
        public byte zt { get; set; }
        public string zy { get; set; }
    }
}
