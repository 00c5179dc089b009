/*
 * Produces the entity to update. The stored object is looked up first among entities already in
 * the context and then in the database. Its inspector id is copied onto the incoming item, and
 * then all of the incoming item's scalar values overwrite the stored object's.
 */
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy
{
    /// <summary>
    /// Стратегия получения объекта для редактирования
    /// </summary>
    /// <typeparam name="T">Тип объекта</typeparam>
    public class EditItemStrategy<T> : AbstarctItemStrategy<T> where T : DomainObject, new()
    {
        public EditItemStrategy(IAbstractDAO<T> dao, UnitOfWorkBase uow) : base(dao, uow) { }

        public sealed override T GetItem(T item)
        {
            T itemFromDb = CreateItem(item);
            // Must run before SetValues: it writes the stored Inspector_Id into the incoming item,
            // so the copy that follows puts back the stored value instead of the one from the
            // form.
            SetValueNotAllowModifireInUpdate(itemFromDb, item);
            uow._context.Entry(itemFromDb).CurrentValues.SetValues(item);
            return itemFromDb;
        }

        /// <summary>
        /// Создание объекта для редактиварония
        /// </summary>
        /// <param name="item">Объект полученный из вне, с формы (json объект)</param>
        /// <returns>Объект загруженный из БД</returns>
        protected virtual T CreateItem(T item)
        {
            // Entities already in the context are checked first; only when that returns null is
            // the item queried by Id, which needs dao to implement IAbstractGetIdDAO<T>.
            T result = dao.GetLocalByIdWithAllowIssueInContext(item.Id);
            if (result == null)
            {
                result = ((IAbstractGetIdDAO<T>)dao).GetById(item.Id);
            }
            return result;
        }

        private void SetValueNotAllowModifireInUpdate(T itemFormBase, T jsonItem)
        {
            // Covers both the non-nullable and the nullable inspector id interfaces; jsonItem has
            // the same type T, so the casts hold.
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
