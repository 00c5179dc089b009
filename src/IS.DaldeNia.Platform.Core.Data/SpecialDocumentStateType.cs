namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Тип состояния бланка спецпродукции
    /// </summary>
    public class SpecialDocumentStateType : DomainObject
    {
    }

    /// <summary>
    /// Подтип (серия) спецпродукции
    /// </summary>
    public class SpecialDocumentSubtype : DomainObject
    {
    }
}
