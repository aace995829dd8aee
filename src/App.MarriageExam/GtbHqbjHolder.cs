/*
 * Pairs one national-table row with the shared log context, so both travel together as a single
 * object.
 */
using AppInterFace;
using DataModels;

namespace App.MarriageExam
{
    public partial class PremaritalBasicHandler : BzInterFace
    {
        /// <summary>
        /// 婚检国统表日志任务: 所记的国统表行
        /// </summary>
        private sealed partial class GtbHqbjHolder
        {
            public NationalTableRecord HqbjRecord;
            public MarriageCheckContext Owner;
        }
    }
}
