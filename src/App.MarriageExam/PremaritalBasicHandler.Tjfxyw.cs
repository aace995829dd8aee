using System;
using System.Collections.Generic;
using BusinessLogic;

namespace App.MarriageExam
{
    /// <summary>
    /// 统计分析数据写入(与 AppJfkqyy 中的 insetTjfxywData 相同, 该文件进入编译后去掉本文件)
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

        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
