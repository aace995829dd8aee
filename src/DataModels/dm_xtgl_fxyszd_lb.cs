/*
 * Five properties: four strings and the bool sd, which is false until set.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_fxyszd_lb
    {
        public string bzjb { get; set; }
        public string fzlb { get; set; }
        public string lb { get; set; }
        public bool sd { get; set; }
        public string zdlbid { get; set; }
    }
}
