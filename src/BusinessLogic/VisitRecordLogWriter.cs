/*
 * Operation log for sj_fybj_jzjl rows, with jzid as the record key.
 */
namespace BusinessLogic
{
    [LogTable("sj_fybj_jzjl", "jzid")]
    public class VisitRecordLogWriter : LogWriter<VisitRecordLogWriter>
    {
    }
}
