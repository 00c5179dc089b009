/*
 * Links an inspector to a role; Role_Id is nullable, and the delegated inspector is kept only as
 * an id.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace IS.DaldeNia.Platform.Core.Data
{
    [Summary("Роль инспектора")]
    public class InspectorRole : DomainObject, IInspectorIdDomainObject, IInspectorObjectDomainObject
    {
        /// <summary>
        /// A non-nullable id satisfies IInspectorIdDomainObject, so every link has an inspector.
        /// </summary>
        public long Inspector_Id { get; set; }

        [ForeignKey("Inspector_Id")]
        public Inspector Inspector { get; set; }

        public long? Role_Id { get; set; }

        [ForeignKey("Role_Id")]
        public Role Role { get; set; }

        /// <summary>
        /// Инспектор, которому роль делегирована
        /// </summary>
        public long? DelegatedInspector_Id { get; set; }
    }
}
