/*
 * Person record that also carries static checksum validators for 10 or 12 digit INN and 13 or 15
 * digit OGRN numbers.
 */
using System.Linq;

namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Физическое или юридическое лицо
    /// </summary>
    public class Person : InspectorateDomainObject
    {
        /// <summary>
        /// Инспекция, создавшая запись
        /// </summary>
        public long? CreatedInspectorate_Id { get; set; }

        /// <summary>
        /// Проверка контрольных цифр ИНН юридического (10 цифр) или физического (12 цифр) лица
        /// </summary>
        public static bool CheckInn(string inn)
        {
            // Null, empty or any non-digit character fails before length is checked.
            if (string.IsNullOrEmpty(inn) || !inn.All(char.IsDigit))
                return false;

            // For 10 digits, the weighted sum of the first nine digits must reduce to the last
            // digit.
            if (inn.Length == 10)
                return InnDigit(inn, new[] { 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == inn[9] - '0';

            // For 12 digits, two control digits are checked, each with one more leading
            // coefficient than the previous.
            if (inn.Length == 12)
                return InnDigit(inn, new[] { 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == inn[10] - '0'
                    && InnDigit(inn, new[] { 3, 7, 2, 4, 10, 3, 5, 9, 4, 6, 8 }) == inn[11] - '0';

            return false;
        }

        private static int InnDigit(string inn, int[] coefficients)
        {
            int sum = 0;
            for (int i = 0; i < coefficients.Length; i++)
                sum += coefficients[i] * (inn[i] - '0');
            // The remainder mod 11 is reduced mod 10, so a sum of 65 gives 65 % 11 = 10 and then
            // 0.
            return sum % 11 % 10;
        }

        /// <summary>
        /// Проверка контрольной цифры ОГРН (13 цифр) или ОГРНИП (15 цифр)
        /// </summary>
        public static bool CheckOgrn(string ogrn)
        {
            // Only 13 or 15 digits are accepted.
            if (string.IsNullOrEmpty(ogrn) || !ogrn.All(char.IsDigit) || (ogrn.Length != 13 && ogrn.Length != 15))
                return false;

            // At most 14 digits are parsed, which fits in a long.
            long number = long.Parse(ogrn.Substring(0, ogrn.Length - 1));
            long divider = ogrn.Length == 13 ? 11 : 13;
            // The 13-digit form uses divider 11 and the 15-digit form uses 13, and the result is
            // taken mod 10 and compared with the last digit.
            return number % divider % 10 == ogrn[ogrn.Length - 1] - '0';
        }
    }
}
