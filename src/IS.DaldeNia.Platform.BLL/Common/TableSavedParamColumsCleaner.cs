/*
 * Normalises saved column JSON by deserialising it into ParamDeserialize items and writing it back
 * compactly without null-valued properties.
 */
using IS.DaldeNia.Platform.Core.Data.Domain;
using IS.DaldeNia.Platform.Core.Data.View;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.BLL.Common
{
    public class TableSavedParamColumsCleaner
    {
        public string ClearValue(TableSavedParamColums jsonItem)
        {
            // A null item or a blank value gives an empty string instead of JSON.
            if (jsonItem == null || string.IsNullOrWhiteSpace(jsonItem.Value))
                return string.Empty;

            var jsonContent = JsonConvert.DeserializeObject<List<ParamDeserialize>>(jsonItem.Value);
            // Json.NET by default skips unknown members on read. Properties that ParamDeserialize
            // lacks are therefore dropped along with nulls and whitespace.
            return JsonConvert.SerializeObject(jsonContent, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}
