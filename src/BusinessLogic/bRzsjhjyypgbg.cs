/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_hjyy_pgbg and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_hjyy_pgbg", "sjid")]
    public class bRzsjhjyypgbg : LogWriter<bRzsjhjyypgbg>
    {
    }
}
