using System;

namespace DataModels
{
    public class I_Patiens
    {
    }
}
