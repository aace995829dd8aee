/*
 * Five string properties only, named the same as on ExamOrder, with no dates, flags or counts.
 */
using System;

namespace DataModels
{
    public class ExamOrderReportView
    {
        public string jzid { get; set; }
        public string process { get; set; }
        public string yzfl { get; set; }
        public string yzid { get; set; }
        public string yzmc { get; set; }
    }
}
