using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.Core.Infrastructure
{
    /// <summary>
    /// Базовый объект передачи данных (DTO)
    /// </summary>
    public abstract class BaseDataTransferObject : DomainObject
    {
    }
}
