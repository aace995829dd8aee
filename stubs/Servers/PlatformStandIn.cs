// Stand-in for the national pre-pregnancy eugenics platform (孕优国家平台) under /platform/api/:
// GET captcha issues a captcha (key and picture); POST auth checks captcha (once) and account and
// gives a token; POST busi/upload?type=KIND keeps what a holder of a token uploads, with its kind,
// and refuses it without a valid token; GET uploads lists what it keeps.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class PlatformStandIn
    {
        /// <summary>The platform's account: user name and password.</summary>
        public const string Username = "yqys01", Password = "123456";

        /// <summary>Captchas issued and not yet used: key to code.</summary>
        public static readonly Dictionary<string, string> Captchas = new Dictionary<string, string>();
        public static readonly HashSet<string> Tokens = new HashSet<string>();
        public static readonly List<JObject> Uploads = new List<JObject>();
        private static readonly Random Rnd = new Random();

        public static void Register()
        {
            StandInServer.Map("/platform/api/captcha", (request, body) =>
            {
                string key = Guid.NewGuid().ToString("N"), code;
                lock (Captchas)
                {
                    code = Rnd.Next(1000, 10000).ToString();
                    Captchas[key] = code;
                }
                string svg = "<svg xmlns='http://www.w3.org/2000/svg' width='80' height='30'><text x='10' y='22'>" + code + "</text></svg>";
                return Answer(200, "", new JObject { { "captchaKey", key }, { "img", "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg)) } });
            });
            StandInServer.Map("/platform/api/auth", (request, body) =>
            {
                JObject login = JObject.Parse(body);
                string code;
                lock (Captchas)
                {
                    string key = (string)login["captchaKey"] ?? "";
                    if (!Captchas.TryGetValue(key, out code) || code != (string)login["captchaCode"])
                    {
                        return Answer(400, "验证码错误", null);
                    }
                    Captchas.Remove(key);
                }
                if ((string)login["username"] != Username || (string)login["password"] != Password)
                {
                    return Answer(400, "用户名或密码错误", null);
                }
                string token = "Bearer " + Guid.NewGuid().ToString("N");
                lock (Tokens)
                {
                    Tokens.Add(token);
                }
                return Answer(200, "登录成功", new JObject { { "token", token } });
            });
            StandInServer.Map("/platform/api/busi/upload", (request, body) =>
            {
                lock (Tokens)
                {
                    if (!Tokens.Contains(request.Headers["Authorization"] ?? ""))
                    {
                        return Answer(401, "未登录或登录已过期", null);
                    }
                }
                lock (Uploads)
                {
                    Uploads.Add(new JObject { { "type", request.QueryString["type"] }, { "data", JObject.Parse(body) } });
                }
                return Answer(200, "上传成功", null);
            });
            StandInServer.Map("/platform/api/uploads", (request, body) =>
            {
                lock (Uploads)
                {
                    return JsonConvert.SerializeObject(Uploads);
                }
            });
        }

        private static string Answer(int code, string msg, JObject data)
        {
            return new JObject { { "code", code }, { "msg", msg }, { "data", data } }.ToString(Formatting.None);
        }
    }
}
