/*
 * Checks the grid reading path of several BLL classes against rows seeded in the in-memory
 * database: filtering, ordering, paging and summary totals. Each BLL is built over one shared
 * UnitOfWorkPlatform and read through GetData, either with no arguments or with query parameters
 * and a summary output.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Payment;
using IS.DaldeNia.Platform.BLL.SpecialDocument;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class GridTests : PlatformTest
    {
        [Fact]
        public void GetData_FiltersSortsPagesAndSums()
        {
            // Three KBK rows share group 5 and one is in group 6, so a filter on group 5 leaves
            // three rows whose PaymentGroup_Id sum is 3 × 5 = 15.
            Put(new KBK { Code = "3", PaymentGroup_Id = 5 }, new KBK { Code = "1", PaymentGroup_Id = 5 }, new KBK { Code = "2", PaymentGroup_Id = 5 },
                new KBK { Code = "4", PaymentGroup_Id = 6 },
                new PaidActionType { Code = "10", KBK = "1" }, new PaidActionType { Code = "30", KBK = "1" }, new PaidActionType { Code = "20", KBK = "1" },
                new Supplier { Name = "Б" }, new Supplier { Name = "А" });
            using (var uow = new UnitOfWorkPlatform())
            {
                var kbkBLL = new KBKBLL(new List<UserRights>(), uow);
                // Registering PaymentGroup_Id for SUM puts that key into totalSummary next to
                // Count.
                kbkBLL.AddFieldsForSum(new List<SummaryQueryParam> { new SummaryQueryParam("PaymentGroup_Id", SummaryType.SUM) });
                // The group 5 rows sort by Code as 1, 2, 3, so start 1 with limit 1 skips the
                // first and returns only "2". Count still reports all three filtered rows, not the
                // page size.
                var param = new BaseQueryParam { start = 1, limit = 1 };
                param.AddSearchByField("PaymentGroup_Id", TypeTableFilterConsts.EQUALS, "5");
                Dictionary<string, object> totalSummary;
                Assert.Equal(new[] { "2" }, kbkBLL.GetData(param, out totalSummary).Cast<KBK>().Select(x => x.Code));
                Assert.Equal(3, totalSummary["Count"]);
                Assert.Equal(15m, totalSummary["PaymentGroup_Id"]);
                // With no parameters every KBK comes back, in ascending order of Code.
                Assert.Equal(new[] { "1", "2", "3", "4" }, kbkBLL.GetData().Cast<KBK>().Select(x => x.Code));

                // The expected order 30, 20, 10 differs from the insertion order 10, 30, 20, so
                // this BLL returns action types descending by Code.
                Assert.Equal(new[] { "30", "20", "10" }, new PaidActionTypeBLL(new List<UserRights>(), uow).GetData().Cast<PaidActionType>().Select(x => x.Code));
                // Suppliers come back as Б, А, which is their insertion order rather than
                // alphabetical order. A null parameter still fills totalSummary.
                Assert.Equal(new[] { "Б", "А" }, new SupplierBLL(new List<UserRights>(), uow).GetData(null, out totalSummary).Cast<Supplier>().Select(x => x.Name));
                Assert.Equal(2, totalSummary["Count"]);
                Assert.Equal(new[] { 0, 1 }, new InspectorateBLL(new List<UserRights>(), uow).GetData().Cast<Inspectorate>().Select(x => x.Code));
            }
        }
    }
}
