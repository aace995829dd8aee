/*
 * Row model for the district table. arrdqid holds the comma-separated chain that
 * bDmxtglxzdq.GetDqid reduces to its last id.
 */
using System;

namespace DataModels
{
    public class AdminDistrict
    {
        public string arrdqid { get; set; }
        public string cun { get; set; }
        public string dqfhmc { get; set; }
        public string dqid { get; set; }
        public string sheng { get; set; }
        public string shi { get; set; }
        public string xian { get; set; }
        public string xiang { get; set; }
        public string xzdqid { get; set; }
    }
}
