/*
 * Read-only projection of an inspector for dictionary lists; private setters mean it is filled
 * only through the constructor.
 */
namespace IS.DaldeNia.Platform.Core.Data.Domain.NSI.Views
{
    /// <summary>
    /// Инспектор для справочника
    /// </summary>
    public class InspectorDictionaryView
    {
        /// <summary>
        /// Code takes the inspectorate code as an int, per its summary, while Id is the inspector's
        /// long key.
        /// </summary>
        public InspectorDictionaryView(long id, string surname, string firstname, string middlename, int code)
        {
            Id = id;
            Surname = surname;
            Firstname = firstname;
            Middlename = middlename;
            Code = code;
        }

        public long Id { get; private set; }

        public string Surname { get; private set; }

        public string Firstname { get; private set; }

        public string Middlename { get; private set; }

        /// <summary>
        /// Код инспекции
        /// </summary>
        public int Code { get; private set; }
    }
}
