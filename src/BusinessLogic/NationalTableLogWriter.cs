/*
 * Operation log for sj_gtb_hqbj rows, with sjid as the record key.
 */
namespace BusinessLogic
{
    [LogTable("sj_gtb_hqbj", "sjid")]
    public class NationalTableLogWriter : LogWriter<NationalTableLogWriter>
    {
    }
}
