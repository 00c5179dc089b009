/*
 * Integration tests that drive the BLL classes through a UnitOfWorkPlatform over rows seeded with
 * Put. Afterwards Rows reads back what was committed, so each assertion checks stored state, not
 * just the returned result. Rights builds the user's table rights, and SignIn switches the current
 * inspector; refusals are checked through the result's Message. A private DTO BLL maps onto
 * InspectorateBLL to test the DTO layer.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Payment;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Domain;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.Core.Infrastructure;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class CrudTests : PlatformTest
    {
        /// <summary>
        /// A 20-digit KBK that the requisite checks accept. The KBK row is put first so that
        /// PaidActionType can refer to this code.
        /// </summary>
        private const string Kbk = "18811630020016000140";

        /// <summary>
        /// An empty query string gives a parameter reader with no keys.
        /// </summary>
        private static QueryParamDeserialize Query()
        {
            return new QueryParamDeserialize("");
        }

        [Fact]
        public void SaveWithPrepareItem_InsertsAndUpdatesThroughEachBLL()
        {
            Put(new KBK { Code = Kbk, PaymentGroup_Id = 1 });
            long inspectorateId;
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new InspectorateBLL(Rights("Inspectorate", "IN", "UP"), uow);
                // The insert's new Id comes back in ItemId; the update below targets it.
                var insert = bll.SaveWithPrepareItem(new Inspectorate { Code = 2, Name = "Новая", Address = "г. Шадринск" }, ExecuteType.Insert, Query(), null);
                Assert.True(insert.IsSaved, insert.Message);
                inspectorateId = insert.ItemId.Value;
                // The update sends a new Code, Name and Address, but the check at the end shows
                // only Address was kept.
                var update = bll.SaveWithPrepareItem(new Inspectorate { Id = inspectorateId, Code = 9, Name = "Другая", Address = "г. Далматово" }, ExecuteType.Update, Query(), null);
                Assert.True(update.IsSaved, update.Message);

                Assert.True(new PaidActionTypeBLL(Rights("PaidActionType", "IN"), uow).SaveWithPrepareItem(new PaidActionType { Code = "1", KBK = Kbk, PaymentGroup_Id = 1 }, ExecuteType.Insert, Query(), null).IsSaved);
                var role = new RoleBLL(Rights("Role", "IN"), uow).SaveWithPrepareItem(new Role { Name = "Оператор" }, ExecuteType.Insert, Query(), null);
                // The Role's new Id links the InspectorRole to it; the inspector is never given,
                // yet a value is stored.
                Assert.True(new InspectorRoleBLL(Rights("InspectorRole", "IN"), uow).SaveWithPrepareItem(new InspectorRole { Role_Id = role.ItemId }, ExecuteType.Insert, Query(), null).IsSaved);
                Assert.True(new TableSavedParamColumsBLL(Rights("TableSavedParamColums", "IN"), uow).SaveWithPrepareItem(new TableSavedParamColums { ControllerName = "Kbk", Value = "[]" }, ExecuteType.Insert, Query(), null).IsSaved);
            }

            var inspectorate = Rows<Inspectorate>().Single(x => x.Id == inspectorateId);
            // Name and Address come back upper-cased. Code stays 2 and Name stays НОВАЯ despite
            // the update, so the update stored only Address.
            Assert.Equal(new object[] { 2, "НОВАЯ", "Г. ДАЛМАТОВО" }, new object[] { inspectorate.Code, inspectorate.Name, inspectorate.Address });
            Assert.Equal(Kbk, Rows<PaidActionType>().Single().KBK);
            // The Role was saved without an inspectorate and got RegionId, the signed-in user's
            // inspectorate.
            Assert.Equal(RegionId, Rows<Role>().Single().Inspectorate_Id);
            // Inspector_Id was filled with 1, the signed-in inspector, in both this row and the
            // next.
            Assert.Equal(1, Rows<InspectorRole>().Single(x => x.Role_Id == Rows<Role>().Single().Id).Inspector_Id);
            Assert.Equal(1, Rows<TableSavedParamColums>().Single().Inspector_Id);
        }

        [Fact]
        public void Save_IsRefusedWithoutRightOrForDistrictInspectorOrRequiredField()
        {
            Put(new Role { Name = "Оператор", Inspectorate_Id = RegionId });
            using (var uow = new UnitOfWorkPlatform())
            {
                // Rights list UP but not IN, so an insert is refused.
                var noInsert = new InspectorateBLL(Rights("Inspectorate", "UP"), uow).SaveWithPrepareItem(new Inspectorate { Name = "А", Address = "Б" }, ExecuteType.Insert, Query(), null);
                Assert.Contains("У Вас отсутствуют права для выполнения данной операции!", noInsert.Message);
                // An update of an existing inspectorate needs UP, which this user lacks.
                var noUpdate = new InspectorateBLL(Rights("Inspectorate", "IN"), uow).SaveWithPrepareItem(new Inspectorate { Id = DistrictId, Name = "А", Address = "Б" }, ExecuteType.Update, Query(), null);
                Assert.Contains("У Вас отсутствуют права", noUpdate.Message);
                // Deleting needs DL; IN and UP are not enough.
                var noDelete = new RoleBLL(Rights("Role", "IN", "UP"), uow).DeleteItem(Rows<Role>().Single().Id, null, Query());
                Assert.Contains("У Вас отсутствуют права", noDelete.Message);

                // The user has the right, but a missing Name fails validation. The message names
                // the entity in bold and lists the missing field.
                var noName = new InspectorateBLL(Rights("Inspectorate", "IN"), uow).SaveWithPrepareItem(new Inspectorate { Code = 5, Address = "Б" }, ExecuteType.Insert, Query(), null);
                Assert.False(noName.IsSaved);
                Assert.Contains("Не заполнены обязательные поля записи", noName.Message);
                Assert.Contains("<b>Инспекция</b>:", noName.Message);
                Assert.Contains("Не заполнено наименование инспекции.", noName.Message);
            }

            // From here on the current user is inspector 2, whose rights are checked as a district
            // user's.
            SignIn(2);
            using (var uow = new UnitOfWorkPlatform())
            {
                // Even with the IN right, a district user may not change inspectorates.
                var district = new InspectorateBLL(Rights("Inspectorate", "IN"), uow).SaveWithPrepareItem(new Inspectorate { Name = "А", Address = "Б" }, ExecuteType.Insert, Query(), null);
                Assert.Contains("Права на изменения есть только у областного пользователя!", district.Message);
                // The Role belongs to RegionId, so a district user holding DL still may not delete
                // it.
                var otherInspectorate = new RoleBLL(Rights("Role", "DL"), uow).DeleteItem(Rows<Role>().Single().Id, null, Query());
                Assert.Contains("Редактирование, удаление записей и операций других инспекций запрещено.", otherInspectorate.Message);
            }
            // Nothing refused above reached storage: the two seeded inspectorates and the one role
            // remain.
            Assert.Equal(2, Rows<Inspectorate>().Count);
            Assert.Single(Rows<Role>());
        }

        [Fact]
        public void DeleteItem_SavesAtOnceOrOnlyInContext()
        {
            Put(new Role { Name = "Первая", Inspectorate_Id = RegionId }, new Role { Name = "Вторая", Inspectorate_Id = RegionId });
            var ids = Rows<Role>().Select(x => x.Id).ToList();
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new RoleBLL(Rights("Role", "DL"), uow);
                // By default DeleteItem commits at once.
                Assert.True(bll.DeleteItem(ids[0], null, Query()).IsSaved);
                // With this flag the second delete only marks the row in the context; the unit of
                // work is then disposed without saving.
                bll.IsDeleteWithoutSave = true;
                Assert.True(bll.DeleteItem(ids[1], null, Query()).IsSaved);
                // Both roles have left the context's Local view, the first through the commit and
                // the second as Deleted.
                Assert.Empty(uow.DbSet<Role>().Local);
                // Storage still holds the second role because its delete was never saved.
                Assert.Equal(new[] { ids[1] }, Rows<Role>().Select(x => x.Id));
            }
        }

        [Fact]
        public void GetById_ReadsThroughStrategyAndGetAllDAO()
        {
            Put(new KBK { Code = Kbk, PaymentGroup_Id = 1 });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new InspectorateBLL(new List<UserRights>(), uow);
                // The stored names are upper case, and GetName gives null for a null Id.
                Assert.Equal("РАЙОННАЯ", bll.GetById(DistrictId).Name);
                Assert.Equal("ОБЛАСТНАЯ", bll.GetName(RegionId));
                Assert.Null(bll.GetName(null));
                // FakeGetById returns the district inspectorate with Code 1.
                Assert.Equal(1, bll.FakeGetById(DistrictId).Code);
                var kbkBLL = new KBKBLL(new List<UserRights>(), uow);
                Assert.Equal(Kbk, kbkBLL.GetById(Rows<KBK>().Single().Id).Code);
                // GetById throws instead of returning null for Id 1.
                Assert.Throws<System.Exception>(() => bll.GetById(1));
            }
        }

        [Fact]
        public void CacheIndexInMemory_IsReadByGetDataAndFollowsSaveAndDelete()
        {
            Put(new TableSavedParamColums { ControllerName = "Kbk", Inspector_Id = 1 });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new TableSavedParamColumsBLL(Rights("TableSavedParamColums", "IN", "DL"), uow);
                // This row is stored after the BLL exists. GetData below does not return it, so
                // GetData reads the cached list, not the table.
                Put(new TableSavedParamColums { ControllerName = "NotCached", Inspector_Id = 1 });
                Dictionary<string, object> totalSummary;
                Assert.Equal(new[] { "Kbk" }, bll.GetData(new BaseQueryParam(), out totalSummary).Cast<TableSavedParamColums>().Select(x => x.ControllerName));

                // Keeps the cached list as it is before the save, as if another request were
                // reading it.
                var readByOtherRequest = TableSavedParamColumsBLL.GetListCacheRepository;
                var saved = bll.SaveWithPrepareItem(new TableSavedParamColums { ControllerName = "Role" }, ExecuteType.Insert, Query(), null);
                // The save left the earlier reference unchanged, so the cache is replaced by a new
                // list rather than edited in place.
                Assert.Equal(new[] { "Kbk" }, readByOtherRequest.Select(x => x.ControllerName));
                // The BLL's own reads see the new row at once, and after the delete below they
                // drop it again.
                Assert.Equal(new[] { "Kbk", "Role" }, bll.GetData(new BaseQueryParam(), out totalSummary).Cast<TableSavedParamColums>().Select(x => x.ControllerName));
                Assert.True(bll.DeleteItem(saved.ItemId.Value, null, Query()).IsSaved);
                Assert.Equal(new[] { "Kbk" }, bll.GetData(new BaseQueryParam(), out totalSummary).Cast<TableSavedParamColums>().Select(x => x.ControllerName));

                var inspectorateBLL = new InspectorateBLL(Rights("Inspectorate", "IN"), uow);
                var inspectorate = inspectorateBLL.SaveWithPrepareItem(new Inspectorate { Code = 2, Name = "Новая", Address = "Б" }, ExecuteType.Insert, Query(), null);
                // Saving through InspectorateBLL also adds the row to that class's cache, with its
                // name upper-cased.
                Assert.Contains(InspectorateBLL.GetListCacheRepository, x => x.Id == inspectorate.ItemId && x.Name == "НОВАЯ");
            }
        }

        [Fact]
        public void GetSavedParam_DeletesExtraRowsAndSaveCleansValue()
        {
            // Two rows for the same controller and inspector, plus one for another inspector.
            Put(new TableSavedParamColums { ControllerName = "Kbk", Inspector_Id = 1, Value = "first" },
                new TableSavedParamColums { ControllerName = "Kbk", Inspector_Id = 1, Value = "second" },
                new TableSavedParamColums { ControllerName = "Kbk", Inspector_Id = 2, Value = "other inspector" });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new TableSavedParamColumsBLL(Rights("TableSavedParamColums", "UP", "DL"), uow);
                // GetSavedParam returns the first matching row. The final check shows the
                // duplicate is deleted, which is why the rights include DL.
                var saved = bll.GetSavedParam("Kbk", 1);
                Assert.Equal("first", saved.Value);
                // No row for the controller gives null.
                Assert.Null(bll.GetSavedParam("Role", 1));

                // The columns JSON has width, sortOrder and filterValue set to null.
                saved.Value = "[{\"dataField\":\"Code\",\"visible\":true,\"visibleIndex\":0,\"width\":null,\"sortOrder\":null,\"filterValue\":null}]";
                Assert.True(bll.SaveWithPrepareItem(saved, ExecuteType.Update, Query(), null).IsSaved);
            }
            // The update stored the JSON without its null-valued keys. The second Kbk row for
            // inspector 1 is gone, and the other inspector's row is untouched.
            Assert.Equal(new[] { "[{\"dataField\":\"Code\",\"visible\":true,\"visibleIndex\":0}]", "other inspector" }, Rows<TableSavedParamColums>().Select(x => x.Value));
        }

        private class InspectorateDTO : BaseDataTransferObject
        {
            public string Name { get; set; }

            public string Address { get; set; }
        }

        /// <summary>
        /// A DTO BLL over inspectorates: calls go to an InspectorateBLL, with items mapped both
        /// ways.
        /// </summary>
        private class InspectorateDTOBLL : AbstractCRUDBLLDTO<InspectorateDTO, Inspectorate>
        {
            public InspectorateDTOBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow) { }

            protected override Interface.IAbstractCRUDBLL<Inspectorate, BaseQueryParam> CreateDomainBLL()
            {
                return new InspectorateBLL(userRights, uow);
            }

            /// <summary>
            /// Mapping keeps null so that a missing item stays missing in DTO form.
            /// </summary>
            public override InspectorateDTO MappingToDTO(Inspectorate item)
            {
                return item == null ? null : new InspectorateDTO { Id = item.Id, Name = item.Name, Address = item.Address };
            }

            public override Inspectorate MappingToDomainObject(InspectorateDTO item)
            {
                // The DTO has no Code, so every mapped item gets Code 7.
                return new Inspectorate { Id = item.Id, Code = 7, Name = item.Name, Address = item.Address };
            }
        }

        [Fact]
        public void AbstractCRUDBLLDTO_MapsCallsToDomainBLL()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new InspectorateDTOBLL(Rights("Inspectorate", "IN", "DL"), uow);
                var saved = bll.SaveWithPrepareItem(new InspectorateDTO { Name = "Новая", Address = "Б" }, ExecuteType.Insert, Query(), null);
                Assert.True(saved.IsSaved, saved.Message);
                // GetById goes through the inner BLL, so the name comes back upper-cased.
                Assert.Equal("НОВАЯ", bll.GetById(saved.ItemId.Value).Name);
                // GetItemForCreate with null parameters gives an item whose Name is empty.
                Assert.Null(bll.GetItemForCreate(null).Item.Name);
                // A DTO without Address fails validation once it is mapped to an Inspectorate.
                Assert.False(bll.IsValidate(new InspectorateDTO { Name = "А" }, null).IsValidate);
                Assert.True(bll.DeleteItem(saved.ItemId.Value, null, Query()).IsSaved);
            }
            // The inserted inspectorate was deleted, leaving only the two seeded ones.
            Assert.Equal(2, Rows<Inspectorate>().Count);
        }
    }
}
