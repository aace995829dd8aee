/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_fybj_yzjl_yxjc and yxid.
 */
namespace BusinessLogic
{
    [LogTable("sj_fybj_yzjl_yxjc", "yxid")]
    public class bRzsjfybjyzjlyxjc : LogWriter<bRzsjfybjyzjlyxjc>
    {
    }
}
