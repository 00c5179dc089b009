/*
 * Default inspectorate-ownership check: it finds which inspectorate an item belongs to and grants
 * the change only when that matches the inspector's Inspectorate_Id. The item's inspectorate is
 * found through a chain of type tests in a fixed order, and the first branch whose type and null
 * conditions match wins. The id found is also handed back through the out parameter.
 */
using System;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;


namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class BaseValidateRightItem : ICheckRightItem
    {
        public string GetErrorMessage()
        {
            return "Редактирование, удаление записей и операций других инспекций запрещено.";
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            if (inspector == null)
                throw new Exception("Parameter 'inspector' can't be null");

            // An inspector without an Inspectorate_Id is an error, not a denial.
            if (!inspector.Inspectorate_Id.HasValue)
                throw new Exception("Inspectorate of inspector can't be null");

            itemInspectorate_Id = null;
            //Item наследник Interface IInspectorateDomainObject
            if (item is IInspectorateDomainObject)
            {
                // This branch takes Inspectorate_Id even when it is null, which yields false
                // without trying the branches below.
                itemInspectorate_Id = (item as IInspectorateDomainObject).Inspectorate_Id;
            }

            //Item наследник Interface IInspectorateObjectDomainObject
            else if (item is IInspectorateObjectDomainObject 
                && (item as IInspectorateObjectDomainObject).Inspectorate != null)
            {
                itemInspectorate_Id = (item as IInspectorateObjectDomainObject).Inspectorate.Id;
            }

            //Item наследник Interface IInspectorObjectDomainObject
            else if (item is IInspectorObjectDomainObject
                && (item as IInspectorObjectDomainObject).Inspector != null)
            {
                itemInspectorate_Id = (item as IInspectorObjectDomainObject).Inspector.Inspectorate_Id;
            }

            //Item наследник InspectorateDomainObject
            else if(item is InspectorateDomainObject && (item as InspectorateDomainObject).Inspectorate_Id != null)
            {
                itemInspectorate_Id = (item as InspectorateDomainObject).Inspectorate_Id;
            }


            //Item наследник IInspectorateNullableDomainObject
            else if (item is IInspectorateNullableDomainObject && (item as IInspectorateNullableDomainObject).Inspectorate_Id != null)
            {
                itemInspectorate_Id = (item as IInspectorateNullableDomainObject).Inspectorate_Id;
            }


            else if (item is IInspectorateIntDomainObject)
            { 
                // Here the item carries an inspectorate code rather than an id. When the item's
                // code equals the inspector's Inspectorate.Code (for example 5 and 5), the
                // inspector's Inspectorate.Id becomes the item's id, and the result depends on
                // whether it equals Inspectorate_Id. Codes 5 and 6 leave the id null.
                if (((IInspectorateIntDomainObject)item).Inspectorate != null && inspector.Inspectorate != null)
                {
                    if (inspector.Inspectorate.Code == ((IInspectorateIntDomainObject)item).Inspectorate)
                    {
                        itemInspectorate_Id = inspector.Inspectorate.Id;
                    }
                }
            }

            // Items of none of these types, or with no inspectorate that can be resolved, are
            // denied.
            if (itemInspectorate_Id != null && (inspector.Inspectorate_Id == itemInspectorate_Id))
                return true;

            return false;
        }
    }
}
