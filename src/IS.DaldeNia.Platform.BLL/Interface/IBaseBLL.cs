using IS.DaldeNia.Platform.Core.Data;
using System.Collections.Generic;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
namespace IS.DaldeNia.Platform.BLL.Interface
{
    /// <summary>Интерфейс IBaseBLL </summary>
    /// <typeparam name="T">Класс модели, над которой планируется производить операции в CRUD</typeparam>
    /// <typeparam name="TParam">Класс параметров для выборки на сервере</typeparam>    
    public interface IBaseBLL<T, TParam> where T : DomainObject, new() where TParam : Core.Data.Infrastructure.Interface.IQueryParam
    {
        /// <summary>
        /// Интефейс проверки прав
        /// </summary>
        CheckUserRight CheckUserRight { get; }

        /// <summary>
        /// Производит валидацию объекта
        /// </summary>
        /// <param name="item"></param>
        /// <param name="baseParamValidate"></param>        
        /// <returns></returns>
        ValidateResult IsValidate(T item, BaseParamValidate baseParamValidate);
        
        /// <summary>
        /// Возвращает коллекцию объектов, отобранных согласно полученным параметрам фильтра
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        List<DomainObject> GetData(BaseQueryParam param, out Dictionary<string, object> totalSummary);

        /// <summary>
        /// Возвращает вызываемый объект
        /// </summary>
        /// <param name="id">Id объекта</param>
        /// <returns></returns>
        T GetById(long id);
    }
}
