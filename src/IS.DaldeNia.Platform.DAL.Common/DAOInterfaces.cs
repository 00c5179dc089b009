/*
 * Shared data-access contracts. IAbstractDAO and IAbstractGetIdDAO are constrained to DomainObject
 * and are combined by specific interfaces such as ISpecialDocumentDAO and IInspectorDAO.
 * IPlatformOptionDAO, IRoleDAO and IPhotocopyDAO are implemented by classes in DAO.cs.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public interface IAbstractDAO<T> where T : DomainObject
    {
        List<T> GetAll();

        T Create();

        void Delete(T item);

        void DeleteFromLocal(T item);

        void DeleteAndCommit(T item);

        T GetLocalByIdWithAllowIssueInContext(long id);
    }

    /// <summary>
    /// Выборка для грида: отбор, сортировка, страница и итоги
    /// </summary>
    public interface IAbstractGetAllDAO
    {
        List<DomainObject> GetAll(BaseQueryParam param, out List<KeyDecimalValue> summary);
    }

    public interface IAbstractGetIdDAO<T> where T : DomainObject
    {
        T GetById(long id);
    }

    public interface IInspectorDAO : IAbstractGetIdDAO<Inspector>
    {
        List<Inspector> GetByInspectorateId(long inspectorate_Id);

        List<Inspector> GetWithoutRegionInspector();
    }

    public interface IRoleDAO
    {
        IQueryable<Role> GetAllQueryable();
    }

    public interface IPlatformOptionDAO
    {
        RegionOption GetByOptionTypeId(long optionTypeId);
    }

    public interface IPhotocopyDAO
    {
        /// <summary>
        /// In PhotocopyDAO this returns 0 for an object with no images, so the next image number is
        /// the result plus one.
        /// </summary>
        int GetMaxNumber(string objectType, long object_Id);
    }

    /// <summary>
    /// Получение булевой областной опции
    /// </summary>
    public interface IGetOption
    {
        bool GetOptionBoolean(long optionTypeId);
    }
}
