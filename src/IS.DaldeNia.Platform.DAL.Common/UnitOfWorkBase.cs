/*
 * Wraps one EF DbContext whose loading and saving go through InMemoryDatabase: the constructor
 * passes the context to InMemoryDatabase.Load, SaveChanges hands it to InMemoryDatabase.Save, and
 * the server time comes from InMemoryDatabase too. DAOs share one instance and take their entity
 * sets from DbSet<T>; the context lives until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using IS.DaldeNia.Platform.Database;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Единица работы: контекст EF со всеми сохраненными строками
    /// </summary>
    public abstract class UnitOfWorkBase : IDisposable
    {
        protected UnitOfWorkBase(DbContext context)
        {
            _context = context;
            // Load is called in the constructor, before any DAO can read the context.
            InMemoryDatabase.Load(context);
        }

        public DbContext _context { get; private set; }

        public DbSet<T> DbSet<T>() where T : class
        {
            return _context.Set<T>();
        }

        /// <summary>
        /// Ошибки проверки добавленных и измененных объектов контекста
        /// </summary>
        public IEnumerable<DbEntityValidationResult> Validate()
        {
            return _context.GetValidationErrors();
        }

        public void SaveChanges()
        {
            InMemoryDatabase.Save(_context);
        }

        /// <summary>
        /// Имя таблицы типа T из метаданных EF
        /// </summary>
        public string GetTableName<T>()
        {
            var metadata = ((IObjectContextAdapter)_context).ObjectContext.MetadataWorkspace;
            // Single throws when T is not in the model or maps to more than one fragment, so only
            // simply mapped entity types work here.
            var entitySet = metadata.GetItems<EntityContainer>(DataSpace.CSpace).Single().EntitySets.Single(x => x.ElementType.Name == typeof(T).Name);
            var mapping = metadata.GetItems<EntityContainerMapping>(DataSpace.CSSpace).Single().EntitySetMappings.Single(x => x.EntitySet == entitySet);
            var table = mapping.EntityTypeMappings.Single().Fragments.Single().StoreEntitySet;
            // Uses the Table annotation when present, and otherwise the store set name.
            return (string)table.MetadataProperties["Table"].Value ?? table.Name;
        }

        public DateTime GetServerDateTime()
        {
            return InMemoryDatabase.Now;
        }

        /// <summary>
        /// Включение и отключение автоматического отслеживания изменений
        /// </summary>
        public void TrackerEnabled(bool enabled)
        {
            // With detection off, changes to tracked entities are picked up only after it is
            // turned back on or changes are detected explicitly.
            _context.Configuration.AutoDetectChangesEnabled = enabled;
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }

    public class UnitOfWorkPlatform : UnitOfWorkBase
    {
        public UnitOfWorkPlatform()
            : base(new PlatformContext())
        {
        }
    }
}
