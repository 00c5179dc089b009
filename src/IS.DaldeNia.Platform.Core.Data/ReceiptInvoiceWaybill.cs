using System;
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Областная приходная накладная
    /// </summary>
    public class RegionReceiptInvoiceWaybill : DomainObject
    {
        public string Number { get; set; }

        public DateTime? DocumentDate { get; set; }
    }

    /// <summary>
    /// Районная накладная или накладная выдачи в район
    /// </summary>
    public class InspectorateReceiptInvoiceWaybill : DomainObject
    {
        public Inspector Inspector { get; set; }

        /// <summary>
        /// Инспектор, выдавший накладную
        /// </summary>
        public Inspector IssueInspector { get; set; }

        public ICollection<InspectorateSpecialDocumentBlock> InspectorateSpecialDocumentBlock { get; set; } = new List<InspectorateSpecialDocumentBlock>();
    }

    /// <summary>
    /// Блок спецпродукции в районной накладной
    /// </summary>
    public class InspectorateSpecialDocumentBlock : DomainObject
    {
        public SpecialDocumentBlock SpecialDocumentBlock { get; set; }

        public InspectorateReceiptInvoiceWaybill InspectorateReceiptInvoiceWaybill { get; set; }
    }
}
