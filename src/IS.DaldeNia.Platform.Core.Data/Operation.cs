/*
 * An inspectorate operation in which special product forms are issued and written off, with its
 * date, the nullable inspector and inspectorate, the issued forms and the spoiled forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using IS.DaldeNia.Platform.Common.Attributes;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Операция инспекции, в которой выдается и списывается спецпродукция
    /// </summary>
    [Summary("Операция")]
    public class Operation : InspectorateDomainObject, IInspectorIdNullableDomainObject, IInspectorateNullableDomainObject
    {
        /// <summary>
        /// ArchiveDate marks this date for code that looks the attribute up by type.
        /// </summary>
        [ArchiveDate]
        public DateTime? OperationDate { get; set; }

        /// <summary>
        /// A nullable id satisfies IInspectorIdNullableDomainObject, and the inherited
        /// Inspectorate_Id satisfies IInspectorateNullableDomainObject.
        /// </summary>
        public long? Inspector_Id { get; set; }

        [ForeignKey("Inspector_Id")]
        public Inspector Inspector { get; set; }

        [ForeignKey("Inspectorate_Id")]
        public Inspectorate Inspectorate { get; set; }

        /// <summary>
        /// Both collections start empty so new operations can add items without null checks;
        /// HashSet drops re-adding the same instance.
        /// </summary>
        public ICollection<OperationSpecialDocument> OperationSpecialDocument { get; set; } = new List<OperationSpecialDocument>();

        /// <summary>
        /// Испорченная спецпродукция (связь многие ко многим)
        /// </summary>
        public ICollection<SpecialDocument> SpoiledSpecialDocumentList { get; set; } = new HashSet<SpecialDocument>();
    }
}
