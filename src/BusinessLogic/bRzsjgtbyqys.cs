/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_gtb_yqys and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_gtb_yqys", "sjid")]
    public class bRzsjgtbyqys : LogWriter<bRzsjgtbyqys>
    {
    }
}
