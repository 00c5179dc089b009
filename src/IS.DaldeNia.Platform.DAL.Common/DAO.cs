/*
 * Data access classes over AbstractDAO, each bound to the UnitOfWorkBase passed to its
 * constructor, reading through DbSetView and writing through uow. Most of them filter one entity
 * set and return a list or the first match. Region options keep every value as a string, and the
 * typed getters parse that string on each call. SaveImages and SetOption commit through
 * uow.SaveChanges themselves, while AdministrationDAO opens and disposes its own
 * UnitOfWorkPlatform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Domain;
using IS.DaldeNia.Platform.DAL.Common.Interface;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public class InspectorDAO : AbstractDAO<Inspector>, IInspectorDAO
    {
        public InspectorDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public List<Inspector> GetByInspectorateId(long inspectorate_Id)
        {
            return DbSetView.Where(x => x.Inspectorate_Id == inspectorate_Id).ToList();
        }

        /// <summary>
        /// Инспекторы всех инспекций, кроме областной (код 0)
        /// </summary>
        public List<Inspector> GetWithoutRegionInspector()
        {
            // Inspectors whose Inspectorate is null are excluded as well, so only inspectors of an
            // inspectorate with a non-zero code are returned.
            return DbSetView.Where(x => x.Inspectorate != null && x.Inspectorate.Code != 0).ToList();
        }
    }

    public class InspectorateDAO : AbstractDAO<Inspectorate>, IInspectorateDAO
    {
        public InspectorateDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }
    }

    public class InspectorRoleDAO : AbstractDAO<InspectorRole>
    {
        public InspectorRoleDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        /// <summary>
        /// Роли инспектора и роли, делегированные ему
        /// </summary>
        public List<InspectorRole> GetRoleWithDelegated(long inspector_Id)
        {
            return DbSetView.Where(x => x.Inspector_Id == inspector_Id || x.DelegatedInspector_Id == inspector_Id).ToList();
        }
    }

    public class RoleDAO : AbstractDAO<Role>, IRoleDAO
    {
        public RoleDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }
    }

    public class KbkDAO : AbstractDAO<KBK>, IKbkDAO
    {
        public KbkDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public KBK GetKBKOnCode(string code)
        {
            return DbSetView.FirstOrDefault(x => x.Code == code);
        }
    }

    public class PaidActionTypeDAO : AbstractDAO<PaidActionType>, IPaidActionTypeDAO
    {
        public PaidActionTypeDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public List<PaidActionType> GetForAdministrativeViolation(long actionTypeId, string kbk)
        {
            // Builds the unfiltered list first and keeps only active types in memory, so both
            // methods use the same action-type and KBK match.
            return GetForAdministrativeViolationWithoutActiveCheck(actionTypeId, kbk).Where(x => x.IsActive).ToList();
        }

        public List<PaidActionType> GetForAdministrativeViolationWithoutActiveCheck(long actionTypeId, string kbk)
        {
            return DbSetView.Where(x => x.ActionType_Id == actionTypeId && x.KBK == kbk).ToList();
        }
    }

    /// <summary>
    /// Областные опции
    /// </summary>
    public class PlatformRegionOptionDAO : AbstractDAO<RegionOption>, IRegionOptionDAO, IPlatformOptionDAO
    {
        public PlatformRegionOptionDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        /// <summary>
        /// Returns the first row for the option type, or null when there is none; every getter
        /// below builds on that null.
        /// </summary>
        public RegionOption Get(long optionTypeId)
        {
            return DbSetView.FirstOrDefault(x => x.OptionType_Id == optionTypeId);
        }

        public RegionOption GetByOptionTypeId(long optionTypeId)
        {
            return Get(optionTypeId);
        }

        public string GetOptionString(long optionTypeId)
        {
            return Get(optionTypeId)?.ValueData;
        }

        /// <summary>
        /// Null when the option is missing, because TryParse fails on null, or when its text is not
        /// an integer: "12" gives 12 and "abc" gives null.
        /// </summary>
        public int? GetOptionTypeInt(long optionTypeId)
        {
            int value;
            return int.TryParse(GetOptionString(optionTypeId), out value) ? value : (int?)null;
        }

        public DateTime? GetDateTimeOption(long optionTypeId)
        {
            DateTime value;
            return StringExtension.TryParseToDateTime(GetOptionString(optionTypeId), out value) ? value : (DateTime?)null;
        }

        /// <summary>
        /// Установка значения опции с сохранением
        /// </summary>
        public void SetOption(long optionTypeId, string value)
        {
            // Reuses the existing row for the type when there is one, so setting an option twice
            // updates it instead of adding a second row; the write is committed at once.
            var option = Get(optionTypeId) ?? Create();
            option.OptionType_Id = optionTypeId;
            option.ValueData = value;
            uow.SaveChanges();
        }
    }

    public class TableSavedParamColumsDAO : AbstractDAO<TableSavedParamColums>
    {
        public TableSavedParamColumsDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }
    }

    public class SupplierDAO : AbstractDAO<Supplier>
    {
        public SupplierDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }
    }

    /// <summary>
    /// Образы документов объектов
    /// </summary>
    public class PhotocopyDAO : AbstractDAO<Photocopy>, IPhotocopyDAO
    {
        public PhotocopyDAO(UnitOfWorkBase unitOfWork) : base(unitOfWork) { }

        public bool TryToSendImage(Photocopy photocopy, out string message)
        {
            // An empty message means the check passed; a null or zero-length Image gives the error
            // text and false.
            message = photocopy.Image == null || photocopy.Image.Length == 0 ? "Образ не содержит изображения." : string.Empty;
            return message.Length == 0;
        }

        /// <summary>
        /// Сохранение образов объекта с номерами после последнего сохраненного
        /// </summary>
        public void SaveImages(List<Photocopy> images, string objectType, long object_Id)
        {
            // Numbering continues after the highest number already stored for this object: with a
            // maximum of 3, two new images get 4 and 5, and an object with no images starts at 1.
            int number = GetMaxNumber(objectType, object_Id);
            foreach (var image in images)
            {
                image.Number = ++number;
                uow.DbSet<Photocopy>().Add(image);
            }
            uow.SaveChanges();
        }

        public int GetMaxNumber(string objectType, long object_Id)
        {
            // DefaultIfEmpty(0) makes Max return 0 instead of throwing when the object has no
            // images.
            return DbSetView.Where(x => x.ObjectType == objectType && x.Object_Id == object_Id).Select(x => x.Number).DefaultIfEmpty(0).Max();
        }
    }

    public class AdministrationDAO
    {
        /// <summary>
        /// Совпадает ли новый пароль с одним из пяти последних паролей пользователя
        /// </summary>
        public static bool CheckNewPasswordExisted(string login, string newPassword)
        {
            // Opens its own unit of work instead of taking one, so the check runs without a DAO
            // instance; the unit of work is disposed on return.
            using (var uow = new UnitOfWorkPlatform())
            {
                // Reads Local, the rows the context already tracks, rather than querying; only the
                // five newest entries by ChangeDate are compared, so an older password passes.
                return uow.DbSet<PasswordHistory>().Local.Where(x => x.Login == login).OrderByDescending(x => x.ChangeDate).Take(5)
                    .Any(x => Encoder.DESDecrypt(x.Password) == newPassword);
            }
        }
    }
}
