/*
 * Marks an operation's special documents as spoiled while the item is prepared. The request's list
 * is merged into the item's spoiled list, and each entry is reloaded from the DAO by Id. Each
 * document in that list is then passed to the DAO's Spoil, together with the injected inspector
 * and the operation date. Both steps run through Prepare in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL.Interfaces;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common.DAL.SpecialDocument.Interface;

namespace IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL
{
    internal class BaseOperationSpoiledSpecialDocumentsUpdater<T> : IBaseOperationSpoiledSpecialDocumentsUpdater<T> where T : Operation, new()
    {
        private readonly ISpecialDocumentDAO _specDocDao;
        private readonly Inspector _inspector;

        public BaseOperationSpoiledSpecialDocumentsUpdater(ISpecialDocumentDAO specDocDao, Inspector inspector)
        {
            _specDocDao = specDocDao ?? throw new ArgumentNullException("specDocDao");
            _inspector = inspector ?? throw new ArgumentNullException("inspector");
        }

        public PrepareItemResult<T> Update(PrepareItemResult<T> prepResult, QueryParamDeserialize queryParamDeserialize)
        {
            return prepResult
                .Prepare(x => RefillSpoiledSpecialDocument(x, queryParamDeserialize))
                .Prepare(x => SaveSpoiledSpecialDocuments(x))
                ;
        }

        private PrepareItemResult<T> RefillSpoiledSpecialDocument(PrepareItemResult<T> prepResult, QueryParamDeserialize queryParamDeserialize)
        {
            var item = prepResult.Item;
            var newSpoiledSpecialDocumentList = queryParamDeserialize.GetObject<List<Core.Data.SpecialDocument>>("NewSpoiledSpecialDocumentList");

            // A request without this key leaves the item's list untouched.
            if (newSpoiledSpecialDocumentList == null)
            {
                return prepResult;
            }
            // Union uses the default equality of SpecialDocument, so it depends on that type which
            // entries count as duplicates.
            var unionList = item.SpoiledSpecialDocumentList.Union(newSpoiledSpecialDocumentList).ToArray();
            // An Id of zero or below, such as a blank sent without an Id, adds an error before the
            // list is cleared, so the existing list stays as it was.
            if (unionList.Any(x => x.Id <= 0))
            {
                prepResult.AddError("Не указан бланк спецпродукции, которую Вы хотите пометить, как испорченную");
                return prepResult;
            }

            // ToArray made a separate array, so clearing the item's list does not empty unionList.
            item.SpoiledSpecialDocumentList.Clear();

            foreach (var sp in unionList)
            {
                // Each entry is replaced by the stored document fetched by its Id, so field values
                // from the client are not kept.
                item.SpoiledSpecialDocumentList.Add(_specDocDao.GetById(sp.Id));
            }

            return prepResult;
        }

        private PrepareItemResult<T> SaveSpoiledSpecialDocuments(PrepareItemResult<T> prepResult)
        {
            var item = prepResult.Item;

            foreach (var specialDocument in item.SpoiledSpecialDocumentList)
            {
                // .Value throws InvalidOperationException when OperationDate is null, so the
                // operation must have a date by this step.
                _specDocDao.Spoil(specialDocument, _inspector, item.OperationDate.Value);
            }

            return prepResult;
        }
    }
}
