using System;

namespace DataModels
{
    public class DepartmentInfo
    {
    }
}
