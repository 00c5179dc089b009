/*
 * Maps each ExecuteType (Add, Edit, Delete, View) to a strategy. All four are created once per
 * factory over the same DAO and unit of work, so repeated GetStrategy calls for one type return
 * the same object. Callers can remove or swap registrations, and GetStrategy throws for any type
 * that has no strategy.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.DAL.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Фабрика создания сратегий получения объектов для выполнения действий
    /// </summary>
    /// <typeparam name="T">Тип обекта</typeparam>
    public class GetItemStrategyFactory<T> where T : DomainObject, new()
    {
        /// <summary>
        /// One strategy per ExecuteType; Dictionary.Add throws if a key is registered twice.
        /// </summary>
        private Dictionary<ExecuteType, Interface.IGetItemStrategy<T>> listStrategies;

        public GetItemStrategyFactory(IAbstractDAO<T> dao, UnitOfWorkBase uow)
        {
            listStrategies = new Dictionary<ExecuteType, Interface.IGetItemStrategy<T>>();

            listStrategies.Add(ExecuteType.Add, new AddItemStrategy<T>(dao, uow));
            listStrategies.Add(ExecuteType.Edit, new EditItemStrategy<T>(dao, uow));
            listStrategies.Add(ExecuteType.Delete, new DeleteItemStrategy<T>(dao, uow));
            listStrategies.Add(ExecuteType.View, new SelectItemStrategy<T>(dao, uow));
        }

        /// <summary>
        /// Вернуть синслонтон зарегистрированной стратегии объекта по коду стратегии
        /// </summary>
        /// <param name="executeType">Код сратегии</param>
        /// <returns>Стратегия объекта</returns>
        public Interface.IGetItemStrategy<T> GetStrategy(ExecuteType executeType)
        {
            // When the key is absent, SingleOrDefault yields a default KeyValuePair whose Value is
            // null, and that null is how a missing type is detected. A key registered with a null
            // strategy is rejected the same way.
            var item = listStrategies.SingleOrDefault(x => x.Key == executeType);
            if (item.Value == null)
            {
                throw new Exception($"Неизвестный тип стратегии {executeType} при создании объекта для изменения.");
            }

            return item.Value;
        }

        public void DeleteStrategy(ExecuteType executeType)
        {
            // An unknown type is skipped silently.
            var item = listStrategies.SingleOrDefault(x => x.Key == executeType);
            if (item.Value != null)
            {
                listStrategies.Remove(executeType);
            }
        }

        public void ReplaceStrategy(ExecuteType executeType, Interface.IGetItemStrategy<T> newStrategy)
        {
            // Removing first lets Add succeed for a type that is already registered. If the key
            // exists but holds null, it is not removed and Add throws ArgumentException.
            var item = listStrategies.SingleOrDefault(x => x.Key == executeType);
            if (item.Value != null)
            {
                listStrategies.Remove(executeType);
            }
            listStrategies.Add(executeType, newStrategy);
        }
    }
}
