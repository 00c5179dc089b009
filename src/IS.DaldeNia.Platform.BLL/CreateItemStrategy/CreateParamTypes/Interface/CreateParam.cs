/*
 * An empty base for creation parameters implementing ICreateParam.
 */
namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface
{
    public class CreateParam : ICreateParam
    {
    }
}
