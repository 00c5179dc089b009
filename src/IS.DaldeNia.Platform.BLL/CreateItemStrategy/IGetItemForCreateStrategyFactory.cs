using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy
{
    /// <summary>
    /// Фабрика стратегий получения нового экземпляра объекта DomainObject
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IGetItemForCreateStrategyFactory<T> where T : DomainObject, new()
    {
        /// <summary>
        /// Unlike IGetItemForCreateStrategy, this returns a PrepareItemResult wrapper rather than a
        /// bare T.
        /// </summary>
        PrepareItemResult<T> Get();
    }
}
