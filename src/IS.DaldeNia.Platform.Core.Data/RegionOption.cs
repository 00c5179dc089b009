/*
 * Region-wide setting as an option type id and a string value.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Областная опция
    /// </summary>
    public class RegionOption : DomainObject
    {
        public long OptionType_Id { get; set; }

        /// <summary>
        /// The value is kept as text, and callers must parse it for their option type.
        /// </summary>
        public string ValueData { get; set; }
    }
}
