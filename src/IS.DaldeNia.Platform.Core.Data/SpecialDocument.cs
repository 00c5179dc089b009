/*
 * Single special product form with its number, its block and its state history.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Бланк спецпродукции
    /// </summary>
    public class SpecialDocument : DomainObject
    {
        public int Number { get; set; }

        public bool NoUsmt { get; set; }

        /// <summary>
        /// The block link is nullable, so a form may exist outside any block.
        /// </summary>
        public long? SpecialDocumentBlock_Id { get; set; }

        [ForeignKey("SpecialDocumentBlock_Id")]
        public SpecialDocumentBlock SpecialDocumentBlock { get; set; }

        /// <summary>
        /// States start as an empty list, ready for new entries.
        /// </summary>
        public ICollection<SpecialDocumentState> SpecialDocumentState { get; set; } = new List<SpecialDocumentState>();
    }
}
