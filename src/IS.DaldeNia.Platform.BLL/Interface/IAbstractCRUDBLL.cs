using IS.DaldeNia.Platform.BLL.CreateItemStrategy;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL.Interface
{
    /// <summary>
    /// Интерфейс AbstractCrudBLL. 
    /// Реализует операции - Save Prepare ... ver. 0.10
    /// В интерфейс передается функционал отбора данных с сервера (в batch и не batch вариантах), 
    /// а также создание объекта, призванного заменить существующий.
    /// </summary>
    /// <typeparam name="T">Класс модели, над которой планируется производить операции в CRUD</typeparam>
    /// <typeparam name="TParam">Класс параметров для выборки на сервере</typeparam>    
	public interface IAbstractCRUDBLL<T, TParam> : IBaseBLL<T, TParam>
		where T : DomainObject, new()
		where TParam : IS.DaldeNia.Platform.Core.Data.Infrastructure.Interface.IQueryParam
    {
		/// <summary>
		/// Удалять объект без вызова Save
		/// </summary>
		bool IsDeleteWithoutSave { get; set; }

		/// <summary>
		/// Вносить изменения без вызова Save (при сохранении объекта). 
		/// </summary>
		bool IsChangeWithoutSave { get; set; }

        /// <summary>
        /// Возвращает CRUD DAO его вызывающий
        /// </summary>
        /// <returns></returns>
        IAbstractDAO<T> GetCRUDDAO();

        /// <summary>
        /// Подготавливает позицию объекта к сохранению (сохраняет вызываемый объект и его дочерние объекты)
        /// </summary>
        /// <param name="item">Вызываемый объект</param>
        /// <param name="executeType">Режим проведения сохранения (открывать либо не открывать транзацкцию). 
        /// Выбор транзакции maybe надо убрать для того, чтобы вообще не вызывать лидирущую транзакцию на сохранение, 
        /// но maybe его и стоит оставить, чтобы продемонстрировать, что может случиться в случае сохранения без посылки в модель
        /// </param>
        PrepareItemResult<T> PrepareItem(T item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize);

        /// <summary>
        /// Производит сохранение объекта, включая дочерние объекты
        /// </summary>
        /// <param name="item">Вызываемый объект</param>        
        /// <param name="queryParamDeserialize">Параметры запроса от клиента</param>
        /// <param name="baseParamValidate">Параметры проверки</param>
        /// <returns>Операция прошла успешно/Операция потерпела неудачу</returns>                        
		ResultSave Save(T item, QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate);

		/// <summary>
		/// Takes the parameters of PrepareItem and of Save together, and returns ResultSave like
		/// Save rather than a PrepareItemResult, so the caller gets no prepared item back.
		/// executeType has the same meaning as in PrepareItem: whether a transaction is opened.
		/// queryParamDeserialize carries the client request parameters and baseParamValidate the
		/// validation parameters, as in Save.
		/// </summary>
		ResultSave SaveWithPrepareItem(T item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate);

        /// <summary>
        /// Удаляет объект. По умолчанию без сохранения (можно установить на сохранение)
        /// </summary>
        /// <param name="id">Id объекта</param>
        /// <param name="baseParamValidate">Параметры проверки</param>
        /// <param name="queryParamDeserialize">Параметры запроса от клиента</param>  
        /// <returns>Операция прошла успешно/Операция потерпела неудачу</returns>
        ResultSave DeleteItem(long id, BaseParamValidate baseParamValidate, QueryParamDeserialize queryParamDeserialize);

        /// <summary>
        /// Создает объект
        /// </summary>
        /// <returns>T - создаваемый объект</returns>
        T CreateItem();

        /// <summary>
        /// Возвращает объект со всеми необходимыми справочниками и подписчиками заполненными. Используется для того, чтобы вернуть объект для CreateItem и ShowItem
        /// </summary>
        /// <returns>Создает объект, который передается клиенту</returns>
        PrepareItemResult<T> GetItemForCreate(ICreateParam param);

        /// <summary>
        /// Возвращает объект по его Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="executeType">Режим проведения сохранения (открывать либо не открывать транзацкцию)</param>
        /// <returns></returns>
        T GetById(long id, ExecuteType executeType);
    }
}
