namespace IS.DaldeNia.Platform.Core.Data
{
    public interface IInspectorIdDomainObject
    {
        long Inspector_Id { get; set; }
    }

    public interface IInspectorIdNullableDomainObject
    {
        long? Inspector_Id { get; set; }
    }

    public interface IInspectorateDomainObject
    {
        long Inspectorate_Id { get; set; }
    }

    public interface IInspectorateNullableDomainObject
    {
        long? Inspectorate_Id { get; set; }
    }

    public interface IInspectorObjectDomainObject
    {
        Inspector Inspector { get; set; }
    }

    public interface IInspectorateObjectDomainObject
    {
        Inspectorate Inspectorate { get; set; }
    }

    /// <summary>
    /// Объект, в котором инспекция указана кодом
    /// </summary>
    public interface IInspectorateIntDomainObject
    {
        int? Inspectorate { get; }
    }

    /// <summary>
    /// Объект, в котором инспекция не подставляется из текущего пользователя
    /// </summary>
    public interface INotSettableInspectorate
    {
    }
}
