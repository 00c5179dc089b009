/*
 * Allows changes only for the main inspectorate, recognised by its Inspectorate_Id or its
 * Inspectorate.Code, whatever the item is.
 */
using System;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class OnlyMainInspectorateValidateRightItem : ICheckRightItem
    {
        public string GetErrorMessage()
        {
            return "Права на изменения есть только у областного пользователя!";
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            if (inspector == null)
                throw new Exception("Parameter 'inspector' can't be null");

            if (inspector.Inspectorate == null && inspector.Inspectorate_Id == null)
                throw new Exception("Inspectorate of inspector can't be null");

            itemInspectorate_Id = null; 

            var inspectorateSoato = inspector.Inspectorate_Id == null ? null : inspector.Inspectorate_Id.ToString();

            //Для инспекций действие только для областной
            if (inspector.Inspectorate_Id != null && inspectorateSoato.Substring(inspectorateSoato.Length-3) == "000")
            {
                return true;
            }

            // дополнительное условие по коду инспекции. Мало ли кто введет неправильное soato.
            if (inspector.Inspectorate != null && inspector.Inspectorate.Code == 0)
            {
                return true;
            }

            return false;
        }

      
    }
}
