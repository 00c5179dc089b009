/*
 * Business logic for KBK records. Lists come from KbkDAO sorted by Code in ascending order, and
 * rights are checked through OnlyMainInspectorateValidateRightItem.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.BLL.Infrastructure.Enum;

namespace IS.DaldeNia.Platform.BLL.Payment
{
    public class KBKBLL : BaseBLL<IS.DaldeNia.Platform.Core.Data.KBK>
    {
        public KBKBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow, new OnlyMainInspectorateValidateRightItem()) { }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return GetDAOFactory().GetDAO<KbkDAO>();
        }

        protected override Infrastructure.Enum.SortingValue DefaultSortGetAll()
        {
            return new Infrastructure.Enum.SortingValue("Code", OrderType.ASC);
        }
    }
}
