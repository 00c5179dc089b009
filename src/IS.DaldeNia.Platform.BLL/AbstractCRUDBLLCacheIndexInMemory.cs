/*
 * Keeps an in-memory copy of all rows of T on top of the CRUD base. When an instance is built
 * while the shared cache is empty, it loads the cache from the DAO. Get-all reads are then served
 * from that list, and successful saves and deletes patch it. Changes never edit the list in place:
 * each builds a new list and swaps the static reference under a static lock, so a reader holding
 * the old list keeps a stable snapshot.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL
{
    public abstract class AbstractCRUDBLLCacheIndexInMemory<T> : AbstractCRUDBLLCacheIndexInMemory<T, BaseQueryParam>, BLL.Interface.IAbstractCRUDBLL<T>
        where T : DomainObject, new()
    {
        public AbstractCRUDBLLCacheIndexInMemory(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow)
        {
        }

        public AbstractCRUDBLLCacheIndexInMemory(List<UserRights> userRights, UnitOfWorkBase uow, BLL.Interface.ICheckRightItem checkRightItem) : base(userRights, uow, checkRightItem)
        {
        }
    }

    /// <summary>
    /// Базовый BLL с кэшированием данных в кэш приложения Index
    /// </summary>
    public abstract class AbstractCRUDBLLCacheIndexInMemory<T, TParam> : AbstractCRUDBLL<T, TParam>
    where T : DomainObject, new()
    where TParam : Core.Data.Infrastructure.Interface.IQueryParam
    {
        public AbstractCRUDBLLCacheIndexInMemory(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow)
        {
            InitCacheReposytory();
        }

        public AbstractCRUDBLLCacheIndexInMemory(List<UserRights> userRights, UnitOfWorkBase uow, BLL.Interface.ICheckRightItem checkRightItem) : base(userRights, uow, checkRightItem)
        {
            InitCacheReposytory();
        }

        private void InitCacheReposytory()
        {
            // Each instance gets its own CacheRepository object, but all share one static list.
            // Loading happens only when that list is null or empty, so an empty table is reloaded
            // on every construction.
            _cacheRepository = new CacheRepository<T>(uow);
            lock (_cacheLock)
            {
                if (CacheRepository<T>.ListCacheReposytory == null || CacheRepository<T>.ListCacheReposytory.Count == 0)
                {
                    CacheRepository<T>.ListCacheReposytory = GetCRUDDAO().GetAll();
                }
            }
        }

        /// <summary>
        /// Because it is nested in a generic class, this type and its static list exist once per
        /// closed combination of T, TParam and T2.
        /// </summary>
        private class CacheRepository<T2> : AbstractDAO<T2>
            where T2 : DomainObject
        {
            public CacheRepository(UnitOfWorkBase unitOfWork) : base(unitOfWork)
            {
            }

            protected override IQueryable<T2> DbSetView
            {
                get
                {
                    // Queries run as LINQ to Objects over the current list rather than against the
                    // database.
                    return ListCacheReposytory.AsQueryable();
                }
            }
            public static List<T2> ListCacheReposytory { get; internal set; }
        }
        private CacheRepository<T> _cacheRepository;
        // Кэш общий для всех запросов: список не меняется на месте, изменения заменяют его под блокировкой
        private static readonly object _cacheLock = new object();

        /// <summary>
        /// Routes the base class's get-all reads to the cached list.
        /// </summary>
        protected override IAbstractGetAllDAO GetAllDAO()
        {
            return _cacheRepository;
        }

        public static List<T> GetListCacheRepository
        {
            get
            {
                return CacheRepository<T>.ListCacheReposytory;
            }
        }

        protected override ResultSave SaveContext(T item, ResultSave resultSave, QueryParamDeserialize queryParamDeserialize)
        {
            ResultSave resultSaveBase = base.SaveContext(item, resultSave, queryParamDeserialize);
            // The item is patched into the cache whenever the base reports IsSaved, which includes
            // the held-back IsChangeWithoutSave path.
            if (resultSaveBase.IsSaved == true)
            {
                AddParamInChache(item);
            }

            return resultSaveBase;
        }

        protected override ResultSave DeleteSaveContext(PrepareItemResult<T> prepareItemResult, BaseParamValidate baseParamValidate, ResultSave resultSave)
        {
            ResultSave resultSaveBase = base.DeleteSaveContext(prepareItemResult, baseParamValidate, resultSave);
            if (resultSaveBase.IsSaved == true)
            {
                lock (_cacheLock)
                {
                    // A null cache is replaced here by an empty list, which makes the next
                    // constructor reload it from the DAO.
                    CacheRepository<T>.ListCacheReposytory =
                      DeleteParamInChache(prepareItemResult.Item.Id);
                }
            }

            return resultSaveBase;
        }

        private List<T> DeleteParamInChache(long id)
        {
            if (CacheRepository<T>.ListCacheReposytory != null)
            {
                // Returns a filtered copy and leaves the current list untouched.
                return CacheRepository<T>.ListCacheReposytory.Where(x => x.Id != id).ToList();
            }
            return new List<T>();
        }

        private void AddParamInChache(T item)
        {
            lock (_cacheLock)
            {
                // Any entry with the same id is replaced by appending the item, e.g. ids [1,2,3]
                // with item 2 saved give [1,3,2]. Nothing is added while the cache is null.
                if (CacheRepository<T>.ListCacheReposytory != null)
                {
                    List<T> list = DeleteParamInChache(item.Id);
                    list.Add(item);
                    CacheRepository<T>.ListCacheReposytory = list;
                }
            }
        }
    }
}
