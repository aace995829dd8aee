/*
 * Holds three strings, dqid, dwid and mc, with no behavior.
 */
using System;

namespace DataModels
{
    public class OrganizationCode
    {
        public string dqid { get; set; }
        public string dwid { get; set; }
        public string mc { get; set; }
    }
}
