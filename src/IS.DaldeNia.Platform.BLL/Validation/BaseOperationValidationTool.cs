/*
 * Validates an operation's special documents by adding errors to the given ValidateResult instead
 * of throwing. Both checks can add an error in the same call.
 */
using System.Linq;
using IS.DaldeNia.Platform.BLL.AbstractOperationCRUDBLL.Interfaces;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.DAL.Common;


namespace IS.DaldeNia.Platform.BLL.Validation
{
    public class BaseOperationValidationTool<T> : IOperationValidationTool<T>
       where T : Operation, new()
    {
        /// <summary>
        /// Валидация
        /// </summary>
        public void Validate(T item, ValidateResult validateResult, BaseParamValidate baseParamValidate)
        {
            // Only the first laminating-bag entry is checked. It is an error when that entry
            // claims HasSpecialDocument but has no SpecialDocument attached.
            var operationSpecialDocument =
                item.OperationSpecialDocument.FirstOrDefault(
                    x => x.SpecialDocumentType_Id == PlatformSpecialDocumentTypeConsts.LaminatingBag);

            if ((operationSpecialDocument != null &&
                 operationSpecialDocument.HasSpecialDocument) &&
                operationSpecialDocument.SpecialDocument == null)
                validateResult.AddError("Отсутствуют ламинационные пакеты", MessageType.Error);

            // Entries without a document are ignored. Duplicate ids shrink the distinct array: ids
            // 5, 5, 7 give lengths 3 and 2, which adds one error however many duplicates there
            // are.
            var operationDocuments = item.OperationSpecialDocument.Where(x => x.SpecialDocument != null).Select(x => x.SpecialDocument.Id).ToArray();
            var operationDocumentsDistinct = operationDocuments.Distinct().ToArray();

            if (operationDocuments.Length != operationDocumentsDistinct.Length)
                validateResult.AddError("Невозможно выдать бланки с одинаковыми номерами", MessageType.Error);
        }
    }
}
