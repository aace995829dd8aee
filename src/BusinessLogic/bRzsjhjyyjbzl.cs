/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_hjyy_jbzl and daid.
 */
namespace BusinessLogic
{
    [LogTable("sj_hjyy_jbzl", "daid")]
    public class bRzsjhjyyjbzl : LogWriter<bRzsjhjyyjbzl>
    {
    }
}
