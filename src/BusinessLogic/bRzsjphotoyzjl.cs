/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_photo_yzjl and dybid.
 */
namespace BusinessLogic
{
    [LogTable("sj_photo_yzjl", "dybid")]
    public class bRzsjphotoyzjl : LogWriter<bRzsjphotoyzjl>
    {
    }
}
