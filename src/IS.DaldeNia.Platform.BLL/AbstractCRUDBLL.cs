/*
 * Base business layer for create, read, update and delete on domain objects of type T. Each write
 * path first checks the user's right for the action and resolves the stored object through a
 * get-item strategy chosen by ExecuteType. It then validates the object and either commits it
 * through the unit of work or leaves the change pending in the context. The two flags
 * IsChangeWithoutSave and IsDeleteWithoutSave are per-instance state that decide between
 * committing and holding back. The strategy factory is built lazily and reused, while the
 * create-item factory is built fresh on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;
using IS.DaldeNia.Platform.BLL.GetItemStrategy;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL
{
    /// <summary>
    /// Fixes the query parameter type to BaseQueryParam; all three constructors pass their
    /// arguments unchanged to the two-parameter base.
    /// </summary>
    public abstract class AbstractCRUDBLL<T> : AbstractCRUDBLL<T, BaseQueryParam>, Interface.IAbstractCRUDBLL<T>
    where T : DomainObject, new()
    {
        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow)
        {
        }

        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, BLL.Interface.ICheckRightItem checkRightItem) : base(userRights, uow, checkRightItem)
        {
        }

        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, Inspector inspector, Inspectorate inspectorate) : base(userRights, uow, inspector, inspectorate)
        {
        }
    }
    /// <summary>
    ///  Базовый BLL для операций CRUD (Create-Read-Update-Delete)
    /// </summary>
    public abstract class AbstractCRUDBLL<T, TParam> : BaseBLL<T, TParam>, Interface.IAbstractCRUDBLL<T, TParam>
        where T : DomainObject, new()
        where TParam : Core.Data.Infrastructure.Interface.IQueryParam
    {
        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow)
        {
        }

        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, Interface.ICheckRightItem checkRightItem) : base(userRights, uow, checkRightItem)
        {
        }

        public AbstractCRUDBLL(List<UserRights> userRights, UnitOfWorkBase uow, Inspector inspector, Inspectorate inspectorate) : base(userRights, uow, inspector, inspectorate)
        {
        }

        /// <summary>
        /// Subclasses supply the DAO; here it feeds the get-item strategy factory and both delete
        /// calls.
        /// </summary>
        public abstract IAbstractDAO<T> GetCRUDDAO();

        /// <summary>
        /// Признак что удаление будет без сохранения в БД. Единственное и конечное действие удаления = метод Save
        /// </summary>
        public bool IsDeleteWithoutSave { get; set; }

        /// <summary>
        ///  Признак того что изменении не сохраняются в Бд. 
        /// Необходимо вызывать для их сохранения метод Save
        /// </summary>
        public bool IsChangeWithoutSave { get; set; }

        /// <summary>
        ///  Проверка прав на действие
        /// </summary>
        /// <param name="item"></param>
        /// <param name="executeType"></param>
        /// <returns></returns>
        protected bool CheckRight(T item, ExecuteType executeType)
        {
            bool isRight = false;

            // The item is handed to SetInspectorInItem before the rights check, whatever the
            // check's outcome.
            SetInspectorInItem(item);
            // The check is given only the type T and the two-letter action code, so the item's own
            // values play no part in this step.
            if (CheckUserRight.IsCheckRights<T>(GetRightType(executeType)))
            {
                isRight = true;
            }

            return isRight;
        }

        /// <summary>
        ///   Тип действия для проверки прав
        /// </summary>
        /// <param name="executeType"></param>
        /// <returns></returns>
        protected string GetRightType(ExecuteType executeType)
        {

            // Maps the action to the code passed to the rights check, e.g. Delete gives "DL"; any
            // other ExecuteType value throws.
            switch (executeType)
            {
                case ExecuteType.Insert:
                    return "IN";

                case ExecuteType.Update:
                    return "UP";

                case ExecuteType.Delete:
                    return "DL";

                case ExecuteType.Select:
                    return "SL";

                default:
                    throw new System.Exception("Неизвестный тип действия.");
            }
        }

        /// <summary>
        ///  Подготовка объекта полученного из десериализации к добавлению/изменению в БД.
        ///  Проверяется прав на действия пользователи над объектом.
        ///  Метод возвращает получен полностью готовый объект
        /// </summary>
        /// <param name="item">Обрабатываемый объект</param>
        /// <returns></returns>

        public PrepareItemResult<T> PrepareItem(T item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize)
        {
            // Order matters: rights first, then the strategy lookup, then the inspectorate check.
            // A denied right throws rather than returning an error result, while a failing lookup
            // comes back as a result with IsSuccessPrepare not set.
            PrepareItemResult<T> prepareItemResult = new PrepareItemResult<T>();

            if (CheckRight(item, executeType))
            {
                prepareItemResult = GetNewItemWithMapping(item, executeType, queryParamDeserialize);
                if (prepareItemResult.IsSuccessPrepare)
                {
                    // A strategy can run without throwing yet return null; that is recorded as an
                    // error on the result.
                    if (prepareItemResult.Item == null)
                    {
                        prepareItemResult.AddError("Объект для добавления/изменения не может быть null. ");
                    }
                    else
                    {
                        // Only a non-null prepared item reaches the inspectorate check.
                        HandlePreparedItem(prepareItemResult.Item, executeType);
                    }
                }
            }
            else
            {
                throw new ApplicationException("У Вас отсутствуют права для выполнения данной операции!");
            }

            return prepareItemResult;
        }

        protected void HandlePreparedItem(T item, ExecuteType executeType)
        {
            // SetInspectorInItemForUpdate runs for every action, Select included; only the
            // inspectorate CRUD check is skipped for reads.
            SetInspectorInItemForUpdate(item);

            if (executeType == ExecuteType.Select)
            {
                return;
            }

            CheckUserRight.CheckInspectorateCRUDRights<T>(CurrentUserInspector, item);
        }

        /// <summary>
        ///  Возвращает готовый BLL объект (уже смапленный)
        /// </summary>
        /// <param name="jsonItem"></param>
        /// <returns></returns>
        protected virtual PrepareItemResult<T> GetNewItemWithMapping(T jsonItem, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize)
        {
            // The strategy is picked by ExecuteType and given the deserialized item.
            // IsSuccessPrepare is set only when GetItem returns without throwing, and any
            // exception becomes an error message on the result. queryParamDeserialize is not read
            // here but stays available to overrides.
            PrepareItemResult<T> prepareItemResult = new PrepareItemResult<T>();

            try
            {
                prepareItemResult.Item = GetItemStrategyFactory().GetStrategy(executeType).GetItem(jsonItem);

                prepareItemResult.IsSuccessPrepare = true;
            }
            catch (Exception e)
            {
                prepareItemResult.AddError(Platform.Common.ExceptionHelper.GetFullMessage(e));
            }

            return prepareItemResult;
        }


        protected GetItemStrategyFactory<T> GetItemStrategyFactory()
        {
            // Built on first use and reused for the life of this instance, so GetCRUDDAO is called
            // for it once per instance.
            if (_getItemStrategyFactory == null)
                _getItemStrategyFactory = new GetItemStrategyFactory<T>(GetCRUDDAO(), uow);

            return _getItemStrategyFactory;
        }

        /// <summary>
        /// Cached strategy factory; it stays null until GetItemStrategyFactory first runs.
        /// </summary>
        GetItemStrategyFactory<T> _getItemStrategyFactory;

        /// <summary>
        ///  Получение параметров для валидации.
        ///  Вовзарщает для последующего изменения в переопределенных классах
        /// </summary>
        /// <param name="baseParamValidate"></param>
        /// <returns></returns>
        protected virtual BaseParamValidate GetBaseParamValidate(BaseParamValidate baseParamValidate)
        {
            // A null argument becomes a fresh BaseParamValidate, so overrides always receive an
            // object they can modify.
            if (baseParamValidate == null)
                baseParamValidate = new BaseParamValidate();

            return baseParamValidate;
        }

        /// <summary>
        ///  Конвертирование строковых свойств в верхний регистр
        /// </summary>
        /// <param name="o">Объект сохррняемый в БД</param>
        /// <param name="parent">Объект родитель</param>
        protected void ConvertStringToUpper(object o, object parent)
        {
            // A new ToUpperModification is created for each call, and parent is passed through as
            // given.
            new ToUpperModification().ConvertToUpperStringProperties(o, parent);
        }

        /// <summary>
        ///  Сохранение объекта с предварительной проверкой
        /// </summary>
        /// <param name="item">Объект для сохранения</param>
        /// <returns></returns>
        public ResultSave Save(T item, QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate)
        {
            // Validation comes first. A failed check puts an error on the result, while a passing
            // check with a message keeps that message as information. The validator's questions
            // are copied onto the result.
            var result = new ResultSave();

            result.Questions = new List<Common.QuestionMessage>();

            try
            {
                baseParamValidate = GetBaseParamValidate(baseParamValidate);
                Common.ValidateResult vr = IsValidate(item, baseParamValidate);

                // An empty validator message on failure is replaced with a generic text.
                if (vr == null || vr.IsValidate == false)
                    result.SetError(string.IsNullOrWhiteSpace(vr.Message) ? "Не пройдена проверки объекта" : vr.Message);
                else if (vr != null && !string.IsNullOrWhiteSpace(vr.Message))
                    result.SetMessage(vr.Message);

                if (vr.Questions != null)
                    result.Questions.AddRange(vr.Questions);

                if (vr.IsValidate == true)
                {
                    // Writing happens only when validation passed and no question is unanswered.
                    // For example, one question with IsAnswered false means the result carries
                    // that question back and nothing is written.
                    if (result.Questions.Any(x => x.IsAnswered == false) == false)
                        result = SaveContext(item, result, queryParamDeserialize);
                }

                return result;
            }
            catch (Exception e)
            {
                // Exceptions from validation or saving are not rethrown; they become an error on
                // the result carrying the full exception message.
                result.SetError(
                        "Ошибка при сохранении данных. " + Platform.Common.ExceptionHelper.GetFullMessage(e)
                        );
                return result;
            }
        }

        /// <summary>
        ///  Метод последовательно сохраняет в БД
        /// </summary>
        /// <param name="item">Сохраняемый объект</param>
        /// <param name="resultSave">Результат выполнения сохранения]объекта</param>
        /// <returns></returns>
        protected virtual ResultSave SaveContext(T item, ResultSave resultSave, QueryParamDeserialize queryParamDeserialize)
        {
            try
            {
                if (resultSave == null)
                    resultSave = new ResultSave();

                // String properties are upper-cased before anything is written, so both the
                // committed and the held-back paths carry upper-case values.
                ConvertStringToUpper(item, null);

                // With IsChangeWithoutSave set, no commit is made: the item itself is returned in
                // Item and ItemId is left unset. The unit of work must be committed later by the
                // caller.
                if (!IsChangeWithoutSave)
                {
                    uow.SaveChanges();
                    // ItemId is read after SaveChanges returns, so it reflects the item's Id as it
                    // stands after the commit.
                    resultSave.ItemId = item.Id;
                }
                else
                    resultSave.Item = item;

                resultSave.IsSaved = true;
                return resultSave;
            }
            catch (Exception e)
            {
                if (resultSave == null)
                    resultSave = new ResultSave();

                resultSave.SetError("Ошибка сохранения контекста. " +
                    Platform.Common.ExceptionHelper.GetFullMessage(e));

                return resultSave;
            }
        }


        /// <summary>
        ///  Удаление записи
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ResultSave DeleteItem(long id, BaseParamValidate baseParamValidate, QueryParamDeserialize queryParamDeserialize)
        {
            try
            {
                // A bare item carrying only the id is run through PrepareItem with Delete, so the
                // delete right is checked and the delete strategy resolves the stored object. A
                // denied right throws there and is caught below.
                T item = new T();
                item.Id = id;

                PrepareItemResult<T> prepareItemResult = PrepareItem(item, ExecuteType.Delete, queryParamDeserialize);

                ResultSave r = new ResultSave();

                if (prepareItemResult.IsSuccessPrepare)
                {
                    r = DeleteSaveContext(prepareItemResult, baseParamValidate, r);
                }
                else
                {
                    // Preparation errors are passed through as the result's error message.
                    r.SetError(prepareItemResult.Message);
                }
                return r;
            }
            catch (Exception e)
            {
                ResultSave r = new ResultSave(); r.IsSaved = false;
                r.SetError("Ошибка удаления записи. " + Platform.Common.ExceptionHelper.GetFullMessage(e));
                return r;
            }
        }

        protected virtual ResultSave DeleteSaveContext(PrepareItemResult<T> prepareItemResult, BaseParamValidate baseParamValidate, ResultSave resultSave)
        {
            if (resultSave == null)
                resultSave = new ResultSave();

            try
            {
                // With IsDeleteWithoutSave set, the item is only removed from the local context
                // through DeleteFromLocal; otherwise DeleteAndCommit is used. Either way IsSaved
                // is reported true.
                if (IsDeleteWithoutSave)
                {
                    GetCRUDDAO().DeleteFromLocal(prepareItemResult.Item);
                }
                else
                {
                    GetCRUDDAO().DeleteAndCommit(prepareItemResult.Item);
                }

                resultSave.IsSaved = true;
                return resultSave;
            }
            catch (Exception e)
            {
                if (resultSave == null)
                    resultSave = new ResultSave();

                resultSave.SetError("Ошибка сохранения контекста. " +
                    Platform.Common.ExceptionHelper.GetFullMessage(e));

                return resultSave;
            }
        }

        /// <summary>
        ///  Добавление или изменение объекта со предварительной подготовкой
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ResultSave SaveWithPrepareItem(T item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate)
        {
            // Each failing stage is turned into an exception so that one catch formats it. On
            // success, any message from preparation is copied onto the result at the end.
            ResultSave result = new ResultSave();
            try
            {
                PrepareItemResult<T> prepareItemResult = PrepareItem(item, executeType, queryParamDeserialize);
                if (prepareItemResult.IsSuccessPrepare == false)
                    throw new Exception(prepareItemResult.Message);

                if (baseParamValidate == null)
                    baseParamValidate = new BaseParamValidate();

                // Questions sent with the HTTP query are merged in, and the action type is set,
                // before Save runs the validator with these parameters.
                MergeQuestion(queryParamDeserialize, baseParamValidate);
                baseParamValidate.ExecuteType = executeType;

                result = Save(prepareItemResult.Item,
                     queryParamDeserialize, baseParamValidate);

                // Any result with IsSaved false, including one stopped by unanswered questions, is
                // reported through the catch as an error with its message.
                if (result.IsSaved == false)
                    throw new Exception(result.Message);

                if (!string.IsNullOrWhiteSpace(prepareItemResult.Message))
                {
                    result.SetMessage(prepareItemResult.Message);
                }
            }
            catch (Exception e)
            {
                if (result == null)
                    result = new ResultSave();

                result.SetError("Ошибка сохранения контекста. " +
                         Platform.Common.ExceptionHelper.GetFullMessage(e));
                return result;
            }

            return result;
        }

        private void MergeQuestion(QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate)
        {
            // Nothing is merged when the query or its HTTP validation parameters are absent.
            if (queryParamDeserialize != null && queryParamDeserialize.BaseParamValidateFromParamQueryHTTP != null)
            {
                baseParamValidate.QuestionsRange(queryParamDeserialize.BaseParamValidateFromParamQueryHTTP.Questions);
            }
        }
        /// <summary>
        ///  Создание нового объекта (физическое создание объекта в памяти)
        /// </summary>
        /// <returns></returns>
        public virtual T CreateItem()
        {
            // Overrides change the starting object that GetById fills with the id before preparing
            // it.
            return new T();
        }

        public override T GetById(long id)
        {
            // Plain reads use the Select action.
            return GetById(id, ExecuteType.Select);
        }

        public T GetById(long id, ExecuteType executeType)
        {
            // Preparation always runs as Select, so the Select right and strategy load the object.
            // For any other requested action, the inspectorate check from HandlePreparedItem is
            // applied afterwards. A failed preparation throws with its message.
            T item = CreateItem();
            item.Id = id;

            PrepareItemResult<T> prepareItemResult = PrepareItem(item, ExecuteType.Select, new QueryParamDeserialize(string.Empty));
            if (prepareItemResult.IsSuccessPrepare)
            {
                if (executeType != ExecuteType.Select)
                {
                    HandlePreparedItem(prepareItemResult.Item, executeType);
                }
                return prepareItemResult.Item;
            }
            else
                throw new Exception(prepareItemResult.Message);
        }

        /// <summary>
        ///  Получение объекта для добавления с предустановленными значениями 
        /// </summary>
        /// <param name="param">Параметры для подготовки объекта</param>
        /// <returns></returns>
        public PrepareItemResult<T> GetItemForCreate(ICreateParam param)
        {
            PrepareItemResult<T> pir = new PrepareItemResult<T>();
            try
            {
                // Only the Insert right is checked here. When it passes, the factory's result is
                // returned as is; a missing right or an exception yields an error result instead.
                if (CheckUserRight.IsCheckRights<T>(GetRightType(ExecuteType.Insert)))
                {
                    return GetCreateItemStrategyFactory(param).Get();
                }
                else
                {
                    pir.AddError("Отсутствуют права на данную операцию.");
                }
            }
            catch (Exception ex)
            {
                pir.AddError("Ошибка создания объекта для добвления." + Platform.Common.ExceptionHelper.GetFullMessage(ex));
            }

            return pir;
        }

        /// <summary>
        ///  Получить фабрику для получения объекта на добавление
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected virtual IGetItemForCreateStrategyFactory<T> GetCreateItemStrategyFactory(ICreateParam param)
        {
            // A new factory is built per call with the current user's inspector and inspectorate.
            return new GetItemForCreateStrategyFactory<T>(uow, param, CurrentUserInspector, CurrentUserInspectorate);
        }
    }
}
