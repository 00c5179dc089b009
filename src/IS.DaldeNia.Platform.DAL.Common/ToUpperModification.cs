/*
 * Walks an object graph by reflection and upper-cases string properties marked with
 * ToUpperAttribute, recursing into DomainObject properties and DomainObject collections. The
 * parent argument stops the walk from stepping straight back to the object it came from.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Common.Attributes;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public class ToUpperModification
    {
        /// <summary>
        /// Перевод в верхний регистр строковых свойств с атрибутом ToUpper у объекта и у вложенных в него объектов,
        /// не возвращаясь в родителя
        /// </summary>
        public void ConvertToUpperStringProperties(object o, object parent)
        {
            // Indexers are skipped because GetValue without index arguments would throw for them.
            foreach (var property in o.GetType().GetProperties().Where(x => x.GetIndexParameters().Length == 0))
            {
                var value = property.GetValue(o);
                // The attribute is also found when inherited; a null string is left alone, so
                // "abc" becomes "ABC" but null stays null.
                if (value is string && property.IsDefined(typeof(ToUpperAttribute), true))
                {
                    property.SetValue(o, ((string)value).ToUpper());
                }
                else if (value is DomainObject && value != parent)
                {
                    ConvertToUpperStringProperties(value, o);
                }
                else if (value is IEnumerable<DomainObject>)
                {
                    foreach (var child in ((IEnumerable<DomainObject>)value).Where(x => x != parent).ToList())
                        ConvertToUpperStringProperties(child, o);
                }
            }
        }
    }
}
