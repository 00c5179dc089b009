/*
 * Inspectorate with a numeric code, a required name and an address; Name and Address carry
 * ToUpper.
 */
using System.ComponentModel.DataAnnotations;
using IS.DaldeNia.Platform.Common.Attributes;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Инспекция. Областная инспекция имеет код 0
    /// </summary>
    [Summary("Инспекция")]
    public class Inspectorate : DomainObject
    {
        /// <summary>
        /// Per the summary, 0 marks the regional inspectorate; Program seeds 0 and 1.
        /// </summary>
        public int Code { get; set; }

        [Required(ErrorMessage = "Не заполнено наименование инспекции.")]
        [ToUpper]
        public string Name { get; set; }

        [ToUpper]
        public string Address { get; set; }
    }
}
