/*
 * Holds only the string xm, which is null on a new instance.
 */
using System;

namespace DataModels
{
    public class StaffCode
    {
        public string xm { get; set; }
    }
}
