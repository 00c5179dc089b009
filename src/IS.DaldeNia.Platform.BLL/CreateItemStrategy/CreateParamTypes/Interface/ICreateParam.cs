namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface
{
    /// <summary>
    /// Параметры создания объекта для формы добавления
    /// </summary>
    public interface ICreateParam
    {
    }
}
