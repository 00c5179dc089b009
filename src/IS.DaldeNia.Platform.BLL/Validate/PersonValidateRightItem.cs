/*
 * Ownership check for Person records. The BaseValidateRightItem result stands unless
 * Current.IsUniversal is set; in that case the decision is made again from Current and Options
 * values.
 */
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class PersonValidateRightItem : ICheckRightItem
    {
        public string GetErrorMessage()
        {
            return "Редактирование, удаление записей и операций других инспекций запрещено.";
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {            
            var operationResult = false;
            itemInspectorate_Id = null;

            operationResult = new BaseValidateRightItem().CheckInspectorateCRUDRights(inspector, item, out itemInspectorate_Id);
            if (Current.IsUniversal)
            {
                // Denies when the item is non-null, is owned by a different inspectorate than
                // Current.Inspectorate_Id, was created by a different one, and either the client
                // is neither online nor main or both Options flags are off; otherwise grants. A
                // non-Person item causes a NullReferenceException here.
                if (item != null && (itemInspectorate_Id != Current.Inspectorate_Id)
                    && ((item as Person).CreatedInspectorate_Id != Current.Inspectorate_Id)
                    && ((!Current.IsUniversal
                        || (!Current.IsOnlineClient
                          && !Current.IsMain) || (!Options.CheckAllowEditPersonToUnivInspectionsInOnlineMode && !Options.CheekEditReceivership))))
                    operationResult = false;
                else
                    operationResult = true;
            }
            return operationResult;
        }
    }
}
