/*
 * Prepares a new domain object for insertion. Get asks the strategy from GetStrategy for a fresh
 * item, stamps the current inspector and inspectorate onto it, and reports success or an error in
 * a PrepareItemResult. Subclasses change how the item is built by overriding GetStrategy, and the
 * constructor's fields feed both steps.
 */
using System;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;
using IS.DaldeNia.Platform.BLL.Infrastructure;

namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy
{
    /// <summary>
    /// Фабрика создания подготовленного для добавления объекта - Прототип
    /// </summary>
    public class GetItemForCreateStrategyFactory<T> : IGetItemForCreateStrategyFactory<T> where T : DomainObject, new()
    {
        /// <summary>
        /// Unit of work.
        /// </summary>
        protected UnitOfWorkBase uow;
        /// <summary>
        /// Параметры создания объекта
        /// </summary>
        protected ICreateParam param;
        /// <summary>
        /// Текущий инспектор
        /// </summary>
        protected Inspector currentInspector;
        /// <summary>
        /// Текущее инспекторское управление
        /// </summary>
        protected Inspectorate currentInspectorate;

        /// <summary>
        /// Hidden so that every instance receives the unit of work, create parameters, inspector
        /// and inspectorate that Get relies on.
        /// </summary>
        private GetItemForCreateStrategyFactory() { }

        public GetItemForCreateStrategyFactory(UnitOfWorkBase uow, ICreateParam param, Inspector inspector, Inspectorate inspectorate)
        {
            this.uow = uow;
            this.param = param;

            this.currentInspector = inspector;
            this.currentInspectorate = inspectorate;
        }

        /// <summary>
        /// Получить стратегию создания объекта.
        /// </summary>
        /// <returns></returns>
        protected virtual IGetItemForCreateStrategy<T> GetStrategy()
        {
            // The default builds DefaultItemStrategy from the same unit of work and parameters;
            // override this to plug in another strategy.
            return new Strategies.DefaultItemStrategy<T>(uow, param);
        }

        public PrepareItemResult<T> Get()
        {
            PrepareItemResult<T> result = new PrepareItemResult<T>();
            try
            {
                result.Item = GetStrategy().Get();
                // Runs after the strategy returns, so the stamping happens whichever strategy a
                // subclass supplies.
                new SetInspectorareAndInspectorInItem(currentInspector, currentInspectorate).SetItemIdInspectorAndInspectorate<T>(result.Item);
                result.IsSuccessPrepare = true;
            }
            catch (Exception exc)
            {
                // Exceptions from either step land here. If the stamping step throws, result.Item
                // already holds the strategy's item, but IsSuccessPrepare was never set to true.
                result.AddError("Ошибка создания объекта для добвления." + Platform.Common.ExceptionHelper.GetFullMessage(exc));
            }
            return result;
        }
    }
}
