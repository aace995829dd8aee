/*
 * Empty LogWriter subclass whose LogTable attribute gives dm_xtgl_jkzd and zdid.
 */
namespace BusinessLogic
{
    [LogTable("dm_xtgl_jkzd", "zdid")]
    public class bRzdmxtgljkzd : LogWriter<bRzdmxtgljkzd>
    {
    }
}
