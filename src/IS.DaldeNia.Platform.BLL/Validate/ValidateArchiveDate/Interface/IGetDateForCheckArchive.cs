using IS.DaldeNia.Platform.Core.Data;
using System;
namespace IS.DaldeNia.Platform.BLL.Validate.ValidateArchiveDate.Interface
{
    /// <summary>
    /// Интерфейс, который определяет нужно ли вытаскивать дату для проверки архива или нет
    /// В случаи положительного ответа, вернуть возможно требуемую дату
    /// </summary>
    public interface IGetDateForCheckArchive
    {
        /// <summary>
        /// null means the item needs no archive check; otherwise the date to check.
        /// </summary>
        DateTime? Get(DomainObject item);
    }
}
