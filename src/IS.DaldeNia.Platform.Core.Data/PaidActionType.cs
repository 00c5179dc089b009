/*
 * Kind of paid action with a code, a required KBK, a payment group and an active flag.
 */
using System.ComponentModel.DataAnnotations;

namespace IS.DaldeNia.Platform.Core.Data
{
    [Summary("Вид платного действия")]
    public class PaidActionType : DomainObject
    {
        public string Code { get; set; }

        /// <summary>
        /// KBK is stored as a code string, not as a reference to a KBK row.
        /// </summary>
        [Required(ErrorMessage = "Не заполнен КБК.")]
        public string KBK { get; set; }

        public long? PaymentGroup_Id { get; set; }

        public long ActionType_Id { get; set; }

        public bool IsActive { get; set; }
    }
}
