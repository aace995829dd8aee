namespace BusinessLogic
{
    [LogTable("sj_fybj_yzjl", "yzid")]
    public class YzjlLogWriter : LogWriter<YzjlLogWriter>
    {
    }
}
