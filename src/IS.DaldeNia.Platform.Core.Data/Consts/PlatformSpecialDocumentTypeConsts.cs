/*
 * Constant ids for special product types.
 */
namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Типы спецпродукции
    /// </summary>
    public class PlatformSpecialDocumentTypeConsts
    {
        public const long LaminatingBag = 2;
    }
}
