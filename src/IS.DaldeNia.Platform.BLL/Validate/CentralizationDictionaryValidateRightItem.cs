/*
 * Ownership check for dictionaries that a boolean option can switch to centralized mode. It
 * combines the option, the BaseValidateRightItem result and whether the inspector belongs to the
 * main inspectorate. The error message is chosen during each check, so GetErrorMessage reports the
 * wording of the most recent call.
 */
using System;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.Interface;

namespace IS.DaldeNia.Platform.BLL.Validate
{
    public class CentralizationDictionaryValidateRightItem : ICheckRightItem
    {
        private readonly IGetOption _iGetOption;
        private readonly long _optionType_Id;
        
        private string _errorMessage = "Редактирование, удаление записей и операций других инспекций запрещено.";

        private CentralizationDictionaryValidateRightItem()
        {
        }

        public CentralizationDictionaryValidateRightItem(IGetOption iGetOption, long optionType_Id)
        {
            _iGetOption = iGetOption;
            _optionType_Id = optionType_Id;
        }

        public bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out long? itemInspectorate_Id)
        {
            // The option is read before the argument checks, so every call queries the option
            // source.
            var isMain = _iGetOption.GetOptionBoolean(_optionType_Id);

            if (inspector == null)
                throw new Exception("Parameter 'inspector' can't be null");
            // The base check throws its own exception when the inspector has no Inspectorate_Id,
            // before the check below is reached.
            var hasBaseRight = new BaseValidateRightItem().CheckInspectorateCRUDRights(inspector, item, out itemInspectorate_Id);

            if (inspector.Inspectorate == null && inspector.Inspectorate_Id == null)
                throw new Exception("Inspectorate of inspector can't be null");

            // With no Inspectorate loaded, main means the Inspectorate_Id text from the third
            // character on is "000": 17000 qualifies, but 1700000 does not. Otherwise an
            // Inspectorate with Code 0 counts as main.
            var isMainInspector = (inspector.Inspectorate == null && inspector.Inspectorate_Id != null && inspector.Inspectorate_Id.ToString().Substring(2) == "000") 
                || (inspector.Inspectorate != null && inspector.Inspectorate.Code == 0);

            SetErrorMesage(isMain);

            var result = false;
            
            // The three cases reduce to this: the base check passed, and either the mode is off or
            // the inspector is main. With the mode on, a non-main inspector is refused even for
            // its own records.
            if(isMainInspector && isMain && hasBaseRight ||
               (!isMainInspector && !isMain) && hasBaseRight ||
                isMainInspector && !isMain && hasBaseRight)
            {
                result = true;
            }

            return result;
        }

        private void SetErrorMesage(bool isMain)
        {

            if (isMain)
            {
                _errorMessage =
                    String.Format(@"Управление данными в справочнике запрещено! Включен режим централизованного ведения справочника!");
            }
            else
            {
                _errorMessage =
                    "Редактирование, удаление записей и операций других инспекций запрещено.";
            }
        }

        public string GetErrorMessage()
        {
            return _errorMessage;
        }
        
    }
}
