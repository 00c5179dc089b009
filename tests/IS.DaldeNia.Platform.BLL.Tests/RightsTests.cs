/*
 * Checks the rights and validation layer: merging a child list into a parent object,
 * inspectorate-based edit checks by several validators, and the archive-date lock on operations.
 * Rights are passed as UserRights lists, and region options seeded by Put drive the validators and
 * the archive checks. Several asserts compare what the unit of work holds with what Rows reads
 * through a fresh one, to show whether changes are still pending or already committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class RightsTests : PlatformTest
    {
        [Fact]
        public void ChangeChildren_AddsEditsAndDeletesWithoutSavingAndCollectsErrors()
        {
            // Two identical InspectorRole rows for role 5 give two ids. The first is edited and
            // the second is deleted below.
            Put(new Role { Id = 5, Name = "Главная", Inspectorate_Id = RegionId }, new InspectorRole { Inspector_Id = 1, Role_Id = 5 }, new InspectorRole { Inspector_Id = 1, Role_Id = 5 });
            var ids = Rows<InspectorRole>().Select(x => x.Id).ToList();
            using (var uow = new UnitOfWorkPlatform())
            {
                // The parent is the Role row this unit of work already tracks, wrapped as a
                // prepare result that is already marked successful.
                var main = new PrepareItemResult<Role> { Item = uow.DbSet<Role>().Local.Single(), IsSuccessPrepare = true };
                var children = new List<InspectorRole>();
                // The first list holds the new and edited children (Id 0 is new, and ids[0] gets
                // delegate 2). The second list holds the ids to delete. The BLL has IN, UP and DL
                // rights on InspectorRole.
                new ChangeChildListInDomainObject<InspectorRole, Role>(
                    new List<InspectorRole> { new InspectorRole { Role_Id = 5 }, new InspectorRole { Id = ids[0], Role_Id = 5, DelegatedInspector_Id = 2 } },
                    new List<long> { ids[1] }, new InspectorRoleBLL(Rights("InspectorRole", "IN", "UP", "DL"), uow), new QueryParamDeserialize(""))
                    .ChangeChildren(main, children, "Role");
                Assert.True(main.IsSuccessPrepare, main.Message);
                // children receives the new item and the edited item in input order, while Rows
                // still shows the original two ids, so nothing is written until uow.SaveChanges
                // below.
                Assert.Equal(new[] { 0L, ids[0] }, children.Select(x => x.Id));
                Assert.Equal(ids, Rows<InspectorRole>().Select(x => x.Id));
                uow.SaveChanges();

                // With only UP rights, both the add and the delete of ids[0] fail. ChangeChildren
                // collects both messages in the result and clears IsSuccessPrepare instead of
                // throwing.
                var refused = new PrepareItemResult<Role> { Item = main.Item, IsSuccessPrepare = true };
                new ChangeChildListInDomainObject<InspectorRole, Role>(new List<InspectorRole> { new InspectorRole() }, new List<long> { ids[0] },
                    new InspectorRoleBLL(Rights("InspectorRole", "UP"), uow), null).ChangeChildren(refused, null, "Role");
                Assert.False(refused.IsSuccessPrepare);
                Assert.Contains("У Вас отсутствуют права для выполнения данной операции!", refused.Message);
                Assert.Contains("Ошибка удаления записи. У Вас отсутствуют права", refused.Message);
                // The constructor throws when it is given no BLL.
                Assert.Equal("Отсутствует БЛЛ для сохранения дочерних объектов",
                    Assert.Throws<Exception>(() => new ChangeChildListInDomainObject<InspectorRole, Role>(null, null, null, null)).Message);
            }
            // After the commit, ids[0] carries delegate 2, ids[1] is gone, and the new row took id
            // ids[1] + 1. The refused changes left nothing behind.
            var saved = Rows<InspectorRole>();
            Assert.Equal(new long?[] { 2, null }, saved.Select(x => x.DelegatedInspector_Id));
            Assert.Equal(new[] { ids[0], ids[1] + 1 }, saved.Select(x => x.Id));
        }

        [Fact]
        public void CheckInspectorateCRUDRights_AppliesEachValidator()
        {
            // Option 300 is "1" and 301 is "0". The centralization and waybill validators are each
            // told which of the two options to read.
            Put(new RegionOption { OptionType_Id = 300, ValueData = "1" }, new RegionOption { OptionType_Id = 301, ValueData = "0" });
            using (var uow = new UnitOfWorkPlatform())
            {
                var admin = new InspectorDAO(uow).GetById(1);
                var district = new InspectorDAO(uow).GetById(2);
                // Returns "разрешено" when CheckInspectorateCRUDRights passes and the exception
                // text otherwise, so each case below is a single Equal or StartsWith.
                Func<ICheckRightItem, Inspector, object, string> check = (validator, inspector, item) =>
                {
                    try
                    {
                        new CheckUserRight(new List<UserRights>(), uow, validator).CheckInspectorateCRUDRights(inspector, item);
                        return "разрешено";
                    }
                    catch (Exception e)
                    {
                        return e.Message;
                    }
                };
                const string otherInspectorate = "Редактирование, удаление записей и операций других инспекций запрещено.";
                var districtRole = new Role { Inspectorate_Id = DistrictId };

                // The base validator allows a user only on rows of their own inspectorate; even
                // the region admin is refused on a district row.
                Assert.Equal("разрешено", check(new BaseValidateRightItem(), district, districtRole));
                Assert.Equal(otherInspectorate, check(new BaseValidateRightItem(), admin, districtRole));
                // OnlyMainInspectorate allows the region admin on a district row and refuses the
                // district user. InspectorValidate splits the same way, with its own message.
                Assert.Equal("разрешено", check(new OnlyMainInspectorateValidateRightItem(), admin, districtRole));
                Assert.Equal("Права на изменения есть только у областного пользователя!", check(new OnlyMainInspectorateValidateRightItem(), district, districtRole));
                Assert.Equal("разрешено", check(new InspectorValidateRightItem(), admin, districtRole));
                Assert.StartsWith("Добавление, редактирование и удаление записей разрешено только областному инспектору", check(new InspectorValidateRightItem(), district, districtRole));

                var options = new RegionOptionBLL(new List<UserRights>(), uow);
                // With option 300, the district user is refused, and so is the admin on a district
                // row, while the admin on a region row is allowed. With option 301, each user is
                // held to their own inspectorate.
                Assert.StartsWith("Управление данными в справочнике запрещено!", check(new CentralizationDictionaryValidateRightItem(options, 300), district, districtRole));
                Assert.Equal("разрешено", check(new CentralizationDictionaryValidateRightItem(options, 300), admin, new Role { Inspectorate_Id = RegionId }));
                Assert.Equal("разрешено", check(new CentralizationDictionaryValidateRightItem(options, 301), district, districtRole));
                Assert.StartsWith("Управление данными в справочнике запрещено!", check(new CentralizationDictionaryValidateRightItem(options, 300), admin, districtRole));
                Assert.Equal("разрешено", check(new CentralizationDictionaryValidateRightItem(options, 301), admin, new Role { Inspectorate_Id = RegionId }));
                Assert.Equal(otherInspectorate, check(new CentralizationDictionaryValidateRightItem(options, 301), admin, districtRole));

                // The waybill links the district inspector and the admin as issuer, and one block
                // points back to the waybill.
                var waybill = new InspectorateReceiptInvoiceWaybill { Inspector = district, IssueInspector = admin };
                waybill.InspectorateSpecialDocumentBlock.Add(new InspectorateSpecialDocumentBlock { SpecialDocumentBlock = new SpecialDocumentBlock(), InspectorateReceiptInvoiceWaybill = waybill });
                // The admin as issuer passes with option 300, and the district user is refused
                // with option 301. A role is rejected because it is not a waybill.
                Assert.Equal("разрешено", check(new InspectorateReceiptInvoiceWaybillValidateRightItem(options, 300), admin, waybill));
                Assert.Equal(otherInspectorate, check(new InspectorateReceiptInvoiceWaybillValidateRightItem(options, 301), district, waybill));
                Assert.Equal("Объект не является районной накладной или накладной выдачи в район.", check(new InspectorateReceiptInvoiceWaybillValidateRightItem(options, 300), admin, districtRole));
                // The block check allows the admin and refuses the district user, with the same
                // message as the base rule.
                Assert.Equal("разрешено", check(new InspectorateSpecialDocumentBlockValidateRightItem(), admin, waybill.InspectorateSpecialDocumentBlock.Single()));
                Assert.Equal(otherInspectorate, check(new InspectorateSpecialDocumentBlockValidateRightItem(), district, waybill.InspectorateSpecialDocumentBlock.Single()));

                // The admin is refused on a district person, allowed once universal mode, online
                // mode and the option flag are all set, and refused again when only the option
                // flag is cleared.
                var districtPerson = new Person { Inspectorate_Id = DistrictId, CreatedInspectorate_Id = DistrictId };
                Assert.Equal(otherInspectorate, check(new PersonValidateRightItem(), admin, districtPerson));
                Current.IsUniversal = Current.IsOnlineClient = Options.CheckAllowEditPersonToUnivInspectionsInOnlineMode = true;
                Assert.Equal("разрешено", check(new PersonValidateRightItem(), admin, districtPerson));
                Options.CheckAllowEditPersonToUnivInspectionsInOnlineMode = false;
                Assert.Equal(otherInspectorate, check(new PersonValidateRightItem(), admin, districtPerson));
                // The SMEV service validator allows the district user on the waybill.
                Assert.Equal("разрешено", check(new SMEVServiceValidateRightItem(), district, waybill));
            }
        }

        [Fact]
        public void ChechArchiveData_RefusesOldDatesUnlessInspectorIsAllowed()
        {
            // With option 101 at "1", the lock uses the day count in option 100: a 60-day-old
            // operation is refused with today minus 30 days in the message, and a 10-day-old one
            // passes.
            Put(new RegionOption { OptionType_Id = 101, ValueData = "1" }, new RegionOption { OptionType_Id = 100, ValueData = "30" });
            using (var uow = new UnitOfWorkPlatform())
            {
                var check = new CheckUserRight(new List<UserRights>(), uow);
                // A new CheckUserRight lets an old date through; the lock applies only after
                // SetArchiveDataConfiguration loads the options.
                Assert.True(check.ChechArchiveData(new Operation { OperationDate = DateTime.Now.AddDays(-60) }).IsValidate);
                check.SetArchiveDataConfiguration(new PlatformRegionOptionDAO(uow), false);
                Assert.Equal("Запрещено изменять данные, дата операции который меньше " + DateTime.Now.AddDays(-30).ToString("dd.MM.yyyy"),
                    check.ChechArchiveData(new Operation { OperationDate = DateTime.Now.AddDays(-60) }).Message);
                Assert.True(check.ChechArchiveData(new Operation { OperationDate = DateTime.Now.AddDays(-10) }).IsValidate);
                // A Role passes the archive check regardless of the settings.
                Assert.True(check.ChechArchiveData(new Role()).IsValidate);
                // Passing true to SetArchiveDataConfiguration lets the same 60-day-old operation
                // through.
                check.SetArchiveDataConfiguration(new PlatformRegionOptionDAO(uow), true);
                Assert.True(check.ChechArchiveData(new Operation { OperationDate = DateTime.Now.AddDays(-60) }).IsValidate);
            }
            // A full operation save through the special document tests' helper is refused or
            // accepted by the same rule.
            Assert.Contains("Запрещено изменять данные", SpecialDocumentTests.SaveOperation(ExecuteType.Insert, 0, "", DateTime.Now.AddDays(-60)).Message);
            Assert.True(SpecialDocumentTests.SaveOperation(ExecuteType.Insert, 0, "", DateTime.Now.AddDays(-10)).IsSaved);

            using (var uow = new UnitOfWorkPlatform())
            {
                // The option changes stay unsaved, but the DAO on the same unit of work reads
                // them. With 101 at "2", the limit is the date text in option 102: the day before
                // it is refused and the day itself passes. A null date gives a separate message.
                uow.DbSet<RegionOption>().Local.Single(x => x.OptionType_Id == 101).ValueData = "2";
                uow.DbSet<RegionOption>().Add(new RegionOption { OptionType_Id = 102, ValueData = "01.06.2026" });
                var check = new CheckUserRight(new List<UserRights>(), uow);
                check.SetArchiveDataConfiguration(new PlatformRegionOptionDAO(uow), false);
                Assert.Equal("Запрещено изменять данные, дата операции который меньше 01.06.2026", check.ChechArchiveData(new Operation { OperationDate = new DateTime(2026, 5, 31) }).Message);
                Assert.True(check.ChechArchiveData(new Operation { OperationDate = new DateTime(2026, 6, 1) }).IsValidate);
                uow.DbSet<RegionOption>().Local.Single(x => x.OptionType_Id == 102).ValueData = null;
                Assert.Equal("Не задана дата архивации.", check.ChechArchiveData(new Operation()).Message);
            }
        }
    }
}
