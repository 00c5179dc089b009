/*
 * Seeds one unit of work with two inspectorates, an administrator, two budget codes and two region
 * options, then opens a second unit of work and signs the administrator in through the static
 * Current holder. It then drives InspectorateBLL, KBKBLL and InspectorBLL against that data and
 * prints each result to the console. Every BLL receives the same rights list and unit of work. The
 * second block looks the administrator up by login, so it depends on the rows committed by the
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL;
using IS.DaldeNia.Platform.BLL.InspectorBLL;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Payment;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.Example
{
    /// <summary>
    /// Как приложение платформы соединяет части BLL: строки в базе, вход инспектора, вызовы BLL
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                // Code 0 is the regional inspectorate, per the Inspectorate summary; this same
                // object becomes the administrator's inspectorate below.
                var region = new Inspectorate { Id = 45000, Code = 0, Name = "ОБЛАСТНАЯ ИНСПЕКЦИЯ", Address = "Г. КУРГАН" };
                uow.DbSet<Inspectorate>().Add(region);
                uow.DbSet<Inspectorate>().Add(new Inspectorate { Id = 45201, Code = 1, Name = "РАЙОННАЯ ИНСПЕКЦИЯ", Address = "С. ЛЕСНОЕ" });
                // The password is stored as Encoder.DESEncrypt output, so it can only be compared
                // after encrypting or decrypting with the same fixed key.
                uow.DbSet<Inspector>().Add(new Inspector { Login = "admin", Password = Encoder.DESEncrypt("Start#2024"), Surname = "Иванов", Inspectorate = region });
                uow.DbSet<KBK>().Add(new KBK { Code = "18811630020016000140", PaymentGroup_Id = 1 });
                uow.DbSet<KBK>().Add(new KBK { Code = "18210803010011050110", PaymentGroup_Id = 2 });
                uow.DbSet<RegionOption>().Add(new RegionOption { OptionType_Id = 263, ValueData = "1" });
                uow.DbSet<RegionOption>().Add(new RegionOption { OptionType_Id = 264, ValueData = "1" });
                // A single SaveChanges commits all seven added rows together.
                uow.SaveChanges();
            }

            using (var uow = new UnitOfWorkPlatform())
            {
                // Single throws unless exactly one inspector with this login is visible, and
                // Current is static, so every BLL in the process sees this inspector from here on.
                Current.Inspector = new InspectorDAO(uow).GetAll().Single(x => x.Login == "admin");
                // Current.Inspectorate_Id prefers this object over Inspector.Inspectorate_Id, so
                // setting both keeps the two consistent.
                Current.Inspectorate = Current.Inspector.Inspectorate;
                // Only the Inspectorate table gets a rights entry, and the same list is handed to
                // each BLL below.
                var rights = new List<UserRights> { new UserRights { TableName = "Inspectorate", Rights = "IN" } };

                var inspectorateBLL = new InspectorateBLL(rights, uow);
                var saved = inspectorateBLL.SaveWithPrepareItem(new Inspectorate { Code = 2, Name = "Новая инспекция", Address = "г. Шадринск" }, ExecuteType.Insert, new QueryParamDeserialize(""), null);
                Console.WriteLine("Инспекция сохранена: {0}, Id {1}, наименование {2}", saved.IsSaved, saved.ItemId, inspectorateBLL.GetName(saved.ItemId));
                // This is the same insert without an Address, and the printed IsSaved and Message
                // show how the BLL answers it.
                var refused = inspectorateBLL.SaveWithPrepareItem(new Inspectorate { Code = 3, Name = "Без адреса" }, ExecuteType.Insert, new QueryParamDeserialize(""), null);
                Console.WriteLine("Инспекция без адреса сохранена: {0}. {1}", refused.IsSaved, refused.Message);

                Dictionary<string, object> totalSummary;
                // A default BaseQueryParam has no filters, start 0 and limit 0, so every code is
                // returned; the indexer throws KeyNotFoundException if the summary has no "Count"
                // key.
                var kbks = new KBKBLL(rights, uow).GetData(new BaseQueryParam(), out totalSummary).Cast<KBK>();
                Console.WriteLine("КБК: {0}; Count = {1}", string.Join(", ", kbks.Select(x => x.Code)), totalSummary["Count"]);

                // InspectorBLL also takes a region option DAO over the same unit of work.
                var inspectorBLL = new InspectorBLL(rights, uow, new PlatformRegionOptionDAO(uow));
                // Each candidate is checked against the signed-in inspector, and its IsValidate
                // flag and Message are printed.
                foreach (var password in new[] { "start2024", "New$Pass99" })
                {
                    var validate = inspectorBLL.ValidateNewPassword(Current.Inspector, password);
                    Console.WriteLine("Пароль {0}: {1} {2}", password, validate.IsValidate ? "принят" : "отклонен.", validate.Message);
                }
            }
        }
    }
}
