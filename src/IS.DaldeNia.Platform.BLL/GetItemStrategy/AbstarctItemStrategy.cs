using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Базовая стратегия получения объекта для выполнения действия
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public abstract class AbstarctItemStrategy<T> : Interface.IGetItemStrategy<T> where T : DomainObject, new()
    {
        protected IAbstractDAO<T> dao;
        protected UnitOfWorkBase uow;
        /// <summary>
        /// Получение объекта для выполнения действия
        /// </summary>
        /// <param name="item">Объект с формы</param>
        /// <returns>Объект для выполнения действия</returns>
        public abstract T GetItem(T item);

        public AbstarctItemStrategy(IAbstractDAO<T> dao, UnitOfWorkBase uow)
        {
            this.uow = uow;
            this.dao = dao;
        }

        /// <summary>
        /// Each call returns a new DAO factory over the same unit of work.
        /// </summary>
        protected virtual IGetDAOFactory GetDAOFactory()
        {
            return new GetDAOFactory(uow);
        }
    }
}
