/*
 * Save outcome that carries a saved flag, a message, and either the saved object or its id.
 * Setting one of the pair while the other is non-null throws.
 */
using System;
using IS.DaldeNia.Platform.BLL.Common;

namespace IS.DaldeNia.Platform.BLL
{
    public class ResultSave : Result
    {
        private Core.Data.DomainObject _item;
        private long? _itemId;
        /// <summary>
        /// A new result starts unsaved with an Information message type.
        /// </summary>
        public  ResultSave()
        {
            IsSaved = false;
            MessageType = BLL.MessageType.Information;

        }

        public bool IsSaved{set; get; }
        public string Message { set; get; }

        public Core.Data.DomainObject Item 
        {
            get
            {
                return _item;

            }
            set
            {
                // Null can be assigned freely while ItemId is null; any assignment throws once
                // ItemId holds a value.
                if (ItemId == null)
                    _item = value;
                else
                    throw new Exception("ItemId не равен null. Должно возвращаться или ItemId или Item");
            }
        }
        public long? ItemId
        {
            get
            {
                return _itemId;
            }
            // Only this assembly can set the id, and even a null assignment throws while Item is
            // non-null.
            internal set
            {
                if (Item == null)
                    _itemId = value;
                else
                    throw new Exception("Item не равен null. Должно возвращаться или ItemId или Item");
            }
        }
        public void SetError(string message)
        {
            // Overwrites any earlier message instead of appending to it.
            IsSaved = false;
            Message = message;
            MessageType = Platform.BLL.MessageType.Error;
        }
        public void SetMessage(string message)
        {
            // Appends to the existing text (a null start acts as empty) and resets the type to
            // Information, even after SetError.
            Message += message;
            MessageType = Platform.BLL.MessageType.Information;
        }
    }
}
