/*
 * Values that mean empty in model fields: a null date is DateTime.MinValue, which SqlValue.Literal
 * writes as SQL null, and the numeric fields use 0.
 */
using System;

namespace eroStandComm
{
    /// <summary>
    /// 模型字段的空值
    /// </summary>
    public static class DefaultValue
    {
        public static readonly DateTime DefaultValueForNullDate = DateTime.MinValue;
        public static readonly byte DefaultValueForByte = 0;
        public static readonly int DefaultValueForInt = 0;
        public static readonly decimal DefaultValueForDecimal = 0;
    }
}
