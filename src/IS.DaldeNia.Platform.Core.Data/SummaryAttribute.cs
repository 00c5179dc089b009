/*
 * Class-level attribute that gives a record a name for user messages.
 */
using System;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Наименование записи для сообщений пользователю
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SummaryAttribute : Attribute
    {
        public SummaryAttribute(string summary)
        {
            Summary = summary;
        }

        /// <summary>
        /// The private setter means the constructor argument is the only source.
        /// </summary>
        public string Summary { get; private set; }
    }
}
