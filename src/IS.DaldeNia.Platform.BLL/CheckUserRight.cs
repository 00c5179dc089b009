/*
 * Answers permission questions for one user. IsCheckRights looks up a right name and a table name
 * in the user's rights list. CheckInspectorateCRUDRights throws unless an ICheckRightItem strategy
 * accepts the item and, for domain objects, the item's date also passes the archive check. The
 * archive check is active only after SetArchiveDataConfiguration supplies an option source whose
 * archive type is not NONE; otherwise every date passes. The strategy defaults to
 * BaseValidateRightItem and the date extractor to GetDateForCheckArchive; both can be replaced, so
 * set them before any checks run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Infrastructure;
using IS.DaldeNia.Platform.BLL.Interface;
using IS.DaldeNia.Platform.BLL.Validate;
using IS.DaldeNia.Platform.BLL.Validate.ValidateArchiveDate;
using IS.DaldeNia.Platform.BLL.Validate.ValidateArchiveDate.Interface;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common.Interface;


namespace IS.DaldeNia.Platform.BLL
{
    public class CheckUserRight
    {
        /// <summary>
        /// Rights granted to the user, each entry pairing a TableName with a Rights name. Only uow
        /// is checked in the constructor, so a null list fails on the first IsCheckRights call,
        /// when SingleOrDefault gets a null source.
        /// </summary>
        public readonly List<UserRights> _userRights;
        private readonly UnitOfWorkBase _unitOfWork;
        
        private readonly ICheckRightItem _validateItem;
        private IGetDateForCheckArchive _iGetDateForCheckArchive;

        private IRegionOptionDAO _regionOptionDAO;
        private bool _isAllowEditOldDataForInspector;


        /// <summary>
        /// Hidden so that outside code must supply a unit of work.
        /// </summary>
        private CheckUserRight()
        {
        }

        public CheckUserRight(List<UserRights> userRights,UnitOfWorkBase uow)
        {
            _userRights = userRights;

            _unitOfWork = uow;
            if (_unitOfWork == null)
                throw new Exception("Отсутствует параметр uow в конструкторе");
            
            _validateItem = new BaseValidateRightItem();
            _iGetDateForCheckArchive = new GetDateForCheckArchive();
        }

        public void SetIGetDateForCheckArchive(IGetDateForCheckArchive value)
        {
            _iGetDateForCheckArchive = value;
        }

        public void SetArchiveDataConfiguration(IRegionOptionDAO regionOptionDAO, bool isAllowEditOldDataForInspector)
        {
            _regionOptionDAO = regionOptionDAO;
            _isAllowEditOldDataForInspector = isAllowEditOldDataForInspector;
        }

        /// <summary>
        /// Runs the main constructor first, then replaces the default BaseValidateRightItem; a null
        /// strategy here makes CheckInspectorateCRUDRights fail with a NullReferenceException.
        /// </summary>
        public CheckUserRight(List<UserRights> userRights, UnitOfWorkBase uow, ICheckRightItem checkRightItem)
            :this(userRights, uow)
        {
            _validateItem = checkRightItem;
        }

        /// <summary>
        /// OLD
        /// </summary>
        public bool IsCheckRights<T>(Inspector inspector,string right, string tableName="") where T : DomainObject
        {
            // A right check through this overload requires a logged-in inspector. When tableName
            // is blank, the table name falls back to the one the unit of work maps T to.
            if(inspector == null || String.IsNullOrWhiteSpace(inspector.Login))
                throw new Exception("Вы не авторизованы.");

            // SingleOrDefault means two entries with the same table and right throw
            // InvalidOperationException instead of returning true.
            return
                _userRights.SingleOrDefault(
                    x => x.TableName == (string.IsNullOrWhiteSpace(tableName) ? _unitOfWork.GetTableName<T>() : tableName) && x.Rights == right) != null;
        }

        /// <summary>
        /// OLD
        /// </summary>
        public bool IsCheckRights<T>(string right,string tableName="") where T : DomainObject
        {
            // The empty login makes this resolve to the string-login overload below, which does no
            // inspector check.
            return IsCheckRights<T>(string.Empty, right, tableName);
        }

        /// <summary>
        /// Перегрузка метода, для возможности передачи данных авторизованного пользователя   
        /// </summary>
        public bool IsCheckRights<T>(string login, string right, string tableName = "") where T : DomainObject
        {
            // The right "SL" is granted without consulting the rights list.
            if (right == "SL")
                return true;
                
            return _userRights.SingleOrDefault(x => x.TableName == (string.IsNullOrWhiteSpace(tableName) ? _unitOfWork.GetTableName<T>() : tableName) && x.Rights == right) != null;
        }

        public void CheckInspectorateCRUDRights<T1>(Inspector inspector, T1 item)
        {
            long? notUse;
            // The inspectorate check runs first and supplies the exception text. The archive date
            // check runs only if it passes, and only for DomainObject items.
            if (!_validateItem.CheckInspectorateCRUDRights(inspector, item, out notUse))
                throw new Exception(_validateItem.GetErrorMessage());

            if (item is DomainObject)
            {
                var validateResult = ChechArchiveData(item as DomainObject);
                if (!validateResult.IsValidate)
                {
                    throw new Exception(validateResult.Message);
                }
            }
        }

        /// <summary>
        /// Обертка над логикой получения архивных дат
        /// </summary>
        public ArchiveDataConfiguration GetArchiveDataConfiguration()
        {
            // Without SetArchiveDataConfiguration there is no option source, so this returns null
            // and ChechArchiveData treats every item as valid. Options 100 and 102 are read only
            // when option 101 maps to a type other than NONE.
            if (_regionOptionDAO != null)
            {
                var typeValue = _regionOptionDAO.GetOptionTypeInt(101L);
                var archiveTypeENUM = ArchiveDataConfiguration.GetArchiveType(typeValue);

                if (archiveTypeENUM != ArchiveTypeENUM.NONE)
                {
                    return new ArchiveDataConfiguration
                       (typeValue,
                        _regionOptionDAO.GetOptionTypeInt(100L),
                        _regionOptionDAO.GetDateTimeOption(102L),
                        GetServerDateTime(), _isAllowEditOldDataForInspector);
                }
            }
            return null;
        }

        /// <summary>
        /// Virtual so that a subclass can supply the reference time instead of asking the unit of
        /// work.
        /// </summary>
        protected virtual DateTime GetServerDateTime()
        {
            return _unitOfWork.GetServerDateTime();
        }

        /// <summary>
        /// Проверка архивных дат
        /// </summary>
        public ValidateResult ChechArchiveData(DomainObject item)
        {
            // GetArchiveDataConfiguration is called twice, so the region options and server time
            // are read again for the actual validation. A null date extractor also disables the
            // check.
            if (GetArchiveDataConfiguration() != null && _iGetDateForCheckArchive != null)
            {
                var checkDate = _iGetDateForCheckArchive.Get(item);
                return GetArchiveDataConfiguration().Validate(checkDate);
            }
            else
            {
                return new ValidateResult
                {
                    IsValidate = true
                };
            }
        }
    }
}
