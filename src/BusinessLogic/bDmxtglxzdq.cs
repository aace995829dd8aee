/*
 * The district table class, plus a helper that reduces a district chain to its last id.
 */
using DataModels;

namespace BusinessLogic
{
    /// <summary>
    /// 行政地区
    /// </summary>
    [DbTable("_DM", "dm_xtgl_xzdq", "yhid", "dqid")]
    public class bDmxtglxzdq : DbTable<AdminDistrict, bDmxtglxzdq>
    {
        /// <summary>
        /// 地区链(逗号分隔, 由省到本级)的末级地区号
        /// </summary>
        public static string GetDqid(string arrdqid)
        {
            if (string.IsNullOrEmpty(arrdqid))
            {
                return arrdqid;
            }
            // Outer commas are trimmed first, so ",a,b,c," gives "c". A null or empty chain is
            // returned unchanged.
            string[] ids = arrdqid.Trim(',').Split(',');
            return ids[ids.Length - 1];
        }
    }
}
