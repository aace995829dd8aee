/*
 * Empty LogWriter subclass whose LogTable attribute gives sj_sign_img and signid.
 */
namespace BusinessLogic
{
    [LogTable("sj_sign_img", "signid")]
    public class bRzsjsignimg : LogWriter<bRzsjsignimg>
    {
    }
}
