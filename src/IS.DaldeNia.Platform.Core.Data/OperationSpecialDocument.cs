/*
 * One special product entry of an operation, pointing to its operation and optionally to a
 * concrete form.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Спецпродукция, выданная в операции
    /// </summary>
    public class OperationSpecialDocument : DomainObject
    {
        public long? Operation_Id { get; set; }

        [ForeignKey("Operation_Id")]
        public Operation Operation { get; set; }

        /// <summary>
        /// The type is kept as a bare id with no navigation property.
        /// </summary>
        public long? SpecialDocumentType_Id { get; set; }

        public long? SpecialDocument_Id { get; set; }

        [ForeignKey("SpecialDocument_Id")]
        public SpecialDocument SpecialDocument { get; set; }

        /// <summary>
        /// HasSpecialDocument is stored separately from the nullable SpecialDocument_Id.
        /// </summary>
        public bool HasSpecialDocument { get; set; }

        public long? OperationSpecialDocumentPurpose_Id { get; set; }
    }
}
