/*
 * CRUD business logic for paid action types. Listing and editing go through PaidActionTypeDAO,
 * with a default sort by Code descending and rights checked through
 * OnlyMainInspectorateValidateRightItem. Validation also requires a payment group, a KBK code
 * found in the KBK dictionary, and a match between the two groups. Two query methods pass straight
 * through to the DAO for administrative violation lists.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.BLL.Infrastructure.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery.Payment;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.DAL.Common.Interface;
using IS.DaldeNia.Platform.BLL.Common;

namespace IS.DaldeNia.Platform.BLL.Payment
{
    public class PaidActionTypeBLL : AbstractCRUDBLL<IS.DaldeNia.Platform.Core.Data.PaidActionType, PaidActionTypeQueryParam>
    {
        private IKbkDAO iKbkDAO;

        public PaidActionTypeBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow, new OnlyMainInspectorateValidateRightItem()) { }

        /// <summary>
        /// Created on first use from the current unit of work and reused afterwards; virtual so
        /// tests or subclasses can supply another DAO.
        /// </summary>
        protected virtual IKbkDAO IKbkDAO
        {
            get
            {
                if (iKbkDAO == null)
                {
                    iKbkDAO = new KbkDAO(uow);
                }
                return iKbkDAO;
            }
        }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return GetDAOFactory().GetDAO<PaidActionTypeDAO>();
        }

        public override IAbstractDAO<Core.Data.PaidActionType> GetCRUDDAO()
        {
            return GetDAOFactory().GetDAO<PaidActionTypeDAO>();
        }

        protected override Infrastructure.Enum.SortingValue DefaultSortGetAll()
        {
            return new Infrastructure.Enum.SortingValue("Code", OrderType.DESC);
        }

        public override ValidateResult IsValidate(Core.Data.PaidActionType item, Param.BaseParamValidate baseParamValidate)
        {
            // The custom checks run even when the base validation already failed. The first
            // failing check overwrites Message and MessageType and returns at once, so only that
            // one error is reported.
            ValidateResult result = base.IsValidate(item, baseParamValidate);
            // The KBK lookup happens before the group check, so the DAO is queried even for an
            // item that has no group.
            KBK kbk = IKbkDAO.GetKBKOnCode(item.KBK);

            if (!item.PaymentGroup_Id.HasValue)
            {
                result.Message = "Отсутствует группа вида действия.";
                result.IsValidate = false;
                result.MessageType = MessageType.Error;
                return result;
            }
            if (kbk == null)
            {
                result.Message = "КБК отсутствует в справочнике КБК.";
                result.MessageType = MessageType.Error;
                result.IsValidate = false;
                return result;
            }
            // Проверяем группу по КБК.
            if (kbk.PaymentGroup_Id != item.PaymentGroup_Id)
            {
                result.Message = "Группа КБК не совпадает с группой вида действия.";
                result.MessageType = MessageType.Error;
                result.IsValidate = false;
                return result;
            }

            return result;
        }

        /// <summary>
        /// вернуть список PaidActionType для вывода на UI для отображения начислений для административных нарушений
        /// </summary>
        /// <param name="actionTypeId">вид действия</param>
        /// <param name="kbk">кбк</param>
        /// <returns></returns>
        public List<PaidActionType> GetForAdministrativeViolation(long actionTypeId, string kbk)
        {
            return GetDAOFactory().GetDAO<PaidActionTypeDAO, IPaidActionTypeDAO>().GetForAdministrativeViolation(actionTypeId, kbk);
        }

        public List<PaidActionType> GetForAdministrativeViolationWithoutActiveCheck(long actionTypeId, string kbk)
        {
            // Takes the same arguments as GetForAdministrativeViolation but calls the DAO's
            // WithoutActiveCheck method.
            return GetDAOFactory().GetDAO<PaidActionTypeDAO, IPaidActionTypeDAO>().GetForAdministrativeViolationWithoutActiveCheck(actionTypeId, kbk);
        }
    }
}
