/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_hjyy_bsxwv and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_hjyy_bsxwv", "sjid")]
    public class bRzsjhjyybsxwv : LogWriter<bRzsjhjyybsxwv>
    {
    }
}
