/*
 * Holds only the string img, null until assigned, with no behavior.
 */
using System;

namespace DataModels
{
    public class ExamImagingItem
    {
        public string img { get; set; }
    }
}
