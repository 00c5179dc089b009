/*
 * Business logic for Supplier records: the base class gets an
 * OnlyMainInspectorateValidateRightItem rights check, and listing goes through a SupplierDAO from
 * the factory via the GetAllDAO override.
 */
using System.Collections.Generic;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.SpecialDocument
{
    public class SupplierBLL : BaseBLL<Supplier>
    {
        public SupplierBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow, new OnlyMainInspectorateValidateRightItem())
        {
        }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return this.GetDAOFactory().GetDAO<SupplierDAO>();
        }
    }
}
