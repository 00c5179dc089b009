/*
 * Stores one inspector's saved column layout for a grid identified by controller name, as a JSON
 * array of ParamDeserialize in Value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data.Domain
{
    /// <summary>
    /// Сохраненные настройки колонок грида инспектора
    /// </summary>
    [Summary("Настройки колонок")]
    public class TableSavedParamColums : DomainObject, IInspectorIdDomainObject, IInspectorObjectDomainObject
    {
        /// <summary>
        /// Required is checked by data-annotation validation before saving.
        /// </summary>
        [Required(ErrorMessage = "Не заполнено имя контроллера.")]
        public string ControllerName { get; set; }

        /// <summary>
        /// The id is non-nullable, so each row belongs to exactly one inspector.
        /// </summary>
        public long Inspector_Id { get; set; }

        [ForeignKey("Inspector_Id")]
        public Inspector Inspector { get; set; }

        /// <summary>
        /// JSON-массив ParamDeserialize
        /// </summary>
        public string Value { get; set; }
    }
}
