/*
 * Manages special-document blanks through their ordered state history: a blank's current state is
 * the state with the highest Number. Issuing, undoing and spoiling add states to or remove them
 * from that collection. State type ids 3 and 4 are fixed constants, matched against either the
 * loaded type or its foreign key. The block DAO finds overlapping number ranges, and none of these
 * classes calls SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common.DAL.SpecialDocument.Interface;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Бланки спецпродукции. Состояния: 1 заблокирован, 2 получен по накладной, 3 выдан, 4 испорчен
    /// </summary>
    public class SpecialDocumentPlatformDAO : AbstractDAO<SpecialDocument>, ISpecialDocumentDAO
    {
        private const long IssuedStateType = 3;
        private const long SpoiledStateType = 4;

        public SpecialDocumentPlatformDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public List<SpecialDocument> GetBusy(long specialDocumentBlock_Id, long? inspectorate_Id)
        {
            // The last-state filter runs after ToList, in memory, because GetLastState and
            // GetStateType cannot run as SQL; a blank with no states has a null type and never
            // counts as busy.
            return DbSetView.Where(x => x.SpecialDocumentBlock_Id == specialDocumentBlock_Id).ToList()
                .Where(x => new long?[] { IssuedStateType, SpoiledStateType }.Contains(GetStateType(GetLastState(x))))
                .ToList();
        }

        public SpecialDocument GetByIdForSave(long id)
        {
            return GetById(id);
        }

        public void Issue(SpecialDocument specialDocument, Inspector inspector, DateTime date)
        {
            AddState(specialDocument, IssuedStateType, inspector, date);
        }

        /// <summary>
        /// Отмена выдачи: удаляется последнее состояние "выдан"
        /// </summary>
        public void UndoIssue(SpecialDocument specialDocument)
        {
            // Only the latest "issued" state is removed, even when a later state such as "spoiled"
            // follows it.
            var state = specialDocument.SpecialDocumentState.OrderBy(x => x.Number).LastOrDefault(x => GetStateType(x) == IssuedStateType);
            if (state != null)
            {
                specialDocument.SpecialDocumentState.Remove(state);
                // Removing it from the set as well deletes the row itself, not only its link to
                // the blank.
                uow.DbSet<SpecialDocumentState>().Remove(state);
            }
        }

        public void Spoil(SpecialDocument specialDocument, Inspector inspector, DateTime date)
        {
            if (GetStateType(GetLastState(specialDocument)) != SpoiledStateType)
                AddState(specialDocument, SpoiledStateType, inspector, date);
        }

        private void AddState(SpecialDocument specialDocument, long stateType_Id, Inspector inspector, DateTime date)
        {
            // The type is taken from tracked rows only; if it is not tracked, the new state gets a
            // null type.
            var stateType = uow.DbSet<SpecialDocumentStateType>().Local.FirstOrDefault(x => x.Id == stateType_Id);
            // The next number is the highest plus one: states 1, 2 and 5 give 6, and an empty
            // history gives 1.
            int number = specialDocument.SpecialDocumentState.Select(x => x.Number).DefaultIfEmpty(0).Max() + 1;
            specialDocument.SpecialDocumentState.Add(new SpecialDocumentState(date, number, inspector, stateType, inspector.Inspectorate));
        }

        private static SpecialDocumentState GetLastState(SpecialDocument specialDocument)
        {
            return specialDocument.SpecialDocumentState.OrderBy(x => x.Number).LastOrDefault();
        }

        private static long? GetStateType(SpecialDocumentState state)
        {
            // Prefers the loaded type's Id and falls back to the foreign key, so it works whether
            // or not the navigation is loaded; returns null for a null state.
            return state?.SpecialDocumentStateType?.Id ?? state?.SpecialDocumentStateType_Id;
        }
    }

    public class OperationSpecialDocumentPlatformDAO : AbstractDAO<OperationSpecialDocument>, IOperationSpecialDocumentDAO
    {
        public OperationSpecialDocumentPlatformDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public List<OperationSpecialDocument> GetByOperationId(long operation_Id)
        {
            return DbSetView.Where(x => x.Operation_Id == operation_Id).ToList();
        }

        public void Delete(long id)
        {
            Delete(GetById(id));
        }
    }

    public class SpecialDocumentBlockPlatformDAO : AbstractDAO<SpecialDocumentBlock>, ISpecialDocumentBlockDAO
    {
        public SpecialDocumentBlockPlatformDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public RegionReceiptInvoiceWaybill GetOtherReceiptInvoiceWaybill(string serie, int startNumber, int endNumber, long subtype_Id, long specialDocumentBlock_Id, RegionReceiptInvoiceWaybill receiptInvoiceWaybill)
        {
            // Two ranges overlap when each starts no later than the other ends: 100–199 against
            // 150–250 matches (100 ≤ 250, 199 ≥ 150), but 200–299 against 100–199 does not. The
            // block itself is excluded by Id, and only blocks that have a waybill count.
            return DbSetView.Where(x => x.Id != specialDocumentBlock_Id && x.Serie == serie && x.Subtype_Id == subtype_Id
                    && x.StartNumber <= endNumber && x.EndNumber >= startNumber && x.RegionReceiptInvoiceWaybill != null)
                .Select(x => x.RegionReceiptInvoiceWaybill)
                .FirstOrDefault();
        }
    }

    public class SpecialDocumentStateTypeDAO : AbstractDAO<SpecialDocumentStateType>, ISpecialDocumentStateTypeDAO
    {
        public SpecialDocumentStateTypeDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public SpecialDocumentStateType GetByIdWithoutItems(long id)
        {
            return GetById(id);
        }
    }
}
