/*
 * Plain holder of four strings; jg, like the others, is text, not a number.
 */
using System;

namespace DataModels
{
    public class ExamOrderLabResult
    {
        public string yzid { get; set; }
        public string xmmc { get; set; }
        public string jg { get; set; }
        public string dw { get; set; }
    }
}
