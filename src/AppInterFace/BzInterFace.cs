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

        /// <summary>
        /// HIS 开单: 登记病人并挂号(姓名、性别、身份证号、地址、出生日期、民族、科室、医生、类型),
        /// 返回 {statusCode, message, patientId, ghid}
        /// </summary>
        public string BZ_IO_hydkd(loginCzy czy, Dictionary<string, string> dic, ref string msg)
        {
            return HisPost("order/register", JsonConvert.SerializeObject(dic));
        }

        /// <summary>
        /// HIS 申请开单(检验 lisList、检查 pacsList), 返回 {code, message, data:{registerNumber, visitNumber, patientId, orderList}}, code 为 0 时成功
        /// </summary>
        public static string BZ_IO_hydkdYh(loginCzy czy, JObject jy, ref string msg)
        {
            return HisPost("order/apply", jy.ToString());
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
