namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.Interface
{
    /// <summary>
    /// Параметры выборки данных на сервере
    /// </summary>
    public interface IQueryParam
    {
    }
}
