using IS.DaldeNia.Platform.Core.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Enum;
using System.Collections.Generic;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL
{
    /// <summary>
    ///   Абстрактный класс для реализации CRUD (Create-Read-Update-Delete)  операций.
    ///   Класс предполагает реализацию DTO - Data transfer object - объектов передачи данных.
    /// </summary>
    /// <typeparam name="DTO">DTO объект</typeparam>
    /// <typeparam name="T">Доменной объект</typeparam>
    public abstract class AbstractCRUDBLLDTO<DTO, T> : AbstractCRUDBLLDTO<DTO, T, BaseQueryParam>
        where DTO : BaseDataTransferObject, new()
        where T : DomainObject, new()
    {
        /// <summary>
        /// Shorthand for DTOs queried with BaseQueryParam.
        /// </summary>
        public AbstractCRUDBLLDTO(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow)
        {
        }
    }
    /// <summary>
    ///   Абстрактный класс для реализации CRUD (Create-Read-Update-Delete)  операций.
    ///   Класс предполагает реализацию DTO - Data transfer object - объектов передачи данных.
    /// </summary>
    /// <typeparam name="DTO">DTO объект</typeparam>
    /// <typeparam name="T">Доменной объект</typeparam>
    public abstract class AbstractCRUDBLLDTO<DTO, T, TParam> : IAbstractCRUDBLL<DTO, TParam>, IAbstractCRUDBLLDTO<DTO, T>
        where DTO : BaseDataTransferObject, new()
        where T : DomainObject, new()
        where TParam : Core.Data.Infrastructure.Interface.IQueryParam
      
    {
        /// <summary>
        /// Every operation delegates to this domain BLL. DTOs are mapped to domain objects on the
        /// way in and back to DTOs on the way out.
        /// </summary>
        protected IAbstractCRUDBLL<T, TParam> DomainCRUDBLL;

        /// <summary>
        ///  Unit of Work
        /// </summary>
        protected UnitOfWorkBase uow;

        /// <summary>
        ///  Права пользователя для работы
        /// </summary>
        protected List<UserRights> userRights;

        protected abstract IAbstractCRUDBLL<T, TParam> CreateDomainBLL();

        public abstract DTO MappingToDTO(T item);

        public abstract T MappingToDomainObject(DTO item);

        /// <summary>
        /// Private, so derived classes must go through the constructor that takes rights and the
        /// unit of work.
        /// </summary>
        private AbstractCRUDBLLDTO()
        {
        }

        public AbstractCRUDBLLDTO(List<UserRights> userRights, UnitOfWorkBase uow) : this()
        {
            this.uow = uow;

            this.userRights = userRights;

            // CreateDomainBLL is called from this constructor, before the derived constructor body
            // runs. An override can rely on uow and userRights set just above, but not on fields
            // assigned in the derived constructor.
            DomainCRUDBLL = CreateDomainBLL();
        }

        /// <summary>
        /// Признак что удаление будет без сохранения в БД. Единственное и конечное действие удаления = метод Save
        /// </summary>
        public bool IsDeleteWithoutSave
        {
            // The flag lives on the domain BLL, so setting it here changes the behaviour of that
            // instance.
            get
            {
                return DomainCRUDBLL.IsDeleteWithoutSave;
            }
            set
            {
                DomainCRUDBLL.IsDeleteWithoutSave = value;
            }
        }

        /// <summary>
        ///  Признак того что изменении не сохраняются в Бд. 
        /// Необходимо вызывать для их сохранения метод Save
        /// </summary>
        public bool IsChangeWithoutSave
        {
            get
            {
                return DomainCRUDBLL.IsChangeWithoutSave;
            }
            set
            {
                DomainCRUDBLL.IsChangeWithoutSave = value;
            }
        }


        /// <summary>
        ///  Сохранение объекта с предварительной проверкой
        /// </summary>
        /// <param name="item">Объект для сохранения</param>
        /// <returns></returns>
        public ResultSave Save(DTO item, QueryParamDeserialize queryParamDeserialize,
            BaseParamValidate baseParamValidate)
        {
            // Validation and saving work on the mapped domain object, not on the DTO.
            return DomainCRUDBLL.Save(MappingToDomainObject(item), queryParamDeserialize, baseParamValidate);
        }

        /// <summary>
        ///  Добавление или изменение объекта со предварительной подготовкой
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ResultSave SaveWithPrepareItem(DTO item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize, BaseParamValidate baseParamValidate)
        {
            return DomainCRUDBLL.SaveWithPrepareItem(MappingToDomainObject(item), executeType, queryParamDeserialize, baseParamValidate);
        }

        /// <summary>
        ///  Удаления объекта
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ResultSave DeleteItem(long id, BaseParamValidate baseParamValidate, QueryParamDeserialize queryParamDeserialize)
        {
            return DomainCRUDBLL.DeleteItem(id, baseParamValidate, queryParamDeserialize);
        }

        /// <summary>
        ///  Получение объекта по идентификатору
        /// </summary>
        /// <param name="id"></param>
        public DTO GetById(long id)
        {
            // Goes through the domain GetById, so the Select right and the Select preparation
            // apply.
            return MappingToDTO(DomainCRUDBLL.GetById(id));
        }

        /// <summary>
        ///  Получение данных для вывода в грид  (DevExpress)
        /// </summary>
        /// <param name="param">Параметры. См. описание класса QueryParam</param>
        /// <returns></returns>
        public List<DomainObject> GetData(BaseQueryParam param, out Dictionary<string, object> totalSummary)
        {
            return DomainCRUDBLL.GetData(param, out totalSummary);
        }

        public CheckUserRight CheckUserRight
        {
            get { return DomainCRUDBLL.CheckUserRight; }
        }

        public IAbstractDAO<DTO> GetCRUDDAO()
        {
            // There is no DAO for DTOs; callers must use the domain BLL instead.
            throw new System.NotImplementedException("Реализация недоступна для DTO");
        }


        /// <summary>
        ///  Получение объекта для добавления с предустановленными значениями 
        /// </summary>
        /// <param name="param">Параметры для подготовки объекта</param>
        /// <returns></returns>
        public PrepareItemResult<DTO> GetItemForCreate(ICreateParam param)
        {
            var domainResult = DomainCRUDBLL.GetItemForCreate(param);

            // Errors and messages come from the domain result. Item is mapped even when the domain
            // result failed and holds no item, so MappingToDTO must accept that input.
            PrepareItemResult<DTO> result = domainResult.CloneWithItem<DTO>();

            result.Item = MappingToDTO(domainResult.Item);

            return result;

        }

        public ValidateResult IsValidate(DTO item, BaseParamValidate baseParamValidate)
        {
            return DomainCRUDBLL.IsValidate(MappingToDomainObject(item), baseParamValidate);
        }

        /// <summary>
        ///  Подготовка объекта полученного из десериализации к добавлению/изменению в БД.
        ///  Проверяется прав на действия пользователи над объектом.
        ///  Метод возвращает получен полностью готовый объект
        /// </summary>

        public PrepareItemResult<DTO> PrepareItem(DTO item, ExecuteType executeType, QueryParamDeserialize queryParamDeserialize)
        {
            var domainResult = DomainCRUDBLL.PrepareItem(MappingToDomainObject(item),executeType, queryParamDeserialize);

            // As with GetItemForCreate, MappingToDTO is called even when preparation failed and
            // the domain item may be missing.
            PrepareItemResult<DTO> result = domainResult.CloneWithItem<DTO>();

            result.Item = MappingToDTO(domainResult.Item);

            return result;
        }

        /// <summary>
        ///  Создание нового объекта (физическое создание объекта в памяти)
        /// </summary>
        /// <returns></returns>
        public DTO CreateItem()
        {
            return MappingToDTO(DomainCRUDBLL.CreateItem());
        }

        public DTO GetById(long id, ExecuteType executeType)
        {
            return MappingToDTO(DomainCRUDBLL.GetById(id, executeType));
        }
    }
}
