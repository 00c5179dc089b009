using IS.DaldeNia.Platform.Core.Data.Enum;

namespace IS.DaldeNia.Platform.BLL.Param
{
    /// <summary>
    /// Базовый Класс содержит необходимые параметры, для проверки допустимости операции (Добавление, Редактирование,...)
    /// </summary>
    public class BaseParamValidate : BaseParamValidateFromParamQueryHTTP
    {
        /// <summary>
        /// Тип оперции, которую проверяем
        /// </summary>
        public ExecuteType ExecuteType { get; set; }
    }
}
