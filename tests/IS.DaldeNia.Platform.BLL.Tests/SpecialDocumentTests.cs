/*
 * Exercises the business logic for special-document blocks and the operation save path, each
 * against a unit of work created in its own using block. Tests build blocks with the Block helper
 * and seed or read rows through the base fixture. They then check validation results, generated
 * document numbers and state type ids after saves. Edit and SaveOperation each open and save their
 * own unit of work, so later calls in one test see what earlier calls committed. Operation saves
 * are driven by JSON query strings, which choose the documents to issue, replace, remove or spoil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.SpecialDocument;
using IS.DaldeNia.Platform.BLL.Validation;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class SpecialDocumentTests : PlatformTest
    {
        /// <summary>
        /// Builds an unsaved block with a fixed series, price and subtype 1, so tests differ only
        /// in the number range and the optional waybill link.
        /// </summary>
        private static SpecialDocumentBlock Block(int? start, int? end, long? waybillId = null)
        {
            return new SpecialDocumentBlock { Serie = "АА", StartNumber = start, EndNumber = end, Price = 10, Subtype_Id = 1, RegionReceiptInvoiceWaybill_Id = waybillId };
        }

        [Fact]
        public void IsValidate_ChecksFieldsAndNumbersAndAsksFrom2000()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new SpecialDocumentBlockBLL(new List<UserRights>(), uow);
                // A missing end number fails the required-fields check before any range rule runs;
                // a start above the end, and a start of zero, both fail as an invalid range.
                Assert.Equal("Заполните обязательные поля!", bll.IsValidate(Block(1, null), null).Message);
                Assert.Equal("Ошибка начального или конечного номера бланков спецпродукции", bll.IsValidate(Block(5, 4), null).Message);
                Assert.False(bll.IsValidate(Block(0, 4), null).IsValidate);
                // The range 1..1999 holds 1999 blanks, one below the threshold, so no question is
                // raised. The range 1..2000 counts inclusively to 2000, so the result stays valid
                // but carries an unanswered question with id 0.
                Assert.Null(bll.IsValidate(Block(1, 1999), null).Questions);

                var result = bll.IsValidate(Block(1, 2000), null);
                Assert.True(result.IsValidate);
                Assert.Equal(new object[] { 0, "Вы ввели 2000 бланков. Продолжить?", false }, new object[] { result.Questions[0].Id, result.Questions[0].Message, result.Questions[0].IsAnswered });
                // The count word in the question follows number agreement. 2001 and 2021 end in 1,
                // and 2003 ends in 3. 2011 falls under the teens, so it takes the same form as
                // 2000.
                Assert.Equal(new[] { "Вы ввели 2001 бланк. Продолжить?", "Вы ввели 2003 бланка. Продолжить?", "Вы ввели 2011 бланков. Продолжить?", "Вы ввели 2021 бланк. Продолжить?" },
                    new[] { 2001, 2003, 2011, 2021 }.Select(x => bll.IsValidate(Block(1, x), null).Questions.Single().Message));

                // Simulates the user's reply with a second result that carries the same question
                // id and message, marked as answered. Merge must fold it into the first result,
                // leaving one answered question.
                var answer = new ValidateResult { IsValidate = true };
                answer.AddQuestion(0, result.Questions[0].Message, true, Consts.QuestionConsts.Validate, MessageTypeIcon.Question, false, true);
                result.Merge(answer);
                Assert.True(result.Questions.Single().IsAnswered && result.Questions.Single().QuestionResult);
            }
        }

        [Fact]
        public void IsExistOtherReceiptInvoiceWaybill_AsksWhenRangeOverlaps()
        {
            // Waybill 1 owns the block 1..100, and waybill 2 has no blocks, so every overlap below
            // is against waybill 1.
            Put(new RegionReceiptInvoiceWaybill { Id = 1, Number = "15", DocumentDate = new DateTime(2026, 5, 1) }, new RegionReceiptInvoiceWaybill { Id = 2, Number = "16" });
            Put(Block(1, 100, 1));
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new SpecialDocumentBlockBLL(new List<UserRights>(), uow);
                var waybills = uow.DbSet<RegionReceiptInvoiceWaybill>().Local.OrderBy(x => x.Id).ToList();
                Func<SpecialDocumentBlock, RegionReceiptInvoiceWaybill, List<QuestionMessage>> questions =
                    (block, waybill) => bll.IsExistOtherReceiptInvoiceWaybill(block, new SpecialDocumentBlockParamValidate { ReceiptInvoiceWaybill = waybill }).Questions;

                // 50..150 overlaps 1..100, which waybill 1 holds. Checking it for waybill 2
                // therefore yields a question with id 2 that names waybill 1's number and date.
                var other = questions(Block(50, 150), waybills[1]).Single();
                Assert.Equal(2, other.Id);
                Assert.Equal("Данный блок уже есть в другой накладной.\nНакладная № 15 от " + new DateTime(2026, 5, 1) + ".", other.Message);
                // The overlap test is inclusive at the edge: 100..100 touches the end of 1..100.
                // Checked for the owning waybill itself, it raises a question with id 1 instead of
                // 2.
                Assert.Equal(1, questions(Block(100, 100), waybills[0]).Single().Id);
                // 101..200 starts just past the end, so no question is raised. With no waybill in
                // the parameter, Questions stays null even for an overlapping range.
                Assert.Null(questions(Block(101, 200), waybills[1]));
                Assert.Null(questions(Block(50, 150), null));
            }
        }

        /// <summary>
        /// Returns the sorted numbers of the documents linked to a block, so assertions can compare
        /// whole ranges.
        /// </summary>
        private static List<int> Numbers()
        {
            return Rows<Core.Data.SpecialDocument>().Where(x => x.SpecialDocumentBlock_Id != null).Select(x => x.Number).OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Applies a new range to the single stored block and runs the edit check against a
        /// snapshot of the old bounds. SaveChanges runs only when the check passes, so a refused
        /// edit leaves the stored numbers as they were.
        /// </summary>
        private static ValidateResult Edit(int start, int end)
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var block = uow.DbSet<SpecialDocumentBlock>().Local.Single();
                // The snapshot must be taken before the assignments below, because the check
                // compares the old and new ranges.
                var oldBlockState = new SpecialDocumentBlock { StartNumber = block.StartNumber, EndNumber = block.EndNumber };
                block.StartNumber = start;
                block.EndNumber = end;
                var result = new SpecialDocumentBlockBLL(new List<UserRights>(), uow).CheckEditAndAddStatus(block, new SpecialDocumentBlockParamValidate { OldBlockState = oldBlockState });
                if (result.IsValidate)
                    uow.SaveChanges();
                return result;
            }
        }

        [Fact]
        public void CheckEditAndAddStatus_MovesShrinksAndGrowsBlockUnlessDocumentsAreBusy()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var block = Block(1, 10);
                uow.DbSet<SpecialDocumentBlock>().Add(block);
                // Creates one document per number in 1..10 inclusive. The next assertion checks
                // that the first document receives states of type 1 and then 2.
                new SpecialDocumentBlockBLL(new List<UserRights>(), uow).AddSpecialDocument(block, 1, 10, false);
                uow.SaveChanges();
            }
            Assert.Equal(Enumerable.Range(1, 10), Numbers());
            Assert.Equal(new long?[] { 1, 2 }, Rows<SpecialDocumentState>().Where(x => x.SpecialDocument_Id == Rows<Core.Data.SpecialDocument>().First().Id).Select(x => x.SpecialDocumentStateType_Id));

            // Moving 1..10 to 5..15 drops 1-4 and adds 11-15, leaving 11 numbers. 7..12 then
            // shrinks the range to 6 numbers, and 6..14 grows both ends to 9.
            Assert.True(Edit(5, 15).IsValidate);
            Assert.Equal(Enumerable.Range(5, 11), Numbers());
            Assert.True(Edit(7, 12).IsValidate);
            Assert.Equal(Enumerable.Range(7, 6), Numbers());
            Assert.True(Edit(6, 14).IsValidate);
            Assert.Equal(Enumerable.Range(6, 9), Numbers());

            using (var uow = new UnitOfWorkPlatform())
            {
                var document = uow.DbSet<Core.Data.SpecialDocument>().Local.Single(x => x.Number == 8);
                // Issuing number 8 makes a document busy. After that, deleting the block is
                // refused, a null block is refused, and giving the same block id another subtype
                // is refused.
                new SpecialDocumentPlatformDAO(uow).Issue(document, new InspectorDAO(uow).GetById(1), DateTime.Now);
                uow.SaveChanges();
                var bll = new SpecialDocumentBlockBLL(new List<UserRights>(), uow);
                Assert.StartsWith("Невозможно удалить,так как", bll.IsCheckEditBlock(uow.DbSet<SpecialDocumentBlock>().Local.Single(), true).Message);
                Assert.Equal("Не выбрана запись!", bll.IsCheckEditBlock(null).Message);
                var otherSerie = new SpecialDocumentBlock { Id = uow.DbSet<SpecialDocumentBlock>().Local.Single().Id, Subtype = new SpecialDocumentSubtype { Id = 2 } };
                Assert.StartsWith("Невозможно изменить серию", bll.IsCheckEditBlock(otherSerie).Message);
            }
            // With number 8 issued, the edit to 7..14 is refused, and the message lists number 8.
            // Because Edit skips SaveChanges, Numbers still reads 6..14.
            Assert.Equal("Невозможно изменить номер,так как уже выдана или списана\nспецпродукция из начально диапазона номеров. Номера выданных бланков № 8\n", Edit(7, 14).Message);
            Assert.Equal(Enumerable.Range(6, 9), Numbers());
        }

        /// <summary>
        /// Minimal DAO and BLL over Operation, so the generic CRUD save and create paths can be
        /// driven directly.
        /// </summary>
        private class OperationDAO : AbstractDAO<Operation>
        {
            public OperationDAO(UnitOfWorkBase uow) : base(uow) { }
        }

        private class OperationBLL : AbstractOperationCRUDBLL<Operation, BaseQueryParam>
        {
            public OperationBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow) { }

            public override IAbstractDAO<Operation> GetCRUDDAO()
            {
                return new OperationDAO(uow);
            }
        }

        /// <summary>
        /// Saves an operation with the given id and date, defaulting to today, under IN and UP
        /// rights. Fields come from the JSON query, and each call commits in its own unit of work.
        /// </summary>
        internal static ResultSave SaveOperation(ExecuteType executeType, long id, string query, DateTime? operationDate = null)
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                return new OperationBLL(Rights("Operation", "IN", "UP"), uow).SaveWithPrepareItem(
                    new Operation { Id = id, OperationDate = operationDate ?? DateTime.Today }, executeType, new QueryParamDeserialize(query), null);
            }
        }

        /// <summary>
        /// The type of the last state of each document, by number
        /// </summary>
        private static string LastStates()
        {
            // For example, "3,2,2" means only the lowest-numbered document has a last state of
            // type 3. The last state is the one with the highest Number.
            var states = Rows<SpecialDocumentState>();
            return string.Join(",", Rows<Core.Data.SpecialDocument>().OrderBy(x => x.Number)
                .Select(x => states.Where(s => s.SpecialDocument_Id == x.Id).OrderBy(s => s.Number).Last().SpecialDocumentStateType_Id));
        }

        [Fact]
        public void OperationSave_IssuesReplacesRemovesAndSpoilsDocuments()
        {
            var block = Block(1, 3);
            for (int i = 1; i <= 3; i++)
                block.SpecialDocument.Add(new Core.Data.SpecialDocument { Number = i, SpecialDocumentState = { new SpecialDocumentState(DateTime.Today, 1, null, null, null) { SpecialDocumentStateType_Id = 2 } } });
            Put(block);
            var ids = Rows<Core.Data.SpecialDocument>().OrderBy(x => x.Number).Select(x => x.Id).ToList();
            Func<long, string> issue = id => "{\"NewOperationSpecialDocument\":{\"SpecialDocumentType_Id\":1,\"SpecialDocument\":{\"Id\":" + id + "}}}";

            // Inserting an operation that issues the first document adds state 3 to it and links
            // it through OperationSpecialDocument. That state records inspector 1.
            var insert = SaveOperation(ExecuteType.Insert, 0, issue(ids[0]));
            Assert.True(insert.IsSaved, insert.Message);
            var operationId = insert.ItemId.Value;
            Assert.Equal("3,2,2", LastStates());
            Assert.Equal(ids[0], Rows<OperationSpecialDocument>().Single(x => x.Operation_Id == operationId).SpecialDocument_Id);
            Assert.Equal(1, Rows<SpecialDocumentState>().Single(x => x.SpecialDocumentStateType_Id == 3).Inspector_Id);

            // Updating the operation to the second document returns the first to state 2 and moves
            // the single link.
            Assert.True(SaveOperation(ExecuteType.Update, operationId, issue(ids[1])).IsSaved);
            Assert.Equal("2,3,2", LastStates());
            Assert.Equal(ids[1], Rows<OperationSpecialDocument>().Single().SpecialDocument_Id);

            // A null document clears the link and leaves every document in state 2.
            Assert.True(SaveOperation(ExecuteType.Update, operationId, "{\"NewOperationSpecialDocument\":{\"SpecialDocumentType_Id\":1,\"SpecialDocument\":null}}").IsSaved);
            Assert.Equal("2,2,2", LastStates());
            Assert.Empty(Rows<OperationSpecialDocument>());

            // Spoiling the third document gives it state 4 and records it on the operation. A
            // spoiled entry with id 0 is rejected with a message.
            Assert.True(SaveOperation(ExecuteType.Update, operationId, "{\"NewSpoiledSpecialDocumentList\":[{\"Id\":" + ids[2] + "}]}").IsSaved);
            Assert.Equal("2,2,4", LastStates());
            Assert.Equal(new[] { ids[2] }, Rows<Operation>().Single().SpoiledSpecialDocumentList.Select(x => x.Id));
            Assert.Contains("Не указан бланк спецпродукции", SaveOperation(ExecuteType.Update, operationId, "{\"NewSpoiledSpecialDocumentList\":[{\"Id\":0}]}").Message);
        }

        [Fact]
        public void BaseOperationValidationTool_RefusesMissingLaminatingBagAndRepeatedNumber()
        {
            var document = new Core.Data.SpecialDocument { Id = 5 };
            var validationTool = new BaseOperationValidationTool<Operation>();
            // Builds an operation from the given rows, validates it and returns the message, which
            // is null when nothing was reported.
            Func<OperationSpecialDocument[], string> validate = documents =>
            {
                var operation = new Operation();
                foreach (var item in documents)
                    operation.OperationSpecialDocument.Add(item);
                var result = new ValidateResult { IsValidate = true };
                validationTool.Validate(operation, result, null);
                return result.Message;
            };

            // A laminating-bag row flagged as present passes only when it carries a document. Two
            // rows pointing to the same document are refused as repeated numbers.
            Assert.Null(validate(new[] { new OperationSpecialDocument { SpecialDocumentType_Id = PlatformSpecialDocumentTypeConsts.LaminatingBag, HasSpecialDocument = true, SpecialDocument = document } }));
            Assert.Equal("Отсутствуют ламинационные пакеты", validate(new[] { new OperationSpecialDocument { SpecialDocumentType_Id = PlatformSpecialDocumentTypeConsts.LaminatingBag, HasSpecialDocument = true } }));
            Assert.Equal("Невозможно выдать бланки с одинаковыми номерами", validate(new[] { new OperationSpecialDocument { SpecialDocument = document }, new OperationSpecialDocument { SpecialDocument = document } }));
        }

        [Fact]
        public void GetItemForCreate_SetsCurrentInspectorAndInspectorate()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                // With the IN right, the created item gets inspector 1 and the fixture's region as
                // its inspectorate. With only UP, preparation is refused for lack of rights.
                var created = new OperationBLL(Rights("Operation", "IN"), uow).GetItemForCreate(new OperationCreateParam());
                Assert.True(created.IsSuccessPrepare);
                Assert.Equal(new long?[] { 1, RegionId }, new[] { created.Item.Inspector_Id, created.Item.Inspectorate_Id });
                var refused = new OperationBLL(Rights("Operation", "UP"), uow).GetItemForCreate(new OperationCreateParam());
                Assert.Equal("Отсутствуют права на данную операцию.", refused.Message);
            }
        }
    }
}
