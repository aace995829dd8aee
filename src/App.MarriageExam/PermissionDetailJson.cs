using Newtonsoft.Json;

namespace App.MarriageExam
{
    /// <summary>
    /// 缺陷儿登记明细(页面传来的一项)
    /// </summary>
    public class PermissionDetailJson
    {
        [JsonProperty("sjid")]
        public string RecordId { get; set; }

        [JsonProperty("zdxm")]
        public string FieldItem { get; set; }

        [JsonProperty("zdxm_mx")]
        public string FieldItemDetail { get; set; }
    }
}
