using System;

namespace DataModels
{
    public class ExamImagingItem
    {
        public bool img { get; set; }
    }
}
