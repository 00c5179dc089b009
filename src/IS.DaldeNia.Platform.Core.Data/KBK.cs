/*
 * Budget classification code with an optional payment group id.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    [Summary("КБК")]
    public class KBK : DomainObject
    {
        public string Code { get; set; }

        public long? PaymentGroup_Id { get; set; }
    }
}
