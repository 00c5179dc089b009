/*
 * Generic data access over the unit of work's DbSet. Every read goes through DbSetView, which by
 * default exposes only the entities already tracked in the set's Local collection. Create and
 * Delete change only the context, and DeleteAndCommit alone calls SaveChanges.
 * GetAll(BaseQueryParam) filters, sorts, totals and pages rows in memory, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// The non-generic base only holds the unit of work shared by derived DAOs.
    /// </summary>
    public abstract class AbstractDAO
    {
        protected readonly UnitOfWorkBase uow;

        protected AbstractDAO(UnitOfWorkBase unitOfWork)
        {
            uow = unitOfWork;
        }
    }

    /// <summary>
    /// Базовый DAO: запросы выполняются над строками контекста
    /// </summary>
    public abstract class AbstractDAO<T> : AbstractDAO, IAbstractDAO<T>, IAbstractGetAllDAO, IAbstractGetIdDAO<T>
        where T : DomainObject
    {
        protected AbstractDAO(UnitOfWorkBase unitOfWork)
            : base(unitOfWork)
        {
        }

        /// <summary>
        /// This is virtual so a subclass can narrow the rows that every read method sees.
        /// </summary>
        protected virtual IQueryable<T> DbSetView
        {
            get { return uow.DbSet<T>().Local.AsQueryable(); }
        }

        public List<T> GetAll()
        {
            return DbSetView.ToList();
        }

        public IQueryable<T> GetAllQueryable()
        {
            return DbSetView;
        }

        /// <summary>
        /// Returns null when no visible row has the id.
        /// </summary>
        public T GetById(long id)
        {
            return DbSetView.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Новый объект, добавленный в контекст
        /// </summary>
        public T Create()
        {
            // Passing true allows non-public constructors such as SpecialDocumentState's, and
            // because the item is added immediately, the next SaveChanges inserts it even if the
            // caller drops it.
            var item = (T)Activator.CreateInstance(typeof(T), true);
            uow.DbSet<T>().Add(item);
            return item;
        }

        public void Delete(T item)
        {
            uow.DbSet<T>().Remove(item);
        }

        /// <summary>
        /// Удаление только из контекста, без сохранения
        /// </summary>
        public void DeleteFromLocal(T item)
        {
            Delete(item);
        }

        public void DeleteAndCommit(T item)
        {
            Delete(item);
            uow.SaveChanges();
        }

        /// <summary>
        /// Объект, уже находящийся в контексте, иначе null
        /// </summary>
        public T GetLocalByIdWithAllowIssueInContext(long id)
        {
            // This reads Local directly, bypassing any DbSetView override.
            return uow.DbSet<T>().Local.FirstOrDefault(x => x.Id == id);
        }

        public List<DomainObject> GetAll(BaseQueryParam param, out List<KeyDecimalValue> summary)
        {
            var rows = DbSetView.ToList();
            // Only EQUALS filters apply, and others are ignored. Values are compared as strings,
            // so PaymentGroup_Id 1 matches "1" and a null value matches an empty string; an
            // unknown field name makes GetValue throw.
            foreach (var search in param.searchFields.Where(x => x.Type == TypeTableFilterConsts.EQUALS))
            {
                var property = typeof(T).GetProperty(search.Field);
                rows = rows.Where(x => Convert.ToString(property.GetValue(x)) == search.Value).ToList();
            }

            if (!string.IsNullOrWhiteSpace(param.sortDefault))
            {
                // "Code:true" sorts descending, and anything else after the colon, or no colon,
                // sorts ascending.
                var sort = param.sortDefault.Split(':');
                var property = typeof(T).GetProperty(sort[0]);
                rows = (sort.Length > 1 && sort[1] == "true" ? rows.OrderByDescending(x => property.GetValue(x)) : rows.OrderBy(x => property.GetValue(x))).ToList();
            }

            summary = new List<KeyDecimalValue>();
            // A null summary list gives no totals. COUNT is the filtered row count, and SUM treats
            // null values as 0.
            foreach (var summaryParam in param.summary ?? new List<SummaryQueryParam>())
            {
                var property = typeof(T).GetProperty(summaryParam.Name);
                summary.Add(new KeyDecimalValue(summaryParam.Name, summaryParam.SummaryType == SummaryType.COUNT
                    ? rows.Count
                    : rows.Sum(x => Convert.ToDecimal(property.GetValue(x) ?? 0m))));
            }

            // Totals are taken before paging, so they cover every filtered row; with 25 rows,
            // start 20 and limit 10, the page holds 5, and a limit of 0 returns all rows from
            // start.
            IEnumerable<T> page = rows.Skip(param.start);
            if (param.limit > 0)
                page = page.Take(param.limit);
            return page.Cast<DomainObject>().ToList();
        }
    }
}
