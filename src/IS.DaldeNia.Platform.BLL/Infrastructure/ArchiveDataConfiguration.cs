/*
 * Holds the archive restriction settings and checks whether an operation dated operationDate may
 * still be changed. The constructor maps the numeric archive type and, when the inspector is
 * allowed, relaxes any active restriction. Validate then applies a date cut-off or a day window
 * measured back from ServerDateTime, and returns a ValidateResult that is invalid when the
 * operation falls inside the archive.
 */
using IS.DaldeNia.Platform.BLL.Common;
using System;

namespace IS.DaldeNia.Platform.BLL.Infrastructure
{
    public class ArchiveDataConfiguration
    {
        private ArchiveDataConfiguration() { }

        public ArchiveDataConfiguration(
            int? archiveType,
            int? archivePeriod,
            DateTime? archiveBeforeDate,
            DateTime serverDateTime,
            bool isAllowInspector)
        {
            ArchiveType = GetArchiveType(archiveType);
            ArchivePeriod = archivePeriod;
            ArchiveBeforeDate = archiveBeforeDate;
            ServerDateTime = serverDateTime;

            // An allowed inspector turns BEFOREDATE or LASTDAYS into ALLOWWITHNOTCONTROL, which
            // Validate accepts without a check. NONE is left as is.
            if (isAllowInspector && ArchiveType != ArchiveTypeENUM.NONE)
            {
                ArchiveType = ArchiveTypeENUM.ALLOWWITHNOTCONTROL;
            }
        }

        /// <summary>
        /// Null and 0 give NONE, 1 gives LASTDAYS and 2 gives BEFOREDATE. Any other number throws,
        /// so a bad setting fails at construction.
        /// </summary>
        public static ArchiveTypeENUM GetArchiveType(int? archiveType)
        {
            var type = ArchiveTypeENUM.NONE;
            if (archiveType != null)
            {
                switch (archiveType)
                {
                    case 0:
                        type = ArchiveTypeENUM.NONE;
                        break;
                    case 1:
                        type = ArchiveTypeENUM.LASTDAYS;
                        break;
                    case 2:
                        type = ArchiveTypeENUM.BEFOREDATE;
                        break;
                    default:
                        throw new Exception("Некоректный тип архивации.");
                }
            }

            return type;
        }

        public int? ArchivePeriod { get; set; }

        public DateTime? ArchiveBeforeDate { get; set; }

        public ArchiveTypeENUM ArchiveType { get; set; }

        public DateTime ServerDateTime { get; set; }



        public ValidateResult Validate(DateTime? operationDate)
        {
            var result = new ValidateResult();
            // This starts as true because AddError ANDs false into IsValidate. A new
            // ValidateResult would otherwise start as false.
            result.IsValidate = true;
            if (ArchiveType != ArchiveTypeENUM.NONE)
            {
                if (ArchiveType == ArchiveTypeENUM.BEFOREDATE)
                {
                    if (!ArchiveBeforeDate.HasValue)
                    {
                        result.AddError($"Не задана дата архивации.");
                    }

                    // This is skipped when the date is missing, so only one error is reported.
                    if (result.IsValidate)
                    {
                        // The comparison is strict and includes the time of day. An operation
                        // dated exactly at ArchiveBeforeDate is allowed.
                        if (ArchiveBeforeDate.HasValue && operationDate.HasValue && ArchiveBeforeDate.Value > operationDate.Value)
                        {
                            result.AddError(string.Format("Запрещено изменять данные, дата операции который меньше {0:dd.MM.yyyy}", ArchiveBeforeDate));
                        }
                    }
                }
                else if (ArchiveType == ArchiveTypeENUM.LASTDAYS)
                {
                    if (!ArchivePeriod.HasValue)
                    {
                        result.AddError($"Не задан период архивации.");
                    }

                    // The missing-period error has already set IsValidate to false, so
                    // ArchivePeriod.Value is read only when it has a value.
                    if (result.IsValidate)
                    {
                        // For example, with ServerDateTime 10.03 and a period of 7, the cut-off is
                        // 03.03. An operation dated 02.03 is rejected, and one dated 03.03 at the
                        // same time of day passes.
                        var date = ServerDateTime.AddDays(-1 * ArchivePeriod.Value);
                        if (operationDate.HasValue && date > operationDate.Value)
                        {
                            result.AddError(string.Format("Запрещено изменять данные, дата операции который меньше {0:dd.MM.yyyy}", ServerDateTime.AddDays(-1 * ArchivePeriod.Value)));
                        }
                    }
                }
                else if (ArchiveType == ArchiveTypeENUM.ALLOWWITHNOTCONTROL)
                {
                }
                else
                {
                    // This branch is reached for any ArchiveType other than the three handled
                    // above, which can only be assigned through the public setter.
                    result.AddError($"Установлено ограничение на редактирование архивных данных!\n{result.Message}\nДля того, чтобы изменить данные, нужно изменить областную опцию или разрешить пользователю исправлять архивные данные.");
                }
            }

            return result;
        }
    }
}
