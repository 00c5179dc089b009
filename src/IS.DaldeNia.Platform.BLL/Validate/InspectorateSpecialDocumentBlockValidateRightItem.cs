/*
 * Ownership check for InspectorateSpecialDocumentBlock items: a block belongs to the inspectorate
 * of the inspector who issued its waybill. Each missing link (item type, waybill, IssueInspector,
 * inspectorate id) throws with its own message; only a complete chain yields true or false.
 */
using System;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class InspectorateSpecialDocumentBlockValidateRightItem : ICheckRightItem
    {
        public string GetErrorMessage()
        {
            return "Редактирование, удаление записей и операций других инспекций запрещено.";
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            itemInspectorate_Id = null;
            var isdb = item as InspectorateSpecialDocumentBlock;
            if (isdb == null)
            {
                throw new Exception("Объект не является блоком выдачи для спецпродукции.");
            }
            if (isdb.InspectorateReceiptInvoiceWaybill == null)
            {
                throw new Exception("Не указана районная накладная или накладная выдачи в район.");
            }
            if (isdb.InspectorateReceiptInvoiceWaybill.IssueInspector == null)
            {
                throw new Exception("Не указан инспектор, выдавший накладную.");
            }
            if (isdb.InspectorateReceiptInvoiceWaybill.IssueInspector.Inspectorate_Id == null)
            {
                throw new Exception("Не указана инспекция к которой принадлежит инспектор, выдавший накладную.");
            }
            // The inspector argument is not checked, so a null inspector fails here; the out id
            // stays null.
            return (inspector.Inspectorate_Id == isdb.InspectorateReceiptInvoiceWaybill.IssueInspector.Inspectorate_Id);
        }


    }
}
