/*
 * CRUD logic for Role records over RoleDAO. It also exports the role hierarchy as [parent id, role
 * id] pairs read from each role's ParentRole collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Interface;
using System.Linq.Expressions;
using IS.DaldeNia.Platform.BLL.Validate;


namespace IS.DaldeNia.Platform.BLL
{
    public class RoleBLL : AbstractCRUDBLL<Role>
    {
        public RoleBLL(List<UserRights> userRights, UnitOfWorkBase uow): base(userRights, uow){ }

        private IRoleDAO roleDAO;
        private IRoleDAO RoleDAO
        {
            get
            {
                // The CRUD DAO is cast to IRoleDAO once and cached; the cast throws if the factory
                // returns something that is not an IRoleDAO.
                if (roleDAO == null) { roleDAO = (IRoleDAO)GetCRUDDAO(); }
                return roleDAO;
            }
        }

        public List<long[]> GetBondRolesArray()
        {
            var rolesParent = RoleDAO.GetAllQueryable().Where(x => x.ParentRole.Count() > 0);
            // Example: role 9 whose ParentRole holds 7 and 9 yields only [7, 9], since
            // self-references are dropped. The arrays are built in memory after the first ToList.
            // InspectorRoleBLL treats element 0 as the role that brings in element 1.
            return rolesParent.SelectMany(role => role.ParentRole.Select(parent => new { pa = parent.Id, ra = role.Id})).Where(x => x.pa != x.ra).ToList().Select(x => new long[] { x.pa, x.ra }).ToList();
        }

        #region
        public override IAbstractDAO<Role> GetCRUDDAO()
        {
            return GetDAOFactory().GetDAO<RoleDAO, IAbstractDAO<Role>>();
        }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return GetDAOFactory().GetDAO<RoleDAO, IAbstractGetAllDAO>();
        }

        #endregion 
    }
}
