/*
 * Block of special product forms numbered StartNumber to EndNumber, with price, series, subtype
 * and the regional receipt waybill it arrived on.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Блок бланков спецпродукции с номерами от StartNumber до EndNumber
    /// </summary>
    [Summary("Блок спецпродукции")]
    public class SpecialDocumentBlock : DomainObject
    {
        /// <summary>
        /// Both range ends are nullable, so code reading the range must handle a missing bound.
        /// </summary>
        public int? StartNumber { get; set; }

        public int? EndNumber { get; set; }

        public decimal? Price { get; set; }

        public string Serie { get; set; }

        public long? Subtype_Id { get; set; }

        [ForeignKey("Subtype_Id")]
        public SpecialDocumentSubtype Subtype { get; set; }

        /// <summary>
        /// Forms start as an empty list, so a new block can collect forms straight away.
        /// </summary>
        public ICollection<SpecialDocument> SpecialDocument { get; set; } = new List<SpecialDocument>();

        /// <summary>
        /// This flag is stored with the block, separate from the waybill link below.
        /// </summary>
        public bool IsCreatedInInspectorate { get; set; }

        public long? RegionReceiptInvoiceWaybill_Id { get; set; }

        [ForeignKey("RegionReceiptInvoiceWaybill_Id")]
        public RegionReceiptInvoiceWaybill RegionReceiptInvoiceWaybill { get; set; }
    }
}
