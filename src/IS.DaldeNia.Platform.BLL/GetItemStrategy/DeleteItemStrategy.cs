/*
 * For deletion the entity is reloaded by the incoming item's Id and returned as is, so every other
 * value sent from the form is ignored.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Стратегия получения объекта для удаления
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public class DeleteItemStrategy<T> : AbstarctItemStrategy<T> where T : DomainObject, new()
    {
        public DeleteItemStrategy(IAbstractDAO<T> dao, UnitOfWorkBase uow) : base(dao, uow) { }

        /// <summary>
        /// Sealed, so subclasses change only how CreateItem finds the entity.
        /// </summary>
        public sealed override T GetItem(T item)
        {
            return CreateItem(item);
        }

        protected virtual T CreateItem(T item)
        {
            // dao must also implement IAbstractGetIdDAO<T>, otherwise this cast throws
            // InvalidCastException.
            return ((IAbstractGetIdDAO<T>)dao).GetById(item.Id);
        }

        private void SetValueNotAllowModifireInUpdate(T itemFormBase, T jsonItem)
        {
            if (itemFormBase is IInspectorIdDomainObject)
            {
                ((IInspectorIdDomainObject)jsonItem).Inspector_Id = ((IInspectorIdDomainObject)itemFormBase).Inspector_Id;
            }
            if (itemFormBase is IInspectorIdNullableDomainObject)
            {
                ((IInspectorIdNullableDomainObject)jsonItem).Inspector_Id = ((IInspectorIdNullableDomainObject)itemFormBase).Inspector_Id;
            }
        }
    }
}
