/*
 * Chains processing steps on results. Each step runs only while the result is still successful,
 * and an exception is turned into an error on that same result.
 */
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Domain;
using IS.DaldeNia.Platform.Common;
using System;

namespace IS.DaldeNia.Platform.BLL.Infrastructure
{
    public static class Extensions
    {
        public static PrepareItemResult<T> Prepare<T>(this PrepareItemResult<T> result, Action<PrepareItemResult<T>> action) where T : DomainObject
        {
            return result.Pipeline(action, () => result.IsSuccessPrepare, (ex) => result.AddError($"Возникли непредвиденные проблемы при подготовке объекта: {ex.GetFullMessage()}"));
        }

        public static ValidateResult Validate(this ValidateResult result, Action<ValidateResult> action)
        {
            return result.Pipeline(action, () => result.IsValidate, (ex) => result.AddError($"Возникли непредвиденные проблемы при валидации объекта: {ex.GetFullMessage()}"));
        }

        public static ResultSave AfterSuccessSaveContext(this ResultSave result, Action<ResultSave> action)
        {
            return result.Pipeline(action, () => result.IsSaved, (ex) => result.SetError($"Возникли непредвиденные проблемы при сохранении контекста: {ex.GetFullMessage()}"));
        }

        /// <summary>
        /// The check is evaluated before each step, so once an earlier step fails, later chained
        /// steps are skipped. Exceptions thrown by check or action are caught and passed to
        /// onError. The same instance is returned so that calls can be chained.
        /// </summary>
        public static T Pipeline<T>(this T result, Action<T> action, Func<bool> check, Action<Exception> onError) where T : Result
        {
            try
            {
                if (check())
                {
                    action(result);
                }
            }
            catch (Exception ex)
            {
                onError(ex);
            }

            return result;
        }
    }
}
