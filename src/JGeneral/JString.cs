using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace JGeneral
{
    /// <summary>
    /// 字符串与返回结果处理
    /// </summary>
    public static class JString
    {
        /// <summary>
        /// 返回结果: {"code":..,"msg":..,"data":..}; data 为空时返回空串
        /// </summary>
        public static string CallBackCode(string code, string msg, string name, string json)
        {
            return "{\"code\":" + JsonConvert.ToString(code) + ",\"msg\":" + JsonConvert.ToString(msg ?? "") + ",\"" + name + "\":" + (string.IsNullOrEmpty(json) ? "\"\"" : json) + "}";
        }

        /// <summary>
        /// 去掉会破坏返回结果的字符
        /// </summary>
        public static string ReplaceAll(string s)
        {
            return s == null ? "" : s.Replace("\r", " ").Replace("\n", " ").Replace("\"", "'");
        }

        /// <summary>
        /// 地区号(或由省到本级的地区链的末级)去掉末尾补零的级别, 供 like 'dqid%' 检索
        /// </summary>
        public static string ShorDqid(string dqid)
        {
            if (string.IsNullOrEmpty(dqid))
            {
                return dqid;
            }
            string[] ids = dqid.Trim(',').Split(',');
            dqid = ids[ids.Length - 1];
            foreach (int len in new[] { 2, 4, 6, 9 })
            {
                if (dqid.Length > len && dqid.Substring(len).Trim('0').Length == 0)
                {
                    return dqid.Substring(0, len);
                }
            }
            return dqid;
        }

        public static string boolToCzfs(bool isAdd)
        {
            return isAdd ? "add" : "edit";
        }

        /// <summary>
        /// 页面传来的时间(含 GMT 格式)转本地时间; 空值为 DefaultValueForNullDate
        /// </summary>
        public static DateTime GMTToLocal(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
            {
                return eroStandComm.DefaultValue.DefaultValueForNullDate;
            }
            Match m = Regex.Match(s, @"^\w{3} (\w{3} \d{1,2} \d{4} \d{2}:\d{2}:\d{2}) GMT([+-]\d{4})");
            if (m.Success)
            {
                DateTimeOffset d = DateTimeOffset.ParseExact(m.Groups[1].Value + " " + m.Groups[2].Value.Insert(3, ":"), "MMM d yyyy HH:mm:ss zzz", CultureInfo.InvariantCulture);
                return d.LocalDateTime;
            }
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 分页结果 {"total":..,"rows":[..]}: 第一张表为当页数据, 第二张表为总数
        /// </summary>
        public static string DataSetToDataGrid(DataSet ds)
        {
            int total = ds.Tables.Count > 1 ? Convert.ToInt32(ds.Tables[1].Rows[0][0]) : ds.Tables[0].Rows.Count;
            return "{\"total\":" + total + ",\"rows\":" + DataTableToJson(ds.Tables[0]) + "}";
        }

        public static string DataTableToDataGrid(DataTable dt)
        {
            return "{\"total\":" + dt.Rows.Count + ",\"rows\":" + DataTableToJson(dt) + "}";
        }

        public static string DataTableToJson(DataTable dt)
        {
            return JsonHelper.SerializeObject(dt);
        }
    }
}
