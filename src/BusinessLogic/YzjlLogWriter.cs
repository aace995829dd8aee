/*
 * Operation log for sj_fybj_yzjl rows, with sjid as the record key.
 */
namespace BusinessLogic
{
    [LogTable("sj_fybj_yzjl", "sjid")]
    public class YzjlLogWriter : LogWriter<YzjlLogWriter>
    {
    }
}
