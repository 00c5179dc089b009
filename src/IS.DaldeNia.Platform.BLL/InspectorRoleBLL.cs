/*
 * Computes every role id an inspector holds, starting from the rows of
 * InspectorRoleDAO.GetRoleWithDelegated. That set is then closed over the parent-to-role pairs
 * from RoleBLL.GetBondRolesArray, and a single-role permission question is answered from it. The
 * CRUD base class is wired to InspectorRoleDAO.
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
    public class InspectorRoleBLL : AbstractCRUDBLL<InspectorRole>
    {
        public InspectorRoleBLL(List<UserRights> userRights, UnitOfWorkBase uow): base(userRights, uow){ }

        public List<long> GetALLRolesArrayByInspectorId(long id)
        {
            // Rows with a null Role_Id are dropped before expansion.
            var result = new InspectorRoleDAO(uow).GetRoleWithDelegated(id).Where(x => x.Role_Id != null).Select(x => x.Role_Id.Value).ToList();
            var bondRoles = new RoleBLL(_userRights, uow).GetBondRolesArray();
            var resultBondToResult = new List<long>();
            // Example: direct roles [5] with pairs [5,7] and [7,9] add 5, then 7, then 9.
            AddBondRoles(result, bondRoles, ref resultBondToResult);
            // A role reachable by several paths is added more than once, so duplicates are removed
            // here.
            return resultBondToResult.Distinct().ToList();
        }

        /// <summary>
        /// Appends the current level, then recurses on the second element of every pair whose first
        /// element is in that level. It stops only when a level yields no pair targets, so the
        /// pairs must not form a cycle.
        /// </summary>
        private void AddBondRoles(List<long> role, List<long[]> bondRoles, ref List<long> result)
        {
            result.AddRange(role);
            List<long> newRoles = bondRoles.Where(x => role.Contains(x[0])).Select(x => x[1]).ToList();
            if (newRoles.Count > 0)
            {
                AddBondRoles(newRoles, bondRoles, ref result);
            }
        }

        public bool AllowUpdateSlotOtherIns(long inspector_id)
        {
                 // True only when role id 111 is in the expanded set, including roles reached
                 // through bonds.
                 return GetALLRolesArrayByInspectorId(inspector_id).Contains(111L); 
        }

        #region
        public override IAbstractDAO<InspectorRole> GetCRUDDAO()
        {
            return GetDAOFactory().GetDAO<InspectorRoleDAO, IAbstractDAO<InspectorRole>>();
        }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return GetDAOFactory().GetDAO<InspectorRoleDAO, IAbstractGetAllDAO>();
        }

        #endregion 
    }
}
