/*
 * Saved state of one grid column; the lowercase names match the JSON keys kept in
 * TableSavedParamColums.Value.
 */
namespace IS.DaldeNia.Platform.Core.Data.View
{
    /// <summary>
    /// Сохраненное состояние одной колонки грида
    /// </summary>
    public class ParamDeserialize
    {
        public string dataField { get; set; }

        public bool? visible { get; set; }

        public int? visibleIndex { get; set; }

        /// <summary>
        /// width is typed as object, so any JSON value type is accepted.
        /// </summary>
        public object width { get; set; }

        public string sortOrder { get; set; }

        public int? sortIndex { get; set; }

        public int? groupIndex { get; set; }

        public object filterValue { get; set; }
    }
}
