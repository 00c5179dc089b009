/*
 * Ownership check for InspectorateReceiptInvoiceWaybill items, driven by a boolean option. With
 * the option set, the waybill's IssueInspector must share the caller's inspectorate and no block
 * may be marked IsCreatedInInspectorate. With the option cleared, the waybill's Inspector must
 * match and every block must be marked IsCreatedInInspectorate. Missing input throws instead of
 * returning false, and the out id is always null.
 */
using System;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.Interface;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class InspectorateReceiptInvoiceWaybillValidateRightItem : ICheckRightItem
    {
        private readonly IGetOption _iGetOption;
        private readonly long _optionType_Id;

        private InspectorateReceiptInvoiceWaybillValidateRightItem()
        {
        }

        public InspectorateReceiptInvoiceWaybillValidateRightItem(IGetOption iGetOption, long optionType_Id)
        {
            _iGetOption = iGetOption;
            _optionType_Id = optionType_Id;
        }

        public string GetErrorMessage()
        {
            return "Редактирование, удаление записей и операций других инспекций запрещено.";
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            var result = false;
            itemInspectorate_Id = null;
            var isMain = _iGetOption.GetOptionBoolean(_optionType_Id);
            // The casts below go through object because T has no constraint.
            if ((!(item is InspectorateReceiptInvoiceWaybill)))
            {
                throw new Exception("Объект не является районной накладной или накладной выдачи в район.");
            }
            if (((InspectorateReceiptInvoiceWaybill)(object)item).InspectorateSpecialDocumentBlock == null || ((InspectorateReceiptInvoiceWaybill)(object)item).InspectorateSpecialDocumentBlock.Count == 0)
            {
                throw new Exception("Не указан блок выдачи для спецпродукции для проверки прав");
            }
            // Only the first entry's SpecialDocumentBlock is tested for null here.
            if (((InspectorateReceiptInvoiceWaybill)(object)item).InspectorateSpecialDocumentBlock.First().SpecialDocumentBlock == null)
            {
                throw new Exception("Не указан блок для спецпродукции для проверки прав");
            }
            // waybillInspector is not null-checked, so a missing inspector raises a
            // NullReferenceException at the comparison.
            var waybillInspector = ((isMain)?((InspectorateReceiptInvoiceWaybill)(object)item).IssueInspector:((InspectorateReceiptInvoiceWaybill)(object)item).Inspector);

            result = inspector.Inspectorate_Id == waybillInspector.Inspectorate_Id;
            // Example: with the option set, equal inspectorates and blocks flagged false and false
            // give true; one block flagged true turns the result to false.
            if (result)
            {
                if (isMain)
                {
                    if (((InspectorateReceiptInvoiceWaybill)(object)item).InspectorateSpecialDocumentBlock.Any(x => x.SpecialDocumentBlock.IsCreatedInInspectorate))
                    { 
                        result = false;
                    }
                }
                else
                {
                    if (((InspectorateReceiptInvoiceWaybill)(object)item).InspectorateSpecialDocumentBlock.Any(x => x.SpecialDocumentBlock.IsCreatedInInspectorate == false))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
