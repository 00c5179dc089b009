using System.Collections.Generic;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;

namespace IS.DaldeNia.Platform.BLL.Interface
{
    /// <summary>
    ///     Интерфейс для почти всех реализаций изменения дочерних объектов (список объектов) в дочерней сущности
    /// Производитили сравнение дочерних объектов по оригинальному и модифицированному, удаялить недостающие, добавить
    /// вновь найденные
    /// </summary>
    /// <typeparam name="T">класс дочерней сущности</typeparam>
    internal interface IChangeChildListInDomainObject<T, MainObject>
        where T : DomainObject, new()
        where MainObject : DomainObject, new()
    {
        /// <summary>
        /// Returns nothing, so all changes land in prepareItemResult. nameFieldMain is a plain
        /// string, so the compiler does not check it against any member name.
        /// </summary>
        void ChangeChildren(PrepareItemResult<MainObject> prepareItemResult, ICollection<T> listChildren,
            string nameFieldMain);
    }
}
