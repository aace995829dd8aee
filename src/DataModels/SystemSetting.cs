/*
 * Holds only the string dqz, null until assigned.
 */
using System;

namespace DataModels
{
    public class SystemSetting
    {
        public string dqz { get; set; }
    }
}
