using System;

namespace DataModels
{
    public class ExamOrderLabResult
    {
    }
}
