/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_ycf_ck_qxedj and etid.
 */
namespace BusinessLogic
{
    [LogTable("sj_ycf_ck_qxedj", "etid")]
    public class bRzsjycfckqxedj : LogWriter<bRzsjycfckqxedj>
    {
    }
}
