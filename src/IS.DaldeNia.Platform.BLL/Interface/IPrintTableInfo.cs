/*
 * Holds the query parameters, a BaseQueryParam subtype, for a table.
 */
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.BLL.Interface
{
    public interface IPrintTableInfo<T> where T:BaseQueryParam
    {
        T BaseQueryParam { get; set; }

    }
}
