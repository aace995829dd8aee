/*
 * Holds only the string mc, which is null on a new instance.
 */
using System;

namespace DataModels
{
    public class DepartmentInfo
    {
        public string mc { get; set; }
    }
}
