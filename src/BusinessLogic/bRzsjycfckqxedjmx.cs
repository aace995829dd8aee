/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_ycf_ck_qxedj_mx and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_ycf_ck_qxedj_mx", "sjid")]
    public class bRzsjycfckqxedjmx : LogWriter<bRzsjycfckqxedjmx>
    {
    }
}
