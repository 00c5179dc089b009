/*
 * Kinds of action on a record, with alias names that share the four underlying values.
 */
namespace IS.DaldeNia.Platform.Core.Data.Enum
{
    /// <summary>
    /// Тип действия над записью
    /// </summary>
    public enum ExecuteType
    {
        Insert,
        Update,
        Delete,
        Select,
        /// <summary>
        /// Aliases equal their targets, so Add == Insert and a switch cannot use both as labels.
        /// </summary>
        Add = Insert,
        CREATE = Insert,
        Edit = Update,
        UPDATE = Update,
        View = Select
    }
}
