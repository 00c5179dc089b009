using System.Collections.Generic;

namespace IS.DaldeNia.Platform.Core.Data
{
    [Summary("Роль")]
    public class Role : InspectorateDomainObject
    {
        public string Name { get; set; }

        /// <summary>
        /// Родительские роли (связь многие ко многим)
        /// </summary>
        public ICollection<Role> ParentRole { get; set; } = new HashSet<Role>();
    }
}
