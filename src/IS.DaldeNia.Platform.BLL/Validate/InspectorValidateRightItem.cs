/*
 * Grants changes only to administrators who also pass OnlyMainInspectorateValidateRightItem.
 */
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.Validate
{
        public class InspectorValidateRightItem : ICheckRightItem
        {
            public string GetErrorMessage()
            {
                return "Добавление, редактирование и удаление записей разрешено только областному инспектору с правами администратора";
            }

            public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
            {
                itemInspectorate_Id = null;
                // Non-administrators are refused without running the main-inspectorate check, and
                // the out id stays null either way.
                return inspector.IsAdministrator && new OnlyMainInspectorateValidateRightItem().CheckInspectorateCRUDRights(inspector, item, out itemInspectorate_Id);
            }
        }
  
}
