using System;

namespace JGeneral
{
    /// <summary>
    /// 页面 JSON 数据处理
    /// </summary>
    public static class JJson
    {
        /// <summary>
        /// 页面传来的 UTC/GMT 时间转本地时间
        /// </summary>
        public static DateTime utc2local(string s)
        {
            return JString.GMTToLocal(s);
        }
    }
}
