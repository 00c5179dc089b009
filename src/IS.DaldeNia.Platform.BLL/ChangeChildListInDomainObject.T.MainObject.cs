/*
 * Variant with `BaseQueryParam` that takes the changed and deleted child lists directly instead of
 * reading them from the request. The base constructor receives empty parameter names, marks the
 * child layer to save and delete without committing, and keeps the request for child saves. The
 * lists assigned here then replace whatever it read.
 */
using System.Collections.Generic;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Param;

namespace IS.DaldeNia.Platform.BLL
{
    public sealed class ChangeChildListInDomainObject<T, MainObject> : ChangeChildListInDomainObject<T, MainObject, Core.Data.Infrastructure.ParamQuery.BaseQueryParam>
      where T : DomainObject, new()
      where MainObject : DomainObject, new()
    {
        public ChangeChildListInDomainObject(List<T> addedOrEditedItems, List<long> deletedList, IAbstractCRUDBLL<T, Core.Data.Infrastructure.ParamQuery.BaseQueryParam> childBLL, QueryParamDeserialize queryParamDeserialize)
            : base(string.Empty, string.Empty, childBLL, queryParamDeserialize)
        {
            // Assigned after the base constructor, so these lists win over anything read under
            // empty names. A null list means nothing is added, edited or deleted.
            this.addedOrEditedItems = addedOrEditedItems;
            this.deleted = deletedList;
        }
    }
}
