/*
 * Plain holder of four properties; xh is a byte, so it spans 0 to 255.
 */
using System;

namespace DataModels
{
    public class ExamCodeDetail
    {
        public string yzid { get; set; }
        public byte xh { get; set; }
        public string xmmc { get; set; }
        public string dw { get; set; }
    }
}
