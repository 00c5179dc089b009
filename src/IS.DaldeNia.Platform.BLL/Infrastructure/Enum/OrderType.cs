/*
 * Sort direction: ASC for ascending order, DESC for descending.
 */
namespace IS.DaldeNia.Platform.BLL.Infrastructure.Enum
{
    public enum OrderType { ASC, DESC }
}
