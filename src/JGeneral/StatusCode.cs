/*
 * Status codes kept as strings, the type that CallBackCode takes.
 */
namespace JGeneral
{
    /// <summary>
    /// 返回状态码
    /// </summary>
    public static class StatusCode
    {
        public const string _200 = "200";
        public const string _400 = "400";
    }
}
