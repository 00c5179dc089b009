/*
 * For viewing, the form's values are discarded and the entity is loaded by the item's Id; dao must
 * also implement IAbstractGetIdDAO<T>, otherwise the cast throws.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Стратегия получения объекта для просмотра
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public class SelectItemStrategy<T> : AbstarctItemStrategy<T> where T : DomainObject, new()
    {
        public SelectItemStrategy(IAbstractDAO<T> dao, UnitOfWorkBase uow) : base(dao, uow) { }

        public override T GetItem(T item)
        {
            return ((IAbstractGetIdDAO<T>)dao).GetById(item.Id);
        }
    }
}
