/*
 * Empty LogWriter subclass whose LogTable attribute gives dm_xtgl_fxyszd_xm_mx and mxid.
 */
namespace BusinessLogic
{
    [LogTable("dm_xtgl_fxyszd_xm_mx", "mxid")]
    public class bRzdmxtglfxyszdxmmx : LogWriter<bRzdmxtglfxyszdxmmx>
    {
    }
}
