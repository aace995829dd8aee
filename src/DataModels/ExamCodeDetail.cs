using System;

namespace DataModels
{
    public class ExamCodeDetail
    {
    }
}
