/*
 * Holds just two strings, fmfs and fmyz, both null until set.
 */
using System;

namespace DataModels
{
    public class ScreeningFamilyRecord
    {
        public string fmfs { get; set; }
        public string fmyz { get; set; }
    }
}
