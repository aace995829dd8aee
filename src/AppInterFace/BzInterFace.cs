using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using DataModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppInterFace
{
    /// <summary>
    /// 业务处理类的基类: 与医院 HIS 的接口
    /// </summary>
    public class BzInterFace
    {
        /// <summary>HIS 接口地址(Web.config his_url)</summary>
        public static string HisUrl = ConfigurationManager.AppSettings["his_url"];

        /// <summary>
        /// HIS 挂号病人列表: 条件为 [{paramename, paramevalue}](科室 DepartmentsName, 挂号时间 RegisterTime1..RegisterTime2)
        /// </summary>
        public List<I_Patiens> BZ_IO_PatienList(loginCzy czy, JArray ja)
        {
            return JsonConvert.DeserializeObject<List<I_Patiens>>(HisPost("patient/list", ja.ToString()));
        }

        private static string HisPost(string path, string body)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(HisUrl.TrimEnd('/') + "/" + path, body);
            }
        }
    }
}
