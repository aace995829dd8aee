/*
 * Empty LogWriter subclass whose LogTable attribute gives dm_xtgl_fxyszd_xm and zdxmid.
 */
namespace BusinessLogic
{
    [LogTable("dm_xtgl_fxyszd_xm", "zdxmid")]
    public class bRzdmxtglfxyszdxm : LogWriter<bRzdmxtglfxyszdxm>
    {
    }
}
