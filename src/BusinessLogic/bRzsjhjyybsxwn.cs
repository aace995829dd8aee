/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_hjyy_bsxwn and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_hjyy_bsxwn", "sjid")]
    public class bRzsjhjyybsxwn : LogWriter<bRzsjhjyybsxwn>
    {
    }
}
