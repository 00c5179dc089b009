using System;

namespace IS.DaldeNia.Platform.Common.Attributes
{
    /// <summary>
    /// Поле с датой, по которой запись попадает в архив
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ArchiveDateAttribute : Attribute
    {
    }
}
