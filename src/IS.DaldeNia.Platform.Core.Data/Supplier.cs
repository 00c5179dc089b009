namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Поставщик спецпродукции
    /// </summary>
    public class Supplier : DomainObject
    {
        public string Name { get; set; }
    }
}
