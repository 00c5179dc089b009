/*
 * Creation parameters for an operation, carrying an optional person id.
 */
using IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes.Interface;

namespace IS.DaldeNia.Platform.BLL.CreateItemStrategy.CreateParamTypes
{
    public class OperationCreateParam : CreateParam
    {
        public long? Person_Id { get; set; }
    }
}
