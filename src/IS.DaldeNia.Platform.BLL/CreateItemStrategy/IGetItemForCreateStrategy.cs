using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy
{
    /// <summary>
    /// Базовая стратегия получения экземпляра нового объекта DomainObject при отображении формы создания (ShowItemForCreate)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IGetItemForCreateStrategy<T> where T : DomainObject, new()
    {
        /// <summary>
        /// T needs a parameterless constructor, so an implementation can build the instance with
        /// new T().
        /// </summary>
        T Get();
    }
}
