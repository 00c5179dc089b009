/*
 * Adds operation-specific steps to the generic CRUD business layer for `Operation` items. Every
 * constructor first runs the base constructor, so `uow` is set, and then calls `Initialize`.
 * `Initialize` builds the special-document DAOs over that unit of work, loads the inspector by
 * `Current.Inspector_Id`, and creates two document updaters and a validation tool. Preparing a new
 * item runs the base mapping and then both updaters. Validation runs the base checks first; the
 * tool then adds its findings to the same result object.
 */
using System.Collections.Generic;

using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.Interface;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL.Interfaces;
using IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Validation;

namespace IS.DaldeNia.Platform.BLL
{
    public abstract class AbstractOperationCRUDBLL<T, TParam> : AbstractCRUDBLL<T, TParam>
        where T : Operation, new()
        where TParam : IQueryParam
    {
        #region Properties

        /// <summary>
        /// Set only by `Initialize`, because the setter is private. It updates special-document
        /// links on a prepared item from the request data.
        /// </summary>
        protected virtual IBaseOperationSpecialDocumentsUpdater<T> OpSpecDocsUpdater
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by `Initialize`. It handles spoiled special documents and gets the same DAO and
        /// inspector as the other updater.
        /// </summary>
        protected virtual IBaseOperationSpoiledSpecialDocumentsUpdater<T> OpSpoiledSpecDocsUpdater
        {
            get;
            private set;
        }

        protected virtual IOperationValidationTool<T> ValidationTool
        {
            get;
            private set;
        }

        #endregion Properties

        #region Constructors

        public AbstractOperationCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow)
        {
            // Runs after the base constructor, so `uow` is available. An override of `Initialize`
            // runs before the derived class's own constructor body, so it cannot use fields set
            // there.
            Initialize();
        }

        public AbstractOperationCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, ICheckRightItem checkRightItem)
            : base(userRights, uow, checkRightItem)
        {
            Initialize();
        }

        public AbstractOperationCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, Inspector inspector, Inspectorate inspectorate)
            : base(userRights, uow, inspector, inspectorate)
        {
            Initialize();
        }

        #endregion Constructors

        #region Methods

        protected override PrepareItemResult<T> GetNewItemWithMapping(T jsonItem, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize)
        {
            // The base item is prepared first. The two updaters are then chained through
            // `Prepare`: special documents first, then spoiled special documents. Both receive the
            // same request data.
            PrepareItemResult<T> prepareItemResult = base.GetNewItemWithMapping(jsonItem, executeType, queryParamDeserialize)
                .Prepare(x => OpSpecDocsUpdater.Update(x, queryParamDeserialize))
                .Prepare(x => OpSpoiledSpecDocsUpdater.Update(x, queryParamDeserialize));

            return prepareItemResult;
        }

        public override ValidateResult IsValidate(T item, BaseParamValidate baseParamValidate)
        {
            ValidateResult validateResult =  base.IsValidate(item, baseParamValidate);

            // The tool writes into the `validateResult` built by the base, so its findings are
            // merged with the integrity-rule outcome rather than replacing it.
            ValidationTool.Validate(item, validateResult, baseParamValidate);

            return validateResult;
        }

        protected virtual void Initialize()
        {
            var specialDocDAO = new GetDAOFactory(uow).GetDAO<SpecialDocumentPlatformDAO>();
            var opSpecialDocDAO = new GetDAOFactory(uow).GetDAO<OperationSpecialDocumentPlatformDAO>();
            // The inspector always comes from `Current.Inspector_Id`, even when a constructor
            // received an inspector argument.
            var inspector = new GetDAOFactory(uow).GetDAO<InspectorDAO>().GetById(Current.Inspector_Id);

            OpSpecDocsUpdater = new BaseOperationSpecialDocumentsUpdater<T>(inspector, specialDocDAO, opSpecialDocDAO);
            OpSpoiledSpecDocsUpdater = new BaseOperationSpoiledSpecialDocumentsUpdater<T>(specialDocDAO, inspector);
            ValidationTool = new BaseOperationValidationTool<T>();
        }

        #endregion Methods
    }
}
