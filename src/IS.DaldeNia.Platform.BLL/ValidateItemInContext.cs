/*
 * Checks that an item already tracked in a unit of work passes Entity Framework validation, and
 * turns the failures into a user-facing message. Validate combines the unit of work's errors with
 * the item's own and records the failing entities. It builds the message from the first failure
 * through ShowErrors, which subclasses can override.
 */
using System;
using System.Data.Entity.Validation;
using System.Linq;
using System.Reflection;
using System.Text;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.Platform.BLL
{
    public class ValidateItemInContext<T> where T : DomainObject, new()
    {
        private UnitOfWorkBase uow;

        public ValidateItemInContext(UnitOfWorkBase uow) 
        {
            this.uow = uow;
        }


        public ValidateContextResult Validate(T item)
        {
            ValidateContextResult validateContextResult = new ValidateContextResult();
            validateContextResult.IsValidate = true;

            // The item must already be in the local set; a detached or untracked object stops here
            // as invalid.
            var entity = uow.DbSet<T>().Local.FirstOrDefault(x => x == item);
            if (entity == null)
            {
                validateContextResult.IsValidate = false;
				validateContextResult.Message = "Объект не найден в контексте для проверки обязательных полей";
                return validateContextResult;
            }

            // Errors reported by uow.Validate are combined with the item's own entry result, so a
            // fault reported there fails this item even when the item itself is valid.
            var listWithError = uow.Validate().ToList();
            var ourEntityError = uow._context.Entry(item).GetValidationResult();
            if (!ourEntityError.IsValid) listWithError.Add(ourEntityError);

            if (listWithError.Count > 0)
            {
                foreach (DbEntityValidationResult validationResult in listWithError)
                {
                    validateContextResult.AddEntity((DomainObject)validationResult.Entry.Entity);
                }

                // Only the first failure shapes the message; the others contribute just their
                // entities.
                var error = listWithError[0];
                validateContextResult.AddEntity((DomainObject)error.Entry.Entity);
                validateContextResult.IsValidate = false;
                if (error.ValidationErrors.Count > 0)
                {
                    string message;
                    ShowErrors(error, error.Entry.Entity, out message);
                    // A null Message acts as empty in the StringBuilder, so the text becomes just
                    // the formatted errors.
                    validateContextResult.Message = new StringBuilder(validateContextResult.Message).Append(message).ToString();
                }
            }




            return validateContextResult;
        }

        protected virtual bool ShowErrors(DbEntityValidationResult error, object entity, out string message)
        {
            message = string.Empty;

            if (error != null && error.ValidationErrors.Count > 0)
            {

                var summaryAttributes = entity.GetType().GetCustomAttributes(typeof(Core.Data.SummaryAttribute), true).ToList();
                // With a SummaryAttribute (inherited ones included), the header names it in bold
                // HTML: summary "X" gives the base text, a line break, then " <b>X</b>:".
                if (summaryAttributes.Count > 0)
                    message = string.Format("Не заполнены обязательные поля записи{1} {0}:", "<b>" + ((Core.Data.SummaryAttribute)summaryAttributes[0]).Summary + "</b>", Environment.NewLine);
                else
                    message = "Не заполнены обязательные поля формы:";

                foreach (var item in error.ValidationErrors)
                {
                    // Each validation error goes on its own new line after the header.
                    message = new StringBuilder(message).Append(Environment.NewLine).Append(item.ErrorMessage).ToString();
                }
                // Returns false when errors were described, and true with an empty message
                // otherwise; Validate ignores the return value.
                return false;
            }

            return true;
        }
    }
}
