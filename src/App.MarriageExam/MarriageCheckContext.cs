/*
 * Holds the log SQL statement list and the handler instance that the background national-table
 * logging tasks share.
 */
using System.Collections;
using AppInterFace;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 国统表后台日志任务共用: 日志语句与处理类
        /// </summary>
        private sealed class MarriageCheckContext
        {
            public ArrayList ListRz;
            public PremaritalBasicHandler Owner;
        }
    }
}
