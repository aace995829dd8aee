/*
 * Serves JSON by calling, through reflection, the PremaritalBasicHandler public method named by
 * the request's method parameter. Static methods must take exactly one HttpRequest. Instance
 * methods must return string, take no parameters and run on a new handler built per request.
 */
using System;
using System.Reflection;
using System.Web;
using App.MarriageExam;
using JGeneral;

namespace AppInterFace
{
    /// <summary>
    /// PremaritalBasicHandler.ashx: 按请求参数 method 调用处理类的同名公开方法, 写出其返回的字符串
    /// </summary>
    public class BzHandler : IHttpHandler
    {
        /// <summary>
        /// Returning true is possible because this class holds no fields between requests.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Set before the call, so the 400 reply also goes out as JSON.
            context.Response.ContentType = "application/json";
            context.Response.Write(Call(context.Request));
        }

        private static string Call(HttpRequest request)
        {
            string method = request["method"];
            MethodInfo m = string.IsNullOrEmpty(method) ? null : typeof(PremaritalBasicHandler).GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            // An empty or unknown name, or a signature that does not fit, gives a 400 reply
            // instead of an exception.
            if (m == null || (m.IsStatic ? m.GetParameters().Length != 1 || m.GetParameters()[0].ParameterType != typeof(HttpRequest) : m.ReturnType != typeof(string) || m.GetParameters().Length > 0))
            {
                return JString.CallBackCode(StatusCode._400, "没有方法" + method, "data", "");
            }
            try
            {
                if (m.IsStatic)
                {
                    // The return type of a static method is not checked, so Convert.ToString turns
                    // any result into the response text.
                    return Convert.ToString(m.Invoke(null, new object[] { request }));
                }
                return (string)m.Invoke(new PremaritalBasicHandler(request, null), null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the invoked method's own exception rather than the reflection wrapper.
                throw e.InnerException;
            }
        }
    }
}
