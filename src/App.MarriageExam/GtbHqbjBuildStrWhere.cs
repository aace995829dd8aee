using System.Text;
using AppInterFace;
using DataModels;
using JGeneral;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 婚检国统表查询条件: 地区、报表类型与期间、户口性质、统计方式、统计户籍(与保存时写入的字段对应)
        /// </summary>
        private string GtbHqbjBuildStrWhere()
        {
            StringBuilder _ss = new StringBuilder();
            if (!string.IsNullOrEmpty(requst["dqid"]))
            {
                AdminDistrict _xzd = BusinessLogic.bDmxtglxzdq.GetModel(currentOperator.yhid, BusinessLogic.bDmxtglxzdq.GetDqid(requst["dqid"]));
                if (_xzd != null)
                {
                    _ss.Append(" and gtb.dqid like '" + EscapeSqlText(JString.ShorDqid(_xzd.dqid)) + "%'");
                }
            }
            if (!string.IsNullOrEmpty(requst["bblx"]))
            {
                _ss.Append(" and gtb.dl='" + EscapeSqlText(requst["bblx"]) + "' and gtb.nf='" + EscapeSqlText(requst["tjnf"]) + "'");
                if (requst["bblx"] == "ybb")
                {
                    _ss.Append(" and gtb.jd='" + EscapeSqlText(requst["tjyf"]) + "'");
                }
                else if (requst["bblx"] == "jbb")
                {
                    _ss.Append(" and gtb.jd='" + EscapeSqlText(requst["tjjd"]) + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["hkxz"]))
            {
                _ss.Append(" and gtb.jzfl='" + EscapeSqlText(requst["hkxz"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["tjfs"]))
            {
                _ss.Append(" and gtb.cxfl='" + EscapeSqlText(requst["tjfs"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["tjhj"]))
            {
                _ss.Append(" and gtb.hklb='" + EscapeSqlText(requst["tjhj"]) + "'");
            }
            return _ss.ToString();
        }
    }
}
