/*
 * A sort key made of a column name and a direction.
 */
namespace IS.DaldeNia.Platform.BLL.Infrastructure.Enum
{
    public class SortingValue
    {
        public string Name { get; private set; }

        public OrderType OrderType { get; private set; }

        private SortingValue() { }

        public SortingValue(string name, OrderType orderType)
        {
            Name = name;
            OrderType = orderType;
        }

        /// <summary>
        /// ASC maps to "false" and any other direction maps to "true". For example, ("Date", DESC)
        /// gives "Date:true".
        /// </summary>
        public string GetForLinq()
        {
            return $"{Name}:{((OrderType == OrderType.ASC ? "false" : "true"))}";
        }
    }
}
