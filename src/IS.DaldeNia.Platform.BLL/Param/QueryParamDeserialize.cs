/*
 * Reads request parameters from a JSON object string into a name-to-value dictionary and offers
 * typed getters over it. Every getter goes through GetString, which turns a missing name or a null
 * value into an empty string, so absent and unparsable parameters both come back as null or
 * default. Malformed, null or "null" JSON yields an empty dictionary instead of an exception.
 */
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.Param
{
    /// <summary>
    /// Класс десериализации входящих параметров с http-запросов (top=4&month=1&year=2014)
    /// </summary>
    public class QueryParamDeserialize
    {
        /// <summary>
        /// Set only by the parameterless constructor; the JSON constructor leaves it null.
        /// </summary>
        public BaseParamValidateFromParamQueryHTTP BaseParamValidateFromParamQueryHTTP { get; set; }

        private Dictionary<string, object> paramDictionary;

        private QueryParamDeserialize()
        {
            BaseParamValidateFromParamQueryHTTP = new BaseParamValidateFromParamQueryHTTP();
        }

        /// <summary>
        /// Конструктор десериализации
        /// </summary>
        /// <param name="paramJson">Значения параметров выполнения запроса</param>
        public QueryParamDeserialize(string paramJson)
        {
            try
            {
                // JSON "null" deserialises to null, and invalid or null input throws; both paths
                // end with an empty dictionary, so the getters never see a null dictionary.
                this.paramDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(paramJson);
                if (paramDictionary == null)
                {
                    InitClearDictionary();
                }
            }
            catch
            {
                InitClearDictionary();
            }
        }

        private void InitClearDictionary()
        {
            this.paramDictionary = new Dictionary<string, object>();
        }

        public long? GetLong(string nameParam)
        {
            long resultLong = 0;
            // Example: {"top":4} gives "4" and then 4; {"top":"x"} or a missing key gives null.
            if (long.TryParse(GetString(nameParam), out resultLong))
            {
                return resultLong;
            }
            else
            {
                return null;
            }
        }

        public int? GetInt(string nameParam)
        {
            int resultInt = 0;
            if (int.TryParse(GetString(nameParam), out resultInt))
            {
                return resultInt;
            }
            else
            {
                return null;
            }
        }

        public DateTime? GetDateTime(string nameParam)
        {
            DateTime resultDateTime;
            // Json.NET may already have parsed a date-like string into a DateTime;
            // Convert.ToString turns it back into text, and TryParse reads that text in the
            // current culture.
            if (DateTime.TryParse(GetString(nameParam), out resultDateTime))
            {
                return resultDateTime;
            }
            else
            {
                return null;
            }
        }

        public bool? GetBool(string nameParam)
        {
            bool resultBool;
            // A JSON true becomes the string "True" through Convert.ToString, and bool.TryParse
            // accepts it regardless of case.
            if (bool.TryParse(GetString(nameParam), out resultBool))
            {
                return resultBool;
            }
            else
            {
                return null;
            }
        }

        public string GetString(string nameParam)
        {
            // Keys are unique, so SingleOrDefault finds at most one entry. A missing key gives a
            // default pair with a null Value, and Convert.ToString on a null object returns an
            // empty string.
            var obj = paramDictionary.Where(x => x.Key == nameParam).SingleOrDefault().Value;
            return Convert.ToString(obj);
        }

        public T GetObject<T>(string nameParam)
        {
            try
            {
                // A nested JSON object or array is a Json.NET token whose string form is its JSON
                // text, and that text is deserialised again into T. A plain unquoted string value
                // or any other failure ends in default(T).
                return JsonConvert.DeserializeObject<T>(GetString(nameParam));
            }
            catch
            {
            }
            return default(T);
        }
    }
}
