/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_hjyy_zysfdj and sjid.
 */
namespace BusinessLogic
{
    [LogTable("sj_hjyy_zysfdj", "sjid")]
    public class bRzsjhjyyzysfdj : LogWriter<bRzsjhjyyzysfdj>
    {
    }
}
