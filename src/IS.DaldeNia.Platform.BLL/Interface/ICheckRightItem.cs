using IS.DaldeNia.Platform.Core.Data;
using System;
namespace IS.DaldeNia.Platform.BLL.Interface
{       
    /// <summary>
    /// Интерфейс проверки инспектората пользователя на права доступа к обьекту
    /// </summary>
    public interface ICheckRightItem
    {     
        /// <summary>
        /// Метод проверяет принадлежность пользователя конкретному объекту или его потомку
        /// Если есть права на редактирование/удаление, то он может работать с данными объектами или его потомками (в зависимости от языка)
        /// </summary>
        /// <typeparam name="T"></typeparam>   
        /// <param name="inspector">проверяемый инспектор</param>
        /// <param name="item">проверяемый объект</param>
        /// <param name="itemInspectorate_Id">возвращает id инспектората, с которым сравнили инспектора</param>
        /// <returns></returns>
        bool CheckInspectorateCRUDRights<T>(Inspector inspector, T item, out Nullable<long> itemInspectorate_Id);

        /// <summary>
        /// Takes no arguments, so any message about a failed check must be kept by the
        /// implementation between calls; call it on the same instance after
        /// CheckInspectorateCRUDRights.
        /// </summary>
        string GetErrorMessage();
    }
}
