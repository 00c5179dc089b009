/*
 * The default creation strategy, which returns a fresh T from the parameterless constructor. The
 * unit of work and creation parameters are kept for subclasses, which can override Get and the DAO
 * factory built over that unit of work.
 */
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy.Strategies
{
    public class DefaultItemStrategy<T> : IGetItemForCreateStrategy<T> where T : DomainObject, new()
    {
        protected UnitOfWorkBase uow;
        protected ICreateParam createParam;

        public DefaultItemStrategy(UnitOfWorkBase uow, ICreateParam createParam)
        {
            this.uow = uow;
            this.createParam = createParam;
        }

        /// <summary>
        /// The base version ignores uow and createParam.
        /// </summary>
        public virtual T Get() => new T();

        protected virtual IGetDAOFactory GetDAOFactory() => new GetDAOFactory(uow);
    }
}
