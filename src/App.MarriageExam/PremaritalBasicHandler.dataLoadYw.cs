/*
 * Uploads one person's pre-pregnancy data of one type to the national platform, one post per row
 * from dataList, and logs each reply. Each row's data JSON gets archiveId added before posting.
 * The reply code, the platform message or the exception text becomes the logged msg. All log
 * inserts run in one transaction, after an update that retires the earlier current rows.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using JDBGeneral;
using Newtonsoft.Json.Linq;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler
    {
        /// <summary>孕优国家平台接口地址(Web.config yqys_pt_url)</summary>
        public static string yqysPtUrl = ConfigurationManager.AppSettings["yqys_pt_url"] ?? "https://sc.egene.org.cn/api/";

        /// <summary>
        /// 一人一类孕优数据(proc_yqys_upload)上传到国家平台, 平台的回复记入 rz_yqys_unload(每人每类只留本次一条 zt=0)
        /// </summary>
        private void dataLoadYw(string type, string daid, string author)
        {
            // Collects the SQL for one transaction, which only runs if at least one row was
            // processed.
            ArrayList sqlList = new ArrayList();
            foreach (DataRow dr in dataList(type, daid, currentOperator.yhid).Rows)
            {
                JObject data = JObject.Parse(Convert.ToString(dr["data"]));
                data["archiveId"] = Convert.ToString(dr["archiveId"]);
                string msg;
                try
                {
                    JObject jo = JObject.Parse(PostHttps(yqysPtUrl + "busi/upload?type=" + type, data.ToString(), author ?? "", ""));
                    // A reply code of "200" is logged as success. Any other code logs the
                    // platform's msg field.
                    msg = Convert.ToString(jo["code"]) == "200" ? "上传成功" : Convert.ToString(jo["msg"]);
                }
                catch (Exception e)
                {
                    // A failed post is not rethrown, so the remaining rows still upload and this
                    // failure is logged.
                    msg = "上传失败:" + e.Message;
                }
                sqlList.Add("insert into " + DbHelper._FN + ".dbo.rz_yqys_unload(rzid,yhid,daid,lx,dxlb,msg,czyid,czsj,zt) values('" + JImportData.GetTableid(currentOperator.dwid) + "','"
                    + SqlValue(currentOperator.yhid) + "','" + SqlValue(daid) + "','" + SqlValue(type) + "','" + SqlValue(Convert.ToString(dr["dxlb"])) + "','" + SqlValue(msg) + "','"
                    + SqlValue(currentOperator.czyid) + "',getdate(),0)");
            }
            if (sqlList.Count > 0)
            {
                // Put at index 0 so the old zt=0 rows for this user, daid and type become zt=1
                // before the new inserts. Run afterwards, it would also retire the rows just
                // added.
                sqlList.Insert(0, "update " + DbHelper._FN + ".dbo.rz_yqys_unload set zt=1 where yhid='" + SqlValue(currentOperator.yhid) + "' and daid='" + SqlValue(daid) + "' and lx='" + SqlValue(type) + "' and zt=0");
                DbHelper.ExecuteSqlTran(sqlList);
            }
        }
    }
}
