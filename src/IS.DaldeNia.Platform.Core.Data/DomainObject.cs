namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Базовый доменный объект
    /// </summary>
    public abstract class DomainObject
    {
        public long Id { get; set; }
    }

    /// <summary>
    /// Доменный объект, принадлежащий инспекции
    /// </summary>
    public abstract class InspectorateDomainObject : DomainObject
    {
        public long? Inspectorate_Id { get; set; }
    }
}
