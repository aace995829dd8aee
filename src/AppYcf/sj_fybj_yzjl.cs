/*
 * Turns the order rows posted for one visit, a JSON array string, into ExamOrder models for the
 * caller to store, reusing the stored order when a row's sjid is found. The constructor keeps only
 * the operator, whose ids and name fill each new order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using BusinessLogic;
using DataModels;
using JGeneral;
using Newtonsoft.Json.Linq;

namespace AppYcf
{
    /// <summary>
    /// 就诊的医嘱记录
    /// </summary>
    public class sj_fybj_yzjl
    {
        private readonly loginCzy currentOperator;

        public sj_fybj_yzjl(HttpRequest res, loginCzy czy)
        {
            currentOperator = czy;
        }

        /// <summary>
        /// 页面提交的医嘱列表 [{sjid, yzid, yzmc, yzfl, sl, xh, free}] 生成本次就诊的医嘱; 已有医嘱修改前的数据放入 listRz
        /// </summary>
        public List<ExamOrder> yzjlSave(string jzid, string jzdh, string list, string zxsj, ref List<ExamOrder> listRz)
        {
            List<ExamOrder> listYzjl = new List<ExamOrder>();
            foreach (JObject row in JArray.Parse(list))
            {
                string sjid = (string)row["sjid"];
                // An empty sjid, or one that GetModel does not find, starts a new order whose sjid
                // comes from GetTableid.
                ExamOrder model = string.IsNullOrEmpty(sjid) ? null : bSjfybjyzjl.GetModel(currentOperator.yhid, sjid);
                if (model == null)
                {
                    model = new ExamOrder();
                    model.yhid = currentOperator.yhid;
                    model.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                    model.dwid = currentOperator.dwid;
                    model.process = "待检查";
                    model.lrr = currentOperator.xm;
                    model.lrrid = currentOperator.ryid;
                    model.lrsj = string.IsNullOrEmpty(zxsj) ? DateTime.Now : JString.GMTToLocal(zxsj);
                }
                else
                {
                    // listRz receives the result of a second GetModel call rather than model,
                    // which the lines below overwrite.
                    listRz.Add(bSjfybjyzjl.GetModel(currentOperator.yhid, sjid));
                }
                model.jzid = jzid;
                model.yzdh = jzdh;
                model.yzid = (string)row["yzid"];
                model.yzmc = (string)row["yzmc"];
                model.yzfl = (string)row["yzfl"];
                // A missing sl gives 1. A missing xh gives the row's place, so a third row without
                // xh gets 2 + 1 = 3.
                model.sl = (int?)row["sl"] ?? 1;
                model.xh = (byte?)row["xh"] ?? (byte)(listYzjl.Count + 1);
                model.free = (bool?)row["free"] ?? false;
                model.zt = 0;
                model.last_modified = DateTime.Now;
                listYzjl.Add(model);
            }
            return listYzjl;
        }
    }
}
