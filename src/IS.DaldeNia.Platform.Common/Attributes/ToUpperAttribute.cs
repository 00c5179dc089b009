using System;

namespace IS.DaldeNia.Platform.Common.Attributes
{
    /// <summary>
    /// Строковое поле сохраняется в верхнем регистре
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ToUpperAttribute : Attribute
    {
    }
}
