/*
 * An empty subclass of Result, used as the base of BaseParamValidate.
 */
using IS.DaldeNia.Platform.BLL.Common;

namespace IS.DaldeNia.Platform.BLL.Param
{
    public class BaseParamValidateFromParamQueryHTTP : Result
    {
    }
}
