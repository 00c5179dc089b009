/*
 * Grid filter type codes; AbstractDAO.GetAll applies only EQUALS.
 */
namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    public class TypeTableFilterConsts
    {
        public const string EQUALS = "=";
    }
}
