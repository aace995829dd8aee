using DataModels;

namespace BusinessLogic
{
    /// <summary>
    /// 孕优国家平台上传日志
    /// </summary>
    [DbTable("_FN", "rz_yqys_unload", "rzid")]
    public class bRzyqysunload : DbTable<rz_yqys_unload, bRzyqysunload>
    {
    }
}
