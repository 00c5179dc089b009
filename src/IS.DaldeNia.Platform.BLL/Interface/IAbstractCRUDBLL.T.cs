using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.BLL.Interface
{
    /// <summary>
    /// Интерфейс AbstractCrudBLL с параметрами выборки по умолчанию
    /// </summary>
    public interface IAbstractCRUDBLL<T> : IAbstractCRUDBLL<T, BaseQueryParam>
        where T : DomainObject, new()
    {
    }
}
