/*
 * Contract for a step that takes a prepared operation and the request parameters, and returns the
 * prepare result so calls can chain.
 */
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL.Interfaces
{
	public interface IBaseOperationSpecialDocumentsUpdater<T> where T : Operation, new()
    {
        PrepareItemResult<T> Update(PrepareItemResult<T> prepResult, QueryParamDeserialize queryParamDeserialize);
    }
}
