/*
 * Empty LogWriter subclass whose LogTable attribute gives dm_xtgl_fxyszd and fxid.
 */
namespace BusinessLogic
{
    [LogTable("dm_xtgl_fxyszd", "fxid")]
    public class bRzdmxtglfxyszd : LogWriter<bRzdmxtglfxyszd>
    {
    }
}
