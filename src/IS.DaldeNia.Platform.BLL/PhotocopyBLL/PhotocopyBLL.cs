/*
 * Turns a file on disk into a Photocopy image record, and attaches image records to an owning
 * object. GetPhotocopyFromPath reads the bytes: JPG files are re-encoded through GetByteByJPG
 * using the compression options, and other types are read as they are. It then adds a size warning
 * from CheckControlImageSize, builds the Photocopy and hands it to the DAO's TryToSendImage,
 * collecting problems in the out message instead of throwing them. Option values come through the
 * injected OptionDAO, while image persistence goes through a PhotocopyDAO created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Consts;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data.Consts;


namespace IS.DaldeNia.Platform.BLL.PhotocopyBLL
{
    public class PhotocopyBLL : BaseBLL<Photocopy>, IPhotocopyBLL
    {
        /// <summary>
        /// Source of the platform option values that switch image size control and JPG compression
        /// on, and that give their limits.
        /// </summary>
        protected IPlatformOptionDAO OptionDAO { get; }
        protected PhotocopyDAO photocopyDAO;
        /// <summary>
        /// Created from the DAO factory on the first read and cached in photocopyDAO for the rest
        /// of this object's life.
        /// </summary>
        protected PhotocopyDAO PhotocopyDAO
        {
            get
            {
                if (photocopyDAO == null)
                {
                    photocopyDAO = this.GetDAOFactory().GetDAO<PhotocopyDAO>();
                }
                return photocopyDAO;
            }
        }

        public PhotocopyBLL(List<UserRights> userRights, UnitOfWorkBase uow, IPlatformOptionDAO optionDao) : base(userRights, uow)
        {
            OptionDAO = optionDao;
        }

        /// <summary>
        /// Получить образ по пути к файлу
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ObjectType"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Photocopy GetPhotocopyFromPath(string path, string ObjectType, out string message)
        {
            // Stays null unless TryToSendImage reports success, so every failure path returns null
            // with its reason appended to message.
            Photocopy result = null;
            message = "";
            if (!String.IsNullOrWhiteSpace(path))
            {
                byte[] buffer = new byte[0];
                string fileType = GetFileTypeByPath(path);
                try
                {
                    // Only JPG files are decoded and re-encoded, so the compression options apply
                    // to them alone; other types keep their exact bytes.
                    if (fileType == FileTypeConst.JPG)
                    {
                        // Existence is checked only on the JPG branch; for other types a missing
                        // file makes the FileStream constructor throw, and the catch below turns
                        // that into message text.
                        if (!File.Exists(path))
                        {
                            message += "Файл " + path + " не найден";
                            return null;
                        }

                        using (Image resizeImage = Image.FromFile(path))
                        {
                            buffer = GetByteByJPG(resizeImage);
                        }
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {      
                            buffer = new byte[fs.Length];
                            fs.Read(buffer, 0, buffer.Length);
                        }
                    }

                    // The size warning is only informational: it is added to message, but the
                    // image is still built and sent.
                    message += CheckControlImageSize(buffer);

                    var newPhotocopy = new Photocopy(buffer, ObjectType, 0, 1,
                        Current.Inspectorate_Id, fileType, null, null, null);

                    string messageReport;
                    // messageReport is appended whether or not sending succeeded, so the caller
                    // sees the DAO's report in both cases.
                    if (PhotocopyDAO.TryToSendImage(newPhotocopy, out messageReport))
                    {
                        result = newPhotocopy;
                    }

                    if (!string.IsNullOrEmpty(messageReport))
                    {
                        message += messageReport;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from reading, encoding or sending ends up as text in message
                    // instead of reaching the caller.
                    message += IS.DaldeNia.Platform.Common.ExceptionHelper.GetFullMessage(ex);
                }
            }
            else
            {
                message += "Путь к изображению пуст";
            }
            return result;
        }

        /// <summary>
        /// Проверка размера изображения по настройкам контроля размера
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        protected string CheckControlImageSize(byte[] byteArray)
        {
            // A missing option row gives null through the ?. operator, which leaves the size check
            // switched off.
            var isControlSizeStr = OptionDAO.GetByOptionTypeId(PlatformOptionTypeConst.ControlImageSize)?.ValueData;
            var controlSizeStr = OptionDAO.GetByOptionTypeId(PlatformOptionTypeConst.ControlImageSizeValue)?.ValueData;

            // The limit is in kilobytes: with the flag "1" and a value of 500, any buffer over
            // 512000 bytes triggers the warning; a missing or non-numeric value disables the
            // check.
            if (isControlSizeStr == "1" && !string.IsNullOrEmpty(controlSizeStr) && long.TryParse(controlSizeStr, out var controlSize) &&
                byteArray.Length > controlSize * 1024)
            {
                return "Размер загружаемого изображения превышает установленный в опциях предел, но всё равно будет загружен.";
            }

            return string.Empty;
        }

        /// <summary>
        /// Сохранить снимок в формате JPG
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        protected byte[] GetByteByJPG(Image image)
        {
            byte[] buffer = new byte[0];

            string _checkCompress = OptionDAO.GetByOptionTypeId(IS.DaldeNia.Platform.Core.Data.Consts.PlatformOptionTypeConst.CompressImage).ValueData;
            string _percentCompress = OptionDAO.GetByOptionTypeId(IS.DaldeNia.Platform.Core.Data.Consts.PlatformOptionTypeConst.CompressImageValue).ValueData;

            // Compression is applied only when the flag is "1" and the percentage is present and
            // not "0"; otherwise the image is saved with default JPEG settings.
            if (!String.IsNullOrEmpty(_checkCompress) && _checkCompress.Equals("1") && !String.IsNullOrEmpty(_percentCompress) && !_percentCompress.Equals("0"))
            {
                long _imgPercentCompress;
                if (long.TryParse(_percentCompress, out _imgPercentCompress))
                {
                    // The option is turned into an encoder quality by subtracting it from 90, so a
                    // setting of 30 gives quality 60.
                    _imgPercentCompress = 90 - _imgPercentCompress;

                    // формат jpeg
                    System.Drawing.Imaging.ImageCodecInfo codec = GetEncoder(ImageFormat.Jpeg);

                    // набор параметров сжатия
                    System.Drawing.Imaging.EncoderParameters eps = new System.Drawing.Imaging.EncoderParameters(1);

                    // тип компрессии
                    System.Drawing.Imaging.EncoderParameter parameterQuality =
                        new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, _imgPercentCompress);

                    // добавляем тип компрессии
                    eps.Param[0] = parameterQuality;

                    // сохраняем в поток
                    using (MemoryStream myStream = new MemoryStream())
                    {
                        image.Save(myStream, codec, eps);
                        buffer = myStream.ToArray();
                    }
                }
                else
                {
                    // GetPhotocopyFromPath catches this and reports its text through message.
                    throw new ApplicationException("Некорректно задан процент сжатия изображения");
                }
            }
            else
            {
                using (MemoryStream myStream = new MemoryStream())
                {
                    image.Save(myStream, ImageFormat.Jpeg);
                    buffer = myStream.ToArray();
                }
            }

            return buffer;
        }

        /// <summary>
        /// Получить расширение изображения по пути
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        protected string GetFileTypeByPath(string path)
        {
            // Returns the upper-cased text after the last dot, so "C:\scan\page.jpg" gives "JPG";
            // a path with no dot yields the whole path upper-cased, because LastIndexOf returns
            // -1.
            return path.Substring(path.LastIndexOf(".") + 1, path.Length - path.LastIndexOf(".") - 1).ToUpper();
        }

        /// <summary>
        /// Сохранение множества наборов фотографий
        /// </summary>
        /// <param name="images"></param>
        public void SaveImages(List<Photocopy> images, long objectId, string ObjectType)
        {
            // An id of 0 means there is no owner yet, so nothing is saved and the images are left
            // unchanged.
            if (objectId == 0) return;

            // Each image is stamped with its owner, and the DAO also receives the same type and id
            // as arguments.
            foreach (Photocopy photocopy in images)
            {
                photocopy.Object_Id = objectId;
                photocopy.ObjectType = ObjectType;
            }

            PhotocopyDAO.SaveImages(images, ObjectType, objectId);
        }



        /// <summary>
        /// Matches the installed codecs by format GUID and returns null when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }

            return null;
        }

        public int GetMaxNumber(string objectType, long object_Id)
        {
            // Uses a DAO fetched from the factory and typed as IPhotocopyDAO, rather than the
            // cached PhotocopyDAO property.
            var photocopyDAO = this.GetDAOFactory().GetDAO<PhotocopyDAO, IPhotocopyDAO>();
            return photocopyDAO.GetMaxNumber(objectType, object_Id);
        }
    }
}
