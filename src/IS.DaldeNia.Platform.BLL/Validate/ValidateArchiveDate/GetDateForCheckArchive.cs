using System;
using IS.DaldeNia.Platform.BLL.Validate.ValidateArchiveDate.Interface;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Common.Attributes;
using IS.DaldeNia.Platform.Common;

namespace IS.DaldeNia.Platform.BLL.Validate.ValidateArchiveDate
{
    /// <summary>
    /// Объект, который считает дату для определния пуска сущности в архив
    /// Берем поле класса, у которого есть атрибут ArchiveDate
    /// </summary>
    public class GetDateForCheckArchive : IGetDateForCheckArchive
    {
        #region IGetDateForCheckArchive Members
        /// <summary>
        ///  Берем поле класса, у которого есть атрибут ArchiveDate
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public DateTime? Get(DomainObject item)
        {
            DateTime? out_date = null;
            ///ищем поля у которых есть атрибут ArchiveDateAttribute
            var CheckArchiveDateFields = new CheckAttribute().GetFieldsByIsAttribute(item, new ArchiveDateAttribute());
            // Не должно быть больше одно поля
            if (CheckArchiveDateFields.Length > 1)
            {
                // With several marked properties it would be unclear which date to use.
                throw new Exception("Должно быть одно поле для определения даты архивации в типе записи.");
            }
            /// если одно поле, то берем его значение
            if (CheckArchiveDateFields.Length == 1)
            {
                // Only DateTime or DateTime? is accepted, so the unboxing cast below cannot hit
                // another type.
                if (CheckArchiveDateFields[0].PropertyType != typeof(DateTime) && CheckArchiveDateFields[0].PropertyType != typeof(DateTime?))
                {
                    throw new Exception("Тип атрибуда для даты архивации в типе записи должен быть Datetime.");
                }
                if (CheckArchiveDateFields[0].GetValue(item, null) != null)
                {
                    // A null DateTime? property boxes to null, so only a set value reaches here,
                    // and it unboxes as a plain DateTime whether the property is DateTime or
                    // DateTime?.
                    out_date = (DateTime)CheckArchiveDateFields[0].GetValue(item, null);
                }
            }
            // Null means no marked property or an empty value.
            return out_date;
        }

        #endregion
    }
}
