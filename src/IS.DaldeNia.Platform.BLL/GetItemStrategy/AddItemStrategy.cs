/*
 * Builds the entity to insert. A fresh object from the DAO receives the incoming item's values
 * through the EF context, and the inspector and inspectorate references are then copied by hand.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Стратегия получения объекта для добавления
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public class AddItemStrategy<T> : AbstarctItemStrategy<T> where T : DomainObject, new()
    {
        public AddItemStrategy(IAbstractDAO<T> dao, UnitOfWorkBase uow) : base(dao, uow) { }

        /// <summary>
        /// Sealed, so subclasses customise only CreateItem.
        /// </summary>
        public sealed override T GetItem(T item)
        {
            T itemFromDb = CreateItem(item);
            // SetValues copies scalar property values only, so navigation references need the
            // explicit copies below.
            uow._context.Entry(itemFromDb).CurrentValues.SetValues(item);
            // itemFromDb has the same type T as item, so the interface check on item makes the
            // cast on itemFromDb valid too.
            if (item is IInspectorObjectDomainObject)
            {
                (itemFromDb as IInspectorObjectDomainObject).Inspector = (item as IInspectorObjectDomainObject).Inspector;
            }
            if (item is IInspectorateObjectDomainObject)
            {
                (itemFromDb as IInspectorateObjectDomainObject).Inspectorate = (item as IInspectorateObjectDomainObject).Inspectorate;
            }
            return itemFromDb;
        }

        /// <summary>
        /// By default the argument is ignored and the DAO creates a blank entity; override to build
        /// it differently.
        /// </summary>
        protected virtual T CreateItem(T item)
        {
            return dao.Create();
        }
    }
}
