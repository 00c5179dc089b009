/*
 * File type codes kept as string constants.
 */
namespace IS.DaldeNia.Platform.BLL.Consts
{
    public class FileTypeConst
    {
        public const string JPG = "JPG";
        public const string PNG = "PNG";
    }
}
