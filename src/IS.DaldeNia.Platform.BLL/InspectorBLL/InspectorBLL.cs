/*
 * Business logic for inspectors: it checks a proposed new password against rules switched on by
 * platform options and builds dictionary views of inspectors. The string overload of
 * ValidateNewPassword collects every failure in one ValidateResult. The LoginPassword overload
 * decides whether a check is needed and turns a failed result into an exception. Option values are
 * read through the injected IPlatformOptionDAO on every call.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.Core.Data.Domain.NSI.Views;

namespace IS.DaldeNia.Platform.BLL.InspectorBLL
{
    public class InspectorBLL : BaseBLL<IS.DaldeNia.Platform.Core.Data.Inspector>
    {
        protected IPlatformOptionDAO OptionDao { get; }

        public InspectorBLL(List<UserRights> userRights, UnitOfWorkBase uow, IPlatformOptionDAO optionDao) : base(userRights, uow)
        {
            OptionDao = optionDao;
        }

        public InspectorBLL(List<UserRights> userRights, UnitOfWorkBase uow, IPlatformOptionDAO optionDao, InspectorValidateRightItem inspectorValidateRightItem) : base(userRights, uow, inspectorValidateRightItem)
        {
            this.OptionDao = optionDao;
        }

        /// <summary>
        /// Валидация паролей
        /// </summary>
        /// <param name="inspector">Текущий авторизованный инспектор</param>
        /// <param name="newPassword">Новый пароль</param>
        /// <returns></returns>
        public ValidateResult ValidateNewPassword(Inspector inspector, string newPassword)
        {
            ValidateResult result = new ValidateResult() { IsValidate = true };

            if (inspector == null) result.AddError("Не указан инспектор", MessageType.Error);
            if (string.IsNullOrEmpty(newPassword)) result.AddError("Не указан новый пароль", MessageType.Error);

            // A null inspector or an empty password stops validation here, before the option
            // checks below dereference inspector.
            if (!result.IsValidate)
                return result;

            // The complexity rule is applied only when option 263 holds exactly "1". The stored
            // password is decrypted so the helper can compare the old and new plain values.
            if (IsOptionEnabled(263L))
            {
                if (inspector.Password == null)
                    result.AddError("Не указан текущий пароль", MessageType.Error);
                else
                {
                    string message;
                    if (!PasswordHelper.CheckComplicated(Encoder.DESDecrypt(inspector.Password), newPassword, out message))
                        result.AddError(message, MessageType.Error);
                }
            }
            // Under option 264 the history check and the difference check both run and can each
            // add an error. A missing login skips only the history check.
            if (IsOptionEnabled(264L))
            {
                if (String.IsNullOrWhiteSpace(inspector.Login))
                    result.AddError("Не указан логин инспектора", MessageType.Error);
                else if (CheckNewPasswordExisted(inspector.Login, newPassword))
                    result.AddError("Новый пароль совпадает с одним из пяти предыдущих.", MessageType.Error);

                if (inspector.Password == null)
                    result.AddError("Не указан текущий пароль", MessageType.Error);
                else
                {
                    string message;
                    if (!PasswordHelper.CheckDifference(Encoder.DESDecrypt(inspector.Password), newPassword, out message, 6))
                        result.AddError(message, MessageType.Error);
                }
            }

            return result;
        }

        private bool IsOptionEnabled(long optionId)
        {
            var option = OptionDao.GetByOptionTypeId(optionId);
            // A missing option, or any value other than "1", counts as disabled.
            return option?.ValueData == "1";
        }

        /// <summary>
        /// Проверяет наличие нового пароля в таблице с последними 5 паролями
        /// </summary>
        /// <param name="login">Логин</param>
        /// <param name="newPassword">Новый</param>
        /// <returns>true - если пароль найден</returns>
        protected virtual bool CheckNewPasswordExisted(string login, string newPassword)
        {
            return AdministrationDAO.CheckNewPasswordExisted(login, newPassword);
        }

        public void ValidateNewPassword(Inspector model, LoginPassword loginPassword)
        {
            // The rules run in order: a null model throws ArgumentNullException, missing
            // credentials mean nothing to check, and unchanged credentials are accepted.
            if (model == null) throw new ArgumentNullException("model");

            if (loginPassword == null)
            {
                return;
            }
            // When both login and password equal the model's current values, no password change is
            // requested, so the history and complexity rules are not applied.
            if (model.Login == loginPassword.Login && model.Password == loginPassword.Password)
            {
                return;
            }

            ValidateResult resultValidate = ValidateNewPassword(model, loginPassword.Password);
            if (!resultValidate.IsValidate)
            {
                // The validation message is carried in a plain Exception, so callers see all
                // collected errors as one failure.
                throw new Exception(resultValidate.Message);
            }
        }

        /// <summary>
        /// Вернуть список инспекторов для View Dictionary
        /// </summary>
        /// <returns></returns>
        public List<InspectorDictionaryView> GetInspectorDictionary(long? inspectorate_Id = null)
        {
            var result = new List<InspectorDictionaryView>();
            // With an inspectorate id, only that inspectorate's inspectors are listed; without
            // one, the DAO's GetWithoutRegionInspector set is used.
            var listInspector = inspectorate_Id.HasValue
                ? GetDAOFactory().GetDAO<InspectorDAO, IInspectorDAO>().GetByInspectorateId(inspectorate_Id.Value)
                : GetDAOFactory().GetDAO<InspectorDAO, IInspectorDAO>().GetWithoutRegionInspector();
            foreach (Inspector item in listInspector)
            {
                // item.Inspectorate must be loaded and non-null, otherwise reading Code throws
                // NullReferenceException.
                result.Add(new InspectorDictionaryView(item.Id, item.Surname, item.Firstname, item.Middlename, item.Inspectorate.Code));
            }
            return result;
        }
    }
}
