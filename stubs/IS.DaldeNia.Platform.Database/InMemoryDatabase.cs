// Stand-in for the platform's database server. No EF6 provider that loads on both x86 and Arm is
// served here, so the committed rows live in this in-process store; EF6's DbContext, change tracking
// and validation stay real. Only UnitOfWorkBase (and the tests, to put in and clear their rows) call it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;

namespace IS.DaldeNia.Platform.Database
{
    /// <summary>
    /// Keeps committed rows in static in-process dictionaries guarded by one lock and moves them to
    /// and from an EF6 DbContext. Load builds a new entity for each stored row, attaches it, then
    /// marks each stored many-to-many link Unchanged, skipping any link with an end that is no
    /// longer stored. Save validates first and throws before touching storage. Then, under the
    /// lock, it gives each Added entity whose Id is zero or less the highest Id in its table or
    /// context plus one (an empty table gives 1). After that it accepts the changes and copies
    /// scalar values, deletions and link changes into the dictionaries. Clear empties both stores.
    /// </summary>
    public static class InMemoryDatabase
    {
        private static readonly object Sync = new object();

        /// <summary>
        /// Committed rows: entity type -> Id -> scalar values by property name
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<long, Dictionary<string, object>>> Tables =
            new Dictionary<Type, Dictionary<long, Dictionary<string, object>>>();

        /// <summary>
        /// Many-to-many links: (owner type, collection property) -> (owner Id, target Id)
        /// </summary>
        private static readonly Dictionary<Tuple<Type, string>, HashSet<Tuple<long, long>>> Links =
            new Dictionary<Tuple<Type, string>, HashSet<Tuple<long, long>>>();

        /// <summary>
        /// The server's clock
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }

        public static void Clear()
        {
            lock (Sync)
            {
                Tables.Clear();
                Links.Clear();
            }
        }

        /// <summary>
        /// Attaches a fresh copy of every committed row and link to the context
        /// </summary>
        public static void Load(DbContext context)
        {
            lock (Sync)
            {
                var rows = new Dictionary<Tuple<Type, long>, object>();
                foreach (var table in Tables)
                {
                    foreach (var row in table.Value)
                    {
                        var entity = Activator.CreateInstance(table.Key, true);
                        foreach (var value in row.Value)
                            table.Key.GetProperty(value.Key).SetValue(entity, value.Value);
                        context.Set(table.Key).Attach(entity);
                        rows.Add(Tuple.Create(table.Key, row.Key), entity);
                    }
                }

                var stateManager = ((IObjectContextAdapter)context).ObjectContext.ObjectStateManager;
                foreach (var link in Links)
                {
                    var targetType = link.Key.Item1.GetProperty(link.Key.Item2).PropertyType.GetGenericArguments()[0];
                    foreach (var ids in link.Value)
                    {
                        object owner, target;
                        if (rows.TryGetValue(Tuple.Create(link.Key.Item1, ids.Item1), out owner) && rows.TryGetValue(Tuple.Create(targetType, ids.Item2), out target))
                            stateManager.ChangeRelationshipState(owner, target, link.Key.Item2, EntityState.Unchanged);
                    }
                }
            }
        }

        /// <summary>
        /// Validates the context, numbers its Added rows, writes what it changed and accepts the changes
        /// </summary>
        public static void Save(DbContext context)
        {
            var objectContext = ((IObjectContextAdapter)context).ObjectContext;
            var stateManager = objectContext.ObjectStateManager;

            context.ChangeTracker.DetectChanges();
            var errors = context.GetValidationErrors().ToList();
            if (errors.Count > 0)
                throw new DbEntityValidationException("Validation failed for one or more entities. See 'EntityValidationErrors' property for more details.", errors);

            lock (Sync)
            {
                var entries = stateManager.GetObjectStateEntries(EntityState.Added | EntityState.Modified | EntityState.Deleted).ToList();
                var links = entries.Where(x => x.IsRelationship).Select(x => GetLink(stateManager, x)).ToList();
                var entities = entries.Where(x => !x.IsRelationship).Select(x => Tuple.Create(x.Entity, x.State)).ToList();

                foreach (var added in entities.Where(x => x.Item2 == EntityState.Added && GetId(x.Item1) <= 0))
                {
                    var type = ObjectContext.GetObjectType(added.Item1.GetType());
                    var usedIds = GetTable(type).Keys.Concat(context.Set(type).Local.Cast<object>().Select(GetId));
                    type.GetProperty("Id").SetValue(added.Item1, usedIds.DefaultIfEmpty(0).Max() + 1);
                }

                context.ChangeTracker.DetectChanges();
                objectContext.AcceptAllChanges();

                foreach (var item in entities)
                {
                    var table = GetTable(ObjectContext.GetObjectType(item.Item1.GetType()));
                    if (item.Item2 == EntityState.Deleted)
                    {
                        table.Remove(GetId(item.Item1));
                        continue;
                    }
                    var values = context.Entry(item.Item1).CurrentValues;
                    table[GetId(item.Item1)] = values.PropertyNames.ToDictionary(x => x, x => values[x]);
                }

                foreach (var link in links)
                {
                    var key = Tuple.Create(ObjectContext.GetObjectType(link.Item2.GetType()), link.Item3);
                    HashSet<Tuple<long, long>> set;
                    if (!Links.TryGetValue(key, out set))
                        Links.Add(key, set = new HashSet<Tuple<long, long>>());
                    var ids = Tuple.Create(GetId(link.Item2), GetId(link.Item4));
                    if (link.Item1)
                        set.Add(ids);
                    else
                        set.Remove(ids);
                }
            }
        }

        /// <summary>
        /// A changed many-to-many link: (added, owner, collection property of the owner, target)
        /// </summary>
        private static Tuple<bool, object, string, object> GetLink(ObjectStateManager stateManager, ObjectStateEntry entry)
        {
            IDataRecord values = entry.State == EntityState.Deleted ? (IDataRecord)entry.OriginalValues : entry.CurrentValues;
            var association = (AssociationType)entry.EntitySet.ElementType;
            var isAdded = entry.State == EntityState.Added;
            for (int end = 0; end < 2; end++)
            {
                var owner = stateManager.GetObjectStateEntry((EntityKey)values[end]);
                var target = stateManager.GetObjectStateEntry((EntityKey)values[1 - end]);
                var navigation = ((EntityType)owner.EntitySet.ElementType).NavigationProperties
                    .FirstOrDefault(x => x.RelationshipType == association && x.FromEndMember == association.AssociationEndMembers[end]);
                if (navigation != null)
                    return Tuple.Create(isAdded, owner.Entity, navigation.Name, target.Entity);
            }
            throw new InvalidOperationException("Связь " + association.Name + " не имеет навигационного свойства.");
        }

        private static Dictionary<long, Dictionary<string, object>> GetTable(Type type)
        {
            Dictionary<long, Dictionary<string, object>> table;
            if (!Tables.TryGetValue(type, out table))
                Tables.Add(type, table = new Dictionary<long, Dictionary<string, object>>());
            return table;
        }

        private static long GetId(object entity)
        {
            return (long)entity.GetType().GetProperty("Id").GetValue(entity);
        }
    }
}
