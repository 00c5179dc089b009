/*
 * Synchronises an operation's links to special documents with the one link the client sends under
 * the "NewOperationSpecialDocument" key. Update loads the stored links for the operation into a
 * working list. When the client sends a document that is not yet linked, Update drops the links of
 * that document type, adds a new link and issues the document under the injected inspector. When
 * the client sends no document, Update drops the links of that type. Any dropped link has its
 * issuance undone and is deleted. The working list then replaces the item's collection, and the
 * same prepResult is returned.
 */
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common.DAL.SpecialDocument.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL
{
    /// <summary>
    /// The three dependencies are fixed at construction and are checked for null there.
    /// </summary>
    internal class BaseOperationSpecialDocumentsUpdater<T> : Interfaces.IBaseOperationSpecialDocumentsUpdater<T> where T : Operation, new()
    {
        private readonly Inspector _inspector;
        private readonly ISpecialDocumentDAO _specDocDao;
        private readonly IOperationSpecialDocumentDAO _opSpecDocDao;

        public BaseOperationSpecialDocumentsUpdater(Inspector inspector, ISpecialDocumentDAO specDocDao, IOperationSpecialDocumentDAO opSpecDocDao)
        {
            _inspector = inspector ?? throw new ArgumentNullException(nameof(inspector));
            _specDocDao = specDocDao ?? throw new ArgumentNullException(nameof(specDocDao));
            _opSpecDocDao = opSpecDocDao ?? throw new ArgumentNullException(nameof(opSpecDocDao));
        }

        public PrepareItemResult<T> Update(
            PrepareItemResult<T> prepResult,
            QueryParamDeserialize queryParamDeserialize)
        {
            var item = prepResult.Item;

            // This list is the working copy that is edited in place by RemoveUnused and by Add. At
            // the end of Update it becomes the item's entire OperationSpecialDocument collection.
            var operationSpecDocs = _opSpecDocDao.GetByOperationId(item.Id);

            var opSpecDocFromClient = queryParamDeserialize.GetObject<OperationSpecialDocument>("NewOperationSpecialDocument");
            if (opSpecDocFromClient != null)
            {
                var specDocType = opSpecDocFromClient.SpecialDocumentType_Id;
                // A type is required even when only a removal is meant, because links are matched
                // and removed by type. Rejecting null and non-positive values here is what makes
                // specDocType.Value usable below.
                if (specDocType == null || specDocType <= 0) throw new Exception("Не указан тип спецпродукции");

                // Документа нет или он уже был сохранен раньше - новый не создаем
                if (!(opSpecDocFromClient.SpecialDocument != null && !operationSpecDocs.Any(x => x.SpecialDocument?.Id == opSpecDocFromClient.SpecialDocument.Id)))
                {
                    // Документ убран - удаляем старый
                    if (opSpecDocFromClient.SpecialDocument == null)
                    {
                        // The client cleared the document, so every stored link of this type is
                        // removed. If the client's document is already linked (for example,
                        // document 10 is already among the stored links), neither branch makes any
                        // change.
                        RemoveUnused(operationSpecDocs, specDocType.Value);
                    }
                }
                // Если есть документ и он не был сохранен раньше - сохраняем
                else if (opSpecDocFromClient.SpecialDocument != null)
                {
                    // The type holds at most the new document after this step. Any older link of
                    // the same type is undone and deleted before the new one is added.
                    RemoveUnused(operationSpecDocs, specDocType.Value);

                    var operationSpecialDoc = _opSpecDocDao.Create();
                    operationSpecialDoc.SpecialDocumentType_Id = opSpecDocFromClient.SpecialDocumentType_Id;
                    // The document is loaded through the DAO by id, so the link refers to the
                    // stored document rather than to the client's object.
                    operationSpecialDoc.SpecialDocument = _specDocDao.GetByIdForSave(opSpecDocFromClient.SpecialDocument.Id);
                    operationSpecialDoc.HasSpecialDocument = true;
                    operationSpecialDoc.OperationSpecialDocumentPurpose_Id = opSpecDocFromClient.OperationSpecialDocumentPurpose_Id;
                    operationSpecDocs.Add(operationSpecialDoc);

                    // OperationDate must have a value at this point, because Value on an empty
                    // nullable throws InvalidOperationException.
                    _specDocDao.Issue(operationSpecialDoc.SpecialDocument, _inspector, item.OperationDate.Value);
                }
            }

            // Clearing before re-adding makes the item's collection match the working list
            // exactly, including removals.
            item.OperationSpecialDocument.Clear();

            foreach (var opSpecDoc in operationSpecDocs)
            {
                item.OperationSpecialDocument.Add(opSpecDoc);
            }

            return prepResult;
        }

        /// <summary>
        /// For each link of the given type, in order: the document's issuance is undone, the link
        /// is removed from the in-memory list, and the link is deleted by id. The ToArray snapshot
        /// is required because removing from a list while enumerating a Where over it would throw.
        /// </summary>
        private void RemoveUnused(List<OperationSpecialDocument> opSpecDocs, long specDocType)
        {
            foreach (var unused in opSpecDocs.Where(x => x.SpecialDocumentType_Id == specDocType).ToArray())
            {
                _specDocDao.UndoIssue(unused.SpecialDocument);
                opSpecDocs.Remove(unused);
                _opSpecDocDao.Delete(unused.Id);
            }
        }
    }
}
