/*
 * Base business layer for domain objects. It holds the unit of work, the current user's inspector
 * and inspectorate, and a rights checker built from the user's rights. Reading goes through
 * `GetData`: it fills in a default sort and the summary list, asks the DAO returned by the
 * overridable `GetAllDAO` for a page, and converts the DAO's summary values into a name-to-value
 * dictionary. The summary list starts with a `Count` entry and can grow through `AddFieldsForSum`.
 * Reflection helpers copy the current inspector and inspectorate onto items by property name. DAOs
 * come from `GetDAOFactory`, which subclasses may override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.Interface;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.Interface;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Infrastructure.Enum;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;

namespace IS.DaldeNia.Platform.BLL
{
    /// <summary>
    /// Fixes the query parameter type to `BaseQueryParam`. It offers only the two constructors that
    /// take the inspector and inspectorate from `Current`.
    /// </summary>
    public class BaseBLL<T> : BaseBLL<T, BaseQueryParam> where T : DomainObject, new()
    {
        #region Constructors

        public BaseBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow)
        { }

        public BaseBLL(List<UserRights> userRights, UnitOfWorkBase uow, ICheckRightItem checkRightItem)
            : base(userRights, uow, checkRightItem)
        { }

        #endregion Constructors
    }
    public class BaseBLL<T, TParam> : IBaseBLL<T, TParam>
        where T : DomainObject, new()
        where TParam : IQueryParam
    {
        #region Fields

        protected readonly UnitOfWorkBase uow;
        protected readonly Inspector CurrentUserInspector;
        protected readonly Inspectorate CurrentUserInspectorate;

        /// <summary>
        /// Summary aggregates sent to the DAO and used to shape the totals. `AddFieldsForSum` keeps
        /// the names in this list unique.
        /// </summary>
        private List<SummaryQueryParam> _totalSummary;

        #endregion Fields

        #region Properties

        public CheckUserRight CheckUserRight
        {
            get;
            protected set;
        }

        /// <summary>
        /// Every public constructor sets this to true through the private constructor. When true,
        /// `SetInspectorInItem` also writes the inspectorate fields.
        /// </summary>
        protected bool IsReplaceInspectorate { get; set; }

        /// <summary>
        /// Reads through `CheckUserRight`, which every public constructor assigns.
        /// </summary>
        protected List<UserRights> _userRights { get { return CheckUserRight._userRights; } }

        #endregion Properties

        #region Constructors

        private BaseBLL()
        {
        }

        /// <summary>
        /// Shared start for all public constructors: it stores the inspector and inspectorate and
        /// seeds the summary list with a single `Count` of type `COUNT`.
        /// </summary>
        private BaseBLL(Inspector inspector, Inspectorate inspectorate)
            : this()
        {
            IsReplaceInspectorate = true;
            CurrentUserInspector = inspector;
            CurrentUserInspectorate = inspectorate;
            _totalSummary = new List<SummaryQueryParam> { new SummaryQueryParam("Count", SummaryType.COUNT) };
        }

        public BaseBLL(List<UserRights> userRights, UnitOfWorkBase uow, Inspector inspector, Inspectorate inspectorate)
            : this(inspector, inspectorate)
        {
            this.uow = uow;
            CheckUserRight = new CheckUserRight(userRights, uow);
            // Archive-data rules are configured only on this path, and on the overload that chains
            // to it. The overload taking an `ICheckRightItem` skips this step.
            var regionAccessRuleDao = GetDAOFactory().GetDAO<PlatformRegionOptionDAO, IRegionOptionDAO>();
            // A null inspector, or a null `IsAllowEditOldData`, compares as not equal to true, so
            // editing old data is then not allowed.
            CheckUserRight.SetArchiveDataConfiguration(regionAccessRuleDao, CurrentUserInspector?.IsAllowEditOldData == true);
        }

        public BaseBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : this(userRights, uow, Current.Inspector, Current.Inspectorate)
        { }

        public BaseBLL(List<UserRights> userRights, UnitOfWorkBase uow, ICheckRightItem checkRightItem)
            : this(Current.Inspector, Current.Inspectorate)
        {
            this.uow = uow;
            CheckUserRight = new CheckUserRight(userRights, uow, checkRightItem);
        }

        #endregion Constructors

        #region Methods
        public virtual ValidateResult IsValidate(T item, BaseParamValidate baseParamValidate)
        {
            var validateResult = new ValidateResult();
            validateResult.IsValidate = true;

            // Questions from the caller are copied before the integrity check, so they stay in the
            // result whether or not it passes.
            if (baseParamValidate != null && baseParamValidate.Questions != null)
                validateResult.QuestionsRange(baseParamValidate.Questions);

            ///Проверка правила целостности данных
            var validateContext = new ValidateItemInContext<T>(uow);
            var resultValidateContext = validateContext.Validate(item);
            validateResult.Message = resultValidateContext.Message;
            // Overwrites the true set above, so the outcome is decided only by the context rules.
            validateResult.IsValidate = resultValidateContext.IsValidate;
            validateResult.ValidateContext = resultValidateContext;
            if (!validateResult.IsValidate)
            {
                validateResult.MessageType = MessageType.Error;
            }

            return validateResult;
        }

        public List<DomainObject> GetData(BaseQueryParam param, out Dictionary<string, object> totalSummary)
        {
            List<DomainObject> data = new List<DomainObject>();
            List<KeyDecimalValue> summaryResultFromDao = new List<KeyDecimalValue>();

            // A null argument gets a fresh parameter object, so the defaults below can always be
            // applied.
            if (param == null)
                param = new BaseQueryParam();
            param = SetDefaultValuesBaseQueryParamForGetAll(param);

            var dao = GetAllDAO();
            // The base `GetAllDAO` returns null. Without an override the data list is empty and
            // every summary comes back as 0m.
            if (dao != null)
            {
                data = dao.GetAll(param, out summaryResultFromDao);
            }
            totalSummary = SetTotalSummaryWithCheck(summaryResultFromDao);

            return data;
        }

        protected Dictionary<string, object> SetTotalSummaryWithCheck(List<KeyDecimalValue> summaryResultFromDao)
        {
            Dictionary<string, object> totalSummary = new Dictionary<string, object>();
            foreach (var summaryValue in _totalSummary)
            {
                // A requested summary the DAO did not return is reported as decimal 0, even for
                // `COUNT` entries.
                if (!summaryResultFromDao.Any(x => x.Key == summaryValue.Name))
                {
                    totalSummary.Add(summaryValue.Name, 0m);
                    continue;
                }
                // `Single` throws if the DAO returns the same key twice.
                var totalItem = summaryResultFromDao.Single(x => x.Key == summaryValue.Name);
                // `COUNT` values become int by truncation (12.7m gives 12); `SUM` values stay
                // decimal; other summary types get no entry. Example: list {`Count` COUNT,
                // `Amount` SUM}, DAO returns only `Count`=42 → {`Count`: 42, `Amount`: 0m}.
                if (summaryValue.SummaryType == SummaryType.COUNT)
                    totalSummary.Add(summaryValue.Name, decimal.ToInt32(totalItem.Value));
                if (summaryValue.SummaryType == SummaryType.SUM)
                    totalSummary.Add(summaryValue.Name, totalItem.Value);
            }
            return totalSummary;
        }

        /// <summary>
        /// Получение всех записей по умолчанию
        /// (по себя по максимальном ограничении в 10000 записей)
        /// </summary>
        /// <returns></returns>
        public List<DomainObject> GetData()
        {
            BaseQueryParam param = new BaseQueryParam();
            param.start = 0;
            // Reads at most the first 10,000 rows. The totals are computed but discarded.
            param.limit = 10000;
            Dictionary<string, object> totalSummary = new Dictionary<string, object>();
            return GetData(param, out totalSummary);
        }

        protected virtual BaseQueryParam SetDefaultValuesBaseQueryParamForGetAll(BaseQueryParam param)
        {
            // A caller-supplied sort is kept; only a blank one gets the default, which is `Id`
            // ascending unless overridden. The `?.` allows an override to return null and leave
            // the sort empty.
            if (param != null && string.IsNullOrWhiteSpace(param.sortDefault))
                param.sortDefault = DefaultSortGetAll()?.GetForLinq();
            if (param != null)
                param.summary = _totalSummary;
            return param;
        }

        protected virtual IAbstractGetAllDAO GetAllDAO()
        {
            return null;
        }

        protected virtual SortingValue DefaultSortGetAll()
        {
            return new SortingValue("Id", OrderType.ASC);
        }

        /// <summary>
        /// Добавляет набор агригаций
        /// Основная опасность, что наименования добавляемых агреготов могут совпасть с ранее использованными
        /// В этом случае предпочтение будет отдано существующим агрегатам
        /// </summary>
        /// <param name="summaryQueryParams"></param>
        public void AddFieldsForSum(List<SummaryQueryParam> summaryQueryParams)
        {
            foreach (var summaryQueryParam in summaryQueryParams)
            {
                if(_totalSummary.All(x => !x.Name.Equals(summaryQueryParam.Name)))
                    _totalSummary.Add(summaryQueryParam);
            }
        }

        public IInspectorDAO GetInspectorDAO()
        {
            return GetDAOFactory().GetDAO<InspectorDAO, IInspectorDAO>();
        }

        public IInspectorateDAO GetInspectorateDAO()
        {
            return GetDAOFactory().GetDAO<InspectorateDAO, IInspectorateDAO>();
        }

        /// <summary>
        /// Each step has its own try/catch that ignores exceptions. If one property fails, for
        /// example because the inspectorate id is null and `.Value` throws, that property stays
        /// unchanged and the remaining steps still run.
        /// </summary>
        protected void SetInspectorInItem(T item)
        {
            if (IsReplaceInspectorate)
            {
                try
                {
                    // Items marked `INotSettableInspectorate` keep their own `Inspectorate_Id`.
                    // The `Inspectorate` object below is still set, because that block checks only
                    // `IsReplaceInspectorate`.
                    if (!(item is INotSettableInspectorate))
                    {
                        PropertyInfo prop = item.GetType().GetProperty("Inspectorate_Id");
                        if (prop != null)
                        {
                            prop.SetValue(item, ((InspectorateDomainObject)CurrentUserInspector).Inspectorate_Id, null);
                        }
                    }

                }
                catch { }

                try
                {
                    PropertyInfo prop = item.GetType().GetProperty("Inspectorate");
                    if (prop != null)
                    {
                        prop.SetValue(item, GetInspectorateDAO().GetById(((InspectorateDomainObject)CurrentUserInspector).Inspectorate_Id.Value), null);
                    }
                }
                catch { }
            }

            // Inspector fields are stamped whatever the value of `IsReplaceInspectorate`.
            try
            {
                PropertyInfo prop = item.GetType().GetProperty("Inspector_Id");
                if (prop != null)
                {
                    prop.SetValue(item, CurrentUserInspector.Id, null);
                }
            }
            catch { }

            try
            {
                PropertyInfo prop = item.GetType().GetProperty("Inspector");
                if (prop != null)
                {
                    prop.SetValue(item, GetInspectorDAO().GetById(CurrentUserInspector.Id), null);
                }
            }
            catch { }
            // Ensures `CurrentUserInspector.Inspectorate` is filled for code that runs after this.
            SetInspectorateInCurrentInspector();
        }

        protected void SetInspectorateInCurrentInspector()
        {
            try
            {
                // The inspectorate given to the constructor is tried first; only if it is null too
                // is it loaded by `Inspectorate_Id`. A null id makes `.Value` throw, which the
                // catch ignores.
                if (CurrentUserInspector != null && CurrentUserInspector.Inspectorate == null)
                {
                    CurrentUserInspector.Inspectorate = CurrentUserInspectorate;
                }
                if (CurrentUserInspector != null && CurrentUserInspector.Inspectorate == null)
                {
                    CurrentUserInspector.Inspectorate = GetInspectorateDAO().GetById(CurrentUserInspector.Inspectorate_Id.Value);
                }
            }
            catch { }
        }

        /// <summary>
        /// Unlike `SetInspectorInItem`, this keeps the ids already on the incoming item and only
        /// reloads the `Inspectorate` and `Inspector` objects to match them.
        /// </summary>
        protected void SetInspectorInItemForUpdate(T jsonItem)
        {
            try
            {
                PropertyInfo propInspectorate = jsonItem.GetType().GetProperty("Inspectorate");
                PropertyInfo propInspectorate_Id = jsonItem.GetType().GetProperty("Inspectorate_Id");
                // A null nullable id boxes to null, which is not `long`, so the object property is
                // left unchanged.
                if (propInspectorate != null && propInspectorate_Id != null && propInspectorate_Id.GetValue(jsonItem, null) is long)
                {
                    propInspectorate.SetValue(jsonItem, GetInspectorateDAO().GetById((long)propInspectorate_Id.GetValue(jsonItem, null)), null);
                }
            }
            catch { }
            try
            {
                PropertyInfo propInspector_Id = jsonItem.GetType().GetProperty("Inspector_Id");
                PropertyInfo propInspector = jsonItem.GetType().GetProperty("Inspector");
                if (propInspector != null && propInspector_Id != null && propInspector_Id.GetValue(jsonItem, null) is long)
                {
                    propInspector.SetValue(jsonItem, GetInspectorDAO().GetById((long)propInspector_Id.GetValue(jsonItem, null)), null);
                }
            }
            catch { }
            SetInspectorateInCurrentInspector();
        }


        /// <summary>
        /// Метод для получения записи попо Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual T GetById(long id)
        {
            try
            {
                // Requires a subclass `GetAllDAO` that implements `IAbstractGetIdDAO<T>`. Any
                // exception, including the one thrown here, is wrapped by the catch below, so
                // callers get the outer exception with the cause as its inner exception.
                if ((GetAllDAO()) is IAbstractGetIdDAO<T>)
                    return ((IAbstractGetIdDAO<T>)GetAllDAO()).GetById(id);
                else
                    throw new Exception("GetAllDAO не является IAbstractGetIdDAO для запроса по Id.");
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка получения записи по Id", ex);
            }
        }

        /// <summary>
        ///  Метод должен быть виртуальным для того, чтобы в потомке заменить базовую фабрику, которая используется во всех UnitOfWork.
        /// </summary>
        /// <returns></returns>
        protected virtual IGetDAOFactory GetDAOFactory()
        {
            // Builds a new factory over the same unit of work on every call.
            return new GetDAOFactory(uow);
        }

        [Obsolete("Нужно использовать GetDAOFactory().GetDAO")]
        protected T0 GetDAO<T0>() where T0 : AbstractDAO
        {
            // Goes through `GetDAOFactory`, so an overridden factory also applies to these older
            // helpers.
            return GetDAOFactory().GetDAO<T0>();
        }

        [Obsolete("Нужно использовать GetDAOFactory().GetDAO")]
        protected T2 GetDAO<T1, T2>() where T1 : AbstractDAO
        {
            return GetDAOFactory().GetDAO<T1, T2>();
        }

        #endregion Methods
    }
}
