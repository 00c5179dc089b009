/*
 * CRUD business logic for Inspectorate records over InspectorateDAO, built on the in-memory
 * cache-index base class. It adds a required-address rule to validation, sorts listings by Code
 * and looks up names by id. On update it keeps the stored Code and Name instead of the incoming
 * ones. Rights checks go through OnlyMainInspectorateValidateRightItem.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Infrastructure.Enum;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Infrastructure;


namespace IS.DaldeNia.Platform.BLL
{
    public class InspectorateBLL: AbstractCRUDBLLCacheIndexInMemory<Inspectorate>
    {
        protected IAbstractDAO<Inspectorate> inspectorateDAO;

        public InspectorateBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow)
        {
            CheckUserRight = new CheckUserRight(userRights, uow, new OnlyMainInspectorateValidateRightItem());
        }

        public override ValidateResult IsValidate(Inspectorate item, BaseParamValidate baseParamValidate)
        {
            var result = base.IsValidate(item, baseParamValidate);

            // A whitespace-only address counts as missing. The error is added to the base result,
            // so earlier errors are kept.
            if (string.IsNullOrWhiteSpace(item.Address))
                result.AddError("Не заполнен адрес инспекции.", MessageType.Error);
            
            return result;
        }

        protected IAbstractDAO<Inspectorate> InspectorateDAO
        {
            get
            {
                // Created on first access and reused for the life of this instance.
                if (inspectorateDAO == null)
                    inspectorateDAO = GetDAOFactory().GetDAO<InspectorateDAO>();
                return inspectorateDAO;
            }
        }

        public string GetName(long? inspectorate_Id)
        {
            // A null id returns null without touching the data layer.
            if (inspectorate_Id == null)
                return null;
            var inspectorate = GetById(inspectorate_Id.Value);
            return inspectorate.Name;
        }   

        #region Get by

        protected override SortingValue DefaultSortGetAll()
        {
            return new SortingValue("Code", OrderType.ASC);
        }
        #endregion

        #region
        public override  IAbstractDAO<Inspectorate> GetCRUDDAO()
        {
            return GetDAOFactory().GetDAO<InspectorateDAO, IAbstractDAO<Inspectorate>>();
        }

        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return GetDAOFactory().GetDAO<InspectorateDAO, IAbstractGetAllDAO>();
        }

        #endregion
         protected override PrepareItemResult<Inspectorate> GetNewItemWithMapping(Inspectorate jsonItem, Core.Data.Enum.ExecuteType executeType, QueryParamDeserialize queryParamDeserialize)
        {

            var prepareItemResult = base.GetNewItemWithMapping(jsonItem, executeType, queryParamDeserialize);
            // Only successful update preparations are changed; inserts keep whatever Code and Name
            // arrive.
            if (prepareItemResult.IsSuccessPrepare && executeType == Core.Data.Enum.ExecuteType.Update)
            {
                // Reads the stored record through a new InspectorateBLL on a fresh
                // UnitOfWorkPlatform rather than this instance's uow.
                var inspectorate = new InspectorateBLL(_userRights, new UnitOfWorkPlatform()).GetById(jsonItem.Id);
                // Copying the stored Code and Name over the prepared item means client edits to
                // these two fields are dropped on update.
                prepareItemResult.Item.Code = inspectorate.Code;
                prepareItemResult.Item.Name = inspectorate.Name;
            }

            return prepareItemResult;
        }
     
        public Inspectorate FakeGetById(long id)
        {
            // Reads straight from InspectorateDAO.GetById instead of going through this class's
            // GetById.
            return  base.GetDAO<InspectorateDAO>().GetById(id);
        }
    }
}
