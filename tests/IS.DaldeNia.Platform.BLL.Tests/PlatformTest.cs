using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Database;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IS.DaldeNia.Platform.BLL.Tests
{
    /// <summary>
    /// Every test starts from the same rows: the regional inspectorate (Code 0) with its inspector
    /// "admin" (Id 1), a district inspectorate (Code 1) with its inspector "district" (Id 2), the four
    /// special document state types and one subtype; "admin" is signed in.
    /// </summary>
    public abstract class PlatformTest
    {
        /// <summary>
        /// Fixed ids, so that tests can refer to the two base inspectorates.
        /// </summary>
        protected const long RegionId = 45000;
        protected const long DistrictId = 45201;
        /// <summary>
        /// The admin's current password; password tests compare new passwords against it.
        /// </summary>
        protected const string AdminPassword = "Old#Pass1";

        protected PlatformTest()
        {
            // xUnit builds a new instance per test, so this clears the database and the static
            // caches that would otherwise carry rows from an earlier test.
            InMemoryDatabase.Clear();
            InspectorateBLL.GetListCacheRepository?.Clear();
            TableSavedParamColumsBLL.GetListCacheRepository?.Clear();
            // These static flags are changed by some tests and must start false.
            Current.IsUniversal = Current.IsOnlineClient = Current.IsMain = false;

            Put(new Inspectorate { Id = RegionId, Code = 0, Name = "ОБЛАСТНАЯ", Address = "Г. КУРГАН" },
                new Inspectorate { Id = DistrictId, Code = 1, Name = "РАЙОННАЯ", Address = "С. ЛЕСНОЕ" },
                new Inspector { Id = 1, Login = "admin", Password = Encoder.DESEncrypt(AdminPassword), Surname = "Иванов", Inspectorate_Id = RegionId, IsAdministrator = true },
                new Inspector { Id = 2, Login = "district", Surname = "Петров", Inspectorate_Id = DistrictId },
                new SpecialDocumentStateType { Id = 1 }, new SpecialDocumentStateType { Id = 2 },
                new SpecialDocumentStateType { Id = 3 }, new SpecialDocumentStateType { Id = 4 },
                new SpecialDocumentSubtype { Id = 1 });
            // Sign-in reads the inspector from the database, so it must follow the Put above.
            SignIn(1);
        }

        /// <summary>
        /// Puts rows into the database through a UnitOfWork
        /// </summary>
        protected static void Put(params DomainObject[] rows)
        {
            // Each call commits in its own unit of work, so later units of work see the rows.
            using (var uow = new UnitOfWorkPlatform())
            {
                foreach (var row in rows)
                    uow._context.Set(row.GetType()).Add(row);
                uow.SaveChanges();
            }
        }

        /// <summary>
        /// The committed rows of T, read through a new UnitOfWork
        /// </summary>
        protected static List<T> Rows<T>() where T : class
        {
            using (var uow = new UnitOfWorkPlatform())
                return uow.DbSet<T>().Local.ToList();
        }

        protected static void SignIn(long inspectorId)
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                Current.Inspector = new InspectorDAO(uow).GetById(inspectorId);
                // The inspectorate is read while the unit of work is still open.
                Current.Inspectorate = Current.Inspector.Inspectorate;
            }
        }

        protected static List<UserRights> Rights(string tableName, params string[] rights)
        {
            return rights.Select(x => new UserRights { TableName = tableName, Rights = x }).ToList();
        }
    }
}
