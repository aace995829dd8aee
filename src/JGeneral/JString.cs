/*
 * Helpers for the page layer that build JSON response texts and grid pages, and convert browser
 * date strings, base64 images, region codes and pinyin initials. The grid builders hand their
 * tables to JsonHelper, so dates in rows come out as yyyy-MM-dd HH:mm:ss. An empty date is
 * DefaultValueForNullDate, both when a date is parsed here and when an age is computed.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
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
        public static string CallBackCode(this string code, string msg, string name, string json)
        {
            // code and msg are quoted and escaped, but name and json are inserted raw, so json
            // must already be valid JSON; an empty json gives "".
            return "{\"code\":" + JsonConvert.ToString(code) + ",\"msg\":" + JsonConvert.ToString(msg ?? "") + ",\"" + name + "\":" + (string.IsNullOrEmpty(json) ? "\"\"" : json) + "}";
        }

        /// <summary>
        /// 去掉会破坏返回结果的字符
        /// </summary>
        public static string ReplaceAll(this string s)
        {
            return s == null ? "" : s.Replace("\r", " ").Replace("\n", " ").Replace("\"", "'");
        }

        /// <summary>
        /// 地区号(或由省到本级的地区链的末级)去掉末尾补零的级别, 供 like 'dqid%' 检索
        /// </summary>
        public static string ShorDqid(string dqid)
        {
            dqid = BusinessLogic.bDmxtglxzdq.GetDqid(dqid);
            if (string.IsNullOrEmpty(dqid))
            {
                return dqid;
            }
            // The shortest prefix whose remainder is all zeros wins: 330100000000 gives 3301 and
            // 330102001000 gives 330102001, and a code of two characters or fewer comes back
            // whole.
            foreach (int len in new[] { 2, 4, 6, 9 })
            {
                if (dqid.Length > len && dqid.Substring(len).Trim('0').Length == 0)
                {
                    return dqid.Substring(0, len);
                }
            }
            return dqid;
        }

        public static string boolToCzfs(this bool isAdd)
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
                // The offset +0800 becomes +08:00 for the zzz pattern, and the instant is
                // converted to the server's zone, so the same moment sent from any browser zone
                // gives the same local time.
                DateTimeOffset d = DateTimeOffset.ParseExact(m.Groups[1].Value + " " + m.Groups[2].Value.Insert(3, ":"), "MMM d yyyy HH:mm:ss zzz", CultureInfo.InvariantCulture);
                return d.LocalDateTime;
            }
            // Other text goes to DateTime.Parse, which throws FormatException when it cannot read
            // it.
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 分页结果 {"total":..,"rows":[..]}: 第一张表为当页数据, 第二张表为总数
        /// </summary>
        public static string DataSetToDataGrid(DataSet ds)
        {
            // A second table supplies the total over all pages in its first cell; without one, the
            // total is this page's row count.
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

        /// <summary>
        /// base64 图片(可带 data:image/..;base64, 前缀)存为网站 upload/folderName 下的 id.png, 返回其访问地址; 无图片时返回空串
        /// </summary>
        public static string Base64toHttpUrl(HttpRequest request, string base64, string id, string folderName)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return "";
            }
            string dir = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "upload", folderName);
            Directory.CreateDirectory(dir);
            // Text up to the first comma is dropped, which removes a data: header; with no comma
            // the whole text is decoded. An existing file with that id is overwritten.
            File.WriteAllBytes(Path.Combine(dir, id + ".png"), Convert.FromBase64String(base64.Substring(base64.IndexOf(',') + 1)));
            return request.Url.GetLeftPart(UriPartial.Authority) + (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + "/upload/" + folderName + "/" + id + ".png";
        }

        /// <summary>
        /// 操作员级别(1省 2市 3区县 4乡镇 5村)对应的辖区地区编码
        /// </summary>
        public static string GetDqid_xq(int czyjb, string dqid)
        {
            int[] len = { 0, 2, 4, 6, 9, 12 };
            // For level 2 and 330102001000, the first 4 characters 3301 are kept and padded to
            // 330100000000; other levels keep all 12 characters, and a code no longer than n is
            // returned unpadded.
            int n = czyjb < 1 || czyjb > 5 ? 12 : len[czyjb];
            dqid = dqid ?? "";
            return dqid.Length <= n ? dqid : dqid.Substring(0, n).PadRight(12, '0');
        }

        /// <summary>
        /// 汉字拼音首字母(其他字符原样)
        /// </summary>
        public static string GetChineseSpell(this string s)
        {
            int[] areas = { 1601, 1637, 1833, 2078, 2274, 2302, 2433, 2594, 2787, 3106, 3212, 3472, 3635, 3722, 3730, 3858, 4027, 4086, 4390, 4558, 4684, 4925, 5249, 5590 };
            string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                byte[] b = gb.GetBytes(c.ToString());
                // A two-byte GB2312 character becomes an area-position code, e.g. bytes 176 and
                // 161 give 16*100+1 = 1601; any other character gets 0.
                int code = b.Length == 2 ? (b[0] - 160) * 100 + b[1] - 160 : 0;
                // i is the index of the last range start not above code; letters lacks I, U and V,
                // and the final 5590 in areas only bounds the check below.
                int i = Array.FindLastIndex(areas, a => code >= a);
                sb.Append(code >= 1601 && code < 5590 && i < letters.Length ? letters[i] : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 孕周/年龄/月龄: lx 为 "nl" 时按出生日期算到 rq 的周岁; text 为显示值, zs 为整数值, bz 为单位
        /// </summary>
        public static void GetYzNlYl(string lx, DateTime csrq, DateTime rq, out string text, out int zs, out string bz)
        {
            text = string.Empty;
            zs = 0;
            bz = string.Empty;
            if (lx == "nl" && csrq != eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                // One year is taken off when rq falls before the birthday in its own year: birth
                // on day 10 of month 5 and rq on day 9 of month 5 ten years later give 9.
                zs = rq.Year - csrq.Year - (rq.Month < csrq.Month || (rq.Month == csrq.Month && rq.Day < csrq.Day) ? 1 : 0);
                bz = "岁";
                text = zs.ToString();
            }
        }
    }
}
