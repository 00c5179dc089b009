using System;
using System.Linq;
using System.Reflection;

namespace IS.DaldeNia.Platform.Common
{
    public class CheckAttribute
    {
        /// <summary>
        /// Свойства типа объекта, отмеченные атрибутом того же типа, что и attribute
        /// </summary>
        public PropertyInfo[] GetFieldsByIsAttribute(object obj, Attribute attribute)
        {
            return obj.GetType().GetProperties().Where(x => x.IsDefined(attribute.GetType(), true)).ToArray();
        }
    }
}
