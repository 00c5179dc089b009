/*
 * A preparation result that carries the prepared item, a success flag and accumulated message
 * text.
 */
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL.Infrastructure
{
    public class PrepareItemResult<T> : Result where T : DomainObject
    {
        public T Item { get; set; }

        public bool IsSuccessPrepare { get; set; }

        public string Message { get; private set; }

        public void AddError(string message)
        {
            IsSuccessPrepare = false;
            // Messages are concatenated without a separator, so "A" followed by "B" gives "AB".
            Message += message;
        }

        public void AddMessage(string message)
        {
            Message += message;
        }

        /// <summary>
        /// Only the success flag and the message are copied. The new result has no Item and no
        /// questions, and its message type is left unset.
        /// </summary>
        public PrepareItemResult<T1> CloneWithItem<T1>() where T1 : DomainObject, new()
        {
            return new PrepareItemResult<T1>() { IsSuccessPrepare = IsSuccessPrepare, Message = Message };
        }
    }
}
