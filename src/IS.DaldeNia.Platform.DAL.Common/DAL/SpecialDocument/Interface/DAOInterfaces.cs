/*
 * Contracts for special-document data access: blanks and their state history, links between
 * operations and blanks, blocks of blanks, and state types. Each contract is implemented in
 * SpecialDocumentDAO.cs by a class over AbstractDAO that shares the caller's unit of work. Changes
 * made through Issue, UndoIssue or Spoil are therefore stored only when that unit of work saves.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common.DAL.SpecialDocument.Interface
{
    public interface ISpecialDocumentDAO : IAbstractDAO<Core.Data.SpecialDocument>, IAbstractGetIdDAO<Core.Data.SpecialDocument>
    {
        /// <summary>
        /// Бланки блока, последнее состояние которых "выдан" или "испорчен"
        /// </summary>
        List<Core.Data.SpecialDocument> GetBusy(long specialDocumentBlock_Id, long? inspectorate_Id);

        Core.Data.SpecialDocument GetByIdForSave(long id);

        void Issue(Core.Data.SpecialDocument specialDocument, Inspector inspector, DateTime date);

        /// <summary>
        /// Removes the latest "issued" state, chosen by state number; a blank that was never issued
        /// is left unchanged.
        /// </summary>
        void UndoIssue(Core.Data.SpecialDocument specialDocument);

        /// <summary>
        /// Adds a "spoiled" state unless the last state already is one, so repeated calls add only
        /// one such state.
        /// </summary>
        void Spoil(Core.Data.SpecialDocument specialDocument, Inspector inspector, DateTime date);
    }

    public interface IOperationSpecialDocumentDAO
    {
        List<OperationSpecialDocument> GetByOperationId(long operation_Id);

        OperationSpecialDocument Create();

        void Delete(long id);
    }

    public interface ISpecialDocumentBlockDAO : IAbstractGetIdDAO<SpecialDocumentBlock>
    {
        /// <summary>
        /// Накладная другого блока той же серии и подтипа, диапазон номеров которого пересекается с заданным
        /// </summary>
        RegionReceiptInvoiceWaybill GetOtherReceiptInvoiceWaybill(string serie, int startNumber, int endNumber, long subtype_Id, long specialDocumentBlock_Id, RegionReceiptInvoiceWaybill receiptInvoiceWaybill);
    }

    public interface ISpecialDocumentStateTypeDAO
    {
        SpecialDocumentStateType GetByIdWithoutItems(long id);
    }
}
