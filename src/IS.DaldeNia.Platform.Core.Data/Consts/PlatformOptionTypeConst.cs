namespace IS.DaldeNia.Platform.Core.Data.Consts
{
    /// <summary>
    /// Типы областных опций для образов
    /// </summary>
    public class PlatformOptionTypeConst
    {
        public const long CompressImage = 265;
        public const long CompressImageValue = 266;
        public const long ControlImageSize = 267;
        public const long ControlImageSizeValue = 268;
    }
}
