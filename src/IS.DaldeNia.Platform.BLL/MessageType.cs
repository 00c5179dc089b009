/*
 * Message kinds, plus icon codes whose values step by sixteen.
 */
namespace IS.DaldeNia.Platform.BLL
{
    public enum MessageType { None, Error, Information }

    public enum MessageTypeIcon { None = 0, Error = 16, Question = 32, Warning = 48, Information = 64 }
}
