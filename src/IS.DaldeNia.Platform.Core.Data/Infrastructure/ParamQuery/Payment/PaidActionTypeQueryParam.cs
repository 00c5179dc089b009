namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery.Payment
{
    /// <summary>
    /// Параметры выборки видов платных действий
    /// </summary>
    public class PaidActionTypeQueryParam : BaseQueryParam
    {
    }
}
