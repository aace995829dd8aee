/*
 * Sends a notification to the resident app for a person identified by ID card number. Both public
 * senders pass a fixed title and one field of their model to Send. Send builds the JSON message
 * with the current time and posts it to the configured Url plus "/message".
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using DataModels;
using Newtonsoft.Json.Linq;

namespace AppOpenIFS
{
    /// <summary>
    /// 居民端 App 消息推送: 检查结果出来后通知本人(按身份证号)
    /// </summary>
    public static class OpenIFS
    {
        /// <summary>居民端平台地址(Web.config openifs_url)</summary>
        public static string Url = ConfigurationManager.AppSettings["openifs_url"];

        /// <summary>婚检结果(医学意见)通知</summary>
        public static bool hjMessageSend(string sfz_hm, string dwmc, FemaleHistoryRecord model)
        {
            // The message body is the record's yxyj field.
            return Send(sfz_hm, dwmc, "婚检结果", model.yxyj);
        }

        /// <summary>孕优评估报告通知</summary>
        public static bool yyMessageSend(string sfz_hm, string dwmc, AssessmentRecord model)
        {
            // The message body is the record's ysjy field.
            return Send(sfz_hm, dwmc, "孕优评估报告", model.ysjy);
        }

        private static bool Send(string sfz_hm, string dwmc, string title, string content)
        {
            // sendtime is the server's local time in 24-hour format.
            JObject message = new JObject { { "sfz_hm", sfz_hm }, { "dwmc", dwmc }, { "title", title }, { "content", content }, { "sendtime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.UploadString(Url.TrimEnd('/') + "/message", message.ToString());
                }
                return true;
            }
            catch (WebException)
            {
                // Only a WebException becomes false. Other exceptions, such as the one raised when
                // Url is unset, still propagate.
                return false;
            }
        }
    }
}
