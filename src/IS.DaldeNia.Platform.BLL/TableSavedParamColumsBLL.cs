/*
 * Stores per-inspector saved table settings keyed by controller name, with listings sorted by
 * ControllerName. Reading a setting also deletes extra rows for the same controller and inspector,
 * so one row remains. Every prepared item has its Value passed through
 * TableSavedParamColumsCleaner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Infrastructure.Enum;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.Core.Data.Domain;
using IS.DaldeNia.Platform.BLL.Param;

namespace IS.DaldeNia.Platform.BLL
{
    public class TableSavedParamColumsBLL : AbstractCRUDBLLCacheIndexInMemory<TableSavedParamColums>
    {
        public TableSavedParamColumsBLL(List<UserRights> userRights, UnitOfWorkBase uow)
            : base(userRights, uow)
        {
        }
        protected override SortingValue DefaultSortGetAll()
        {
            return new SortingValue("ControllerName", OrderType.ASC);
        }

        public TableSavedParamColums GetSavedParam(string controllerName, long inspector_id)
        {

            var queryParam = new BaseQueryParam();
            // Both filters are exact matches, so the result holds every row for this controller
            // and inspector pair.
            queryParam.AddSearchByField("ControllerName", TypeTableFilterConsts.EQUALS, controllerName);
            queryParam.AddSearchByField("Inspector_Id", TypeTableFilterConsts.EQUALS, inspector_id.ToString());
            queryParam.sortDefault = DefaultSortGetAll().Name;
            List<KeyDecimalValue> statistikaValues;
            // The statistics output is required by the DAO signature and is not used here.
            var result = GetAllDAO().GetAll(queryParam, out statistikaValues).Cast<TableSavedParamColums>().ToList();

            // When duplicates exist, every row other than the first one returned is deleted: three
            // matching rows leave the first and delete the other two.
            if (result != null && result.Count > 1)
            {
                foreach (var item in result.Where(x => result.First() != x))
                {
                    // Deletion uses default validation parameters and an empty deserialize
                    // parameter. The in-memory list is left as is, so the first item is still
                    // returned.
                    DeleteItem(item.Id, new BaseParamValidate(), new QueryParamDeserialize(""));
                }
            }

            // Returns null when nothing matches.
            return result.FirstOrDefault();
        }


        #region

        public override IAbstractDAO<TableSavedParamColums> GetCRUDDAO()
        {
            return GetDAOFactory().GetDAO<TableSavedParamColumsDAO, IAbstractDAO<TableSavedParamColums>>();
        }
        #endregion



        protected override Infrastructure.PrepareItemResult<TableSavedParamColums> GetNewItemWithMapping(TableSavedParamColums jsonItem, Core.Data.Enum.ExecuteType executeType, Param.QueryParamDeserialize queryParamDeserialize)
        {
            var prepareItemResult = base.GetNewItemWithMapping(jsonItem, executeType, queryParamDeserialize);
            // On a failed preparation the item is returned as the base produced it.
            if (prepareItemResult.IsSuccessPrepare)
            {
                var cleaner = new TableSavedParamColumsCleaner();
                // The cleaned value is computed from the incoming jsonItem, not from the mapped
                // item, and replaces the mapped Value.
                prepareItemResult.Item.Value = cleaner.ClearValue(jsonItem);
            }
            return prepareItemResult;
        }  
    }
}
