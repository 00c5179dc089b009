using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL.Interfaces
{
    /// <summary>
    ///     Инструмент по выполнению проверок, специфичных для RemnantOperation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IOperationValidationTool<T> where T : Operation, new()
    {
        /// <summary>
        /// Returns nothing; findings are written into the caller-owned validateResult, so the
        /// caller must create it beforehand.
        /// </summary>
        void Validate(T item, ValidateResult validateResult, BaseParamValidate baseParamValidate);
    }
}
