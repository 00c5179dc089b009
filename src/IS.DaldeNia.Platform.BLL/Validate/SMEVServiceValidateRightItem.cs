/*
 * Always grants and leaves the out id null, so CheckUserRight never throws with this message.
 */
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class SMEVServiceValidateRightItem : ICheckRightItem
    {
        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            itemInspectorate_Id = null;
            return true;
        }

        public string GetErrorMessage()
        {
            return "Разрешено только СМЭВ Сервису";
        }
    }
}
