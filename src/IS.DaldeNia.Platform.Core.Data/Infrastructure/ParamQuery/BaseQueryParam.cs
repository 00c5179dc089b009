using System.Collections.Generic;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.Interface;

namespace IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery
{
    /// <summary>
    /// Параметры выборки для грида: отбор, сортировка ("Поле" или "Поле:true" по убыванию), страница и итоги
    /// </summary>
    public class BaseQueryParam : IQueryParam
    {
        public BaseQueryParam()
        {
            searchFields = new List<SearchByField>();
        }

        public int start { get; set; }

        /// <summary>
        /// Число записей на странице, 0 - все
        /// </summary>
        public int limit { get; set; }

        public string sortDefault { get; set; }

        public List<SummaryQueryParam> summary { get; set; }

        public List<SearchByField> searchFields { get; private set; }

        public void AddSearchByField(string field, string type, string value)
        {
            searchFields.Add(new SearchByField { Field = field, Type = type, Value = value });
        }
    }

    /// <summary>
    /// Условие отбора по полю
    /// </summary>
    public class SearchByField
    {
        public string Field { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Итог по полю
    /// </summary>
    public class SummaryQueryParam
    {
        public SummaryQueryParam(string name, SummaryType summaryType)
        {
            Name = name;
            SummaryType = summaryType;
        }

        public string Name { get; private set; }

        public SummaryType SummaryType { get; private set; }
    }

    public enum SummaryType
    {
        COUNT,
        SUM
    }

    /// <summary>
    /// Значение итога
    /// </summary>
    public class KeyDecimalValue
    {
        public KeyDecimalValue(string key, decimal value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public decimal Value { get; private set; }
    }
}
