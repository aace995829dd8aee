/*
 * The constructor accepts a request and an operator and keeps neither.
 */
using System.Web;
using DataModels;

namespace AppYcf
{
    /// <summary>
    /// 就诊的外院报告
    /// </summary>
    public class sj_fybj_jzjl_wybg
    {
        public sj_fybj_jzjl_wybg(HttpRequest res, loginCzy czy)
        {
        }
    }
}
