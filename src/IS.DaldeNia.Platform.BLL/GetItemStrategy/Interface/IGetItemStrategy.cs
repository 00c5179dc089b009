using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.GetItemStrategy.Interface
{    
    /// <summary>
    /// Стратегия получения экземпляра объекта DomainObject
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IGetItemStrategy<T> where T: DomainObject
    {
        /// <summary>
        /// T has no new() constraint here, unlike the create strategies, so implementations cannot
        /// construct T.
        /// </summary>
        T GetItem(T item);
    }

}
