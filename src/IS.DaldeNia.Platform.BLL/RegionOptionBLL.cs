/*
 * Reads and writes region options by option type id and converts the stored ValueData text to int,
 * DateTime or bool. Each method opens and disposes its own UnitOfWorkPlatform and
 * PlatformRegionOptionDAO, so reads do not use the unit of work given to the constructor, which
 * only reaches the base class.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL
{
    public class RegionOptionBLL : BaseBLL<RegionOption>, IGetOption
    {
        public RegionOptionBLL(List<UserRights> userRights, UnitOfWorkBase uow) : base(userRights, uow) {}

        /// <summary>
        /// Возврат настройки, с целочисленным значением
        /// </summary>
        public int? GetOptionTypeInt(long optionTypeId)
        {
            int value;
            int? intValue = null;
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                var item = dao.Get(optionTypeId);
                // Text that does not parse as an int, such as "12a" or an empty value, yields null
                // rather than an error; "42" yields 42.
                if (int.TryParse(item.ValueData, out value))
                {
                    intValue = value;
                }
            }
            return intValue;
        }

        /// <summary>
        /// Возврат настройки, с в виде даты
        /// </summary>
        public DateTime? GetOptionTypeDateTime(long optionTypeId)
        {
            DateTime value;
            DateTime? dateValue = null;
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                var item = dao.Get(optionTypeId);
                // Parsing is delegated to StringExtension.TryParseToDateTime, and a failed parse
                // returns null.
                if (StringExtension.TryParseToDateTime(item.ValueData, out value))
                {
                    dateValue = value;
                }
            }
            return dateValue;
        }

        /// <summary>
        /// Возврат настройки, с булевым значением
        /// </summary>
        public bool GetOptionBoolean(long optionTypeId)
        {
            bool value = false;
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                var item = dao.Get(optionTypeId);
                // Only the exact text "1" counts as true; "true", "0" or any other value gives
                // false.
                if (item.ValueData == "1")
                    value = true;
            }
            return value;
        }

        /// <summary>
        /// Возврат настройки, c выводом как есть
        /// </summary>
        public string GetOptionString(long optionTypeId)
        {
            // The raw text comes from the DAO's own GetOptionString rather than from ValueData
            // read here.
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                return dao.GetOptionString(optionTypeId);
            }
        }

        /// <summary>
        /// Возврат настройки.
        /// </summary>
        public RegionOption Get(long optionTypeId)
        {
            // The returned RegionOption outlives the unit of work, which is disposed as the method
            // returns.
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                return dao.Get(optionTypeId);
            }            
        }

        /// <summary>
        /// Установка настройки
        /// </summary>
        public void SetOption(long optionType_Id, string value)
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var dao = new PlatformRegionOptionDAO(uow);
                dao.SetOption(optionType_Id, value);
            }
        }
    }
}
