using BusinessLogic;
using System;
using System.Collections.Generic;

namespace App.MarriageExam
{
    /// <summary>
    /// 统计分析数据(sj_hjyy_tjfxyw)的写入, 与 AppLantalor/App_Code/AppJfkqyy/PremaritalBasicHandler.cs 中的相同; 那个文件进入构建时删去本文件
    /// </summary>
    public partial class PremaritalBasicHandler
    {
        private void insetTjfxywData(string daid, string xb, string lb, string lx, bool zc, bool yc)
        {
            DataModels.PremaritalStatRecord tjfx = new DataModels.PremaritalStatRecord();
            List<DataModels.PremaritalStatRecord> tjfxList = bSjhjyytjfxyw.GetModelFilter(currentOperator.yhid, "and daid='" + SqlEscape(daid) + "' and xb='" + SqlEscape(xb) + "' and lb='" + SqlEscape(lb) + "'and lx='" + SqlEscape(lx) + "'");

            if (tjfxList.Count > 0)
            {
                foreach (DataModels.PremaritalStatRecord item in tjfxList)
                {
                    tjfx = bSjhjyytjfxyw.GetModel(currentOperator.yhid, item.sjid);
                    if (tjfx != null)
                    {
                        tjfx.zc = zc;
                        tjfx.yc = yc;
                        tjfx.last_modified = DateTime.Now;
                        tjfx.zt = 0;

                        JDBGeneral.DbHelper.ExecuteSql(bSjhjyytjfxyw.UpdateSql(tjfx));
                    }
                }
            }
            else
            {
                tjfx.yhid = requst["yhid"] == null ? currentOperator.yhid : tjfx.yhid;
                tjfx.sjid = JDBGeneral.JImportData.GetTableid(currentOperator.dwid);
                tjfx.daid = daid;
                tjfx.xb = xb;
                tjfx.lb = lb;
                tjfx.lx = lx;
                tjfx.zc = zc;
                tjfx.yc = yc;
                tjfx.last_modified = DateTime.Now;
                tjfx.zt = 0;
                JDBGeneral.DbHelper.ExecuteSql(bSjhjyytjfxyw.AddSql(tjfx));
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
