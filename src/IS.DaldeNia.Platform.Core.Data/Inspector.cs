/*
 * Inspector account with login, password and name parts; it belongs to an inspectorate through the
 * inherited nullable Inspectorate_Id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    [Summary("Инспектор")]
    public class Inspector : InspectorateDomainObject
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public bool IsAdministrator { get; set; }

        public bool IsAllowEditOldData { get; set; }

        public string Surname { get; set; }

        public string Firstname { get; set; }

        public string Middlename { get; set; }

        /// <summary>
        /// The navigation is keyed by the Inspectorate_Id inherited from InspectorateDomainObject.
        /// </summary>
        [ForeignKey("Inspectorate_Id")]
        public Inspectorate Inspectorate { get; set; }
    }
}
