/*
 * Two independent password checks that report through an out message. CheckComplicated gathers
 * every missing character class into one sentence and also rejects reuse of the old password; it
 * returns true only when the message is empty. CheckDifference counts the positions where the two
 * strings differ and compares that count with a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.Common
{
    public static class PasswordHelper
    {
        /// <summary>
        /// Проверка сложности пароля: не менее 8 символов, строчная и заглавная буквы, цифра и спецсимвол,
        /// новый пароль не совпадает со старым
        /// </summary>
        public static bool CheckComplicated(string oldPassword, string newPassword, out string message)
        {
            // A null password is treated as empty, so it fails every check instead of throwing.
            newPassword = newPassword ?? string.Empty;
            var missing = new List<string>();
            if (newPassword.Length < 8)
                missing.Add("не менее 8 символов");
            if (!newPassword.Any(char.IsLower))
                missing.Add("строчную букву");
            if (!newPassword.Any(char.IsUpper))
                missing.Add("заглавную букву");
            if (!newPassword.Any(char.IsDigit))
                missing.Add("цифру");
            // Any non-letter, non-digit character counts as special, including a space.
            if (!newPassword.Any(c => !char.IsLetterOrDigit(c)))
                missing.Add("специальный символ");

            // For example, "abc" lacks length, an uppercase letter, a digit and a special
            // character, so all four appear in one sentence.
            message = missing.Count > 0 ? "Пароль должен содержать " + string.Join(", ", missing) + "." : string.Empty;
            // The reuse note is appended even when complexity passes, which makes the result
            // false; a null old password never equals the normalized new one.
            if (newPassword == oldPassword)
                message = (message + " Новый пароль совпадает со старым.").Trim();

            return message.Length == 0;
        }

        /// <summary>
        /// Проверка, что новый пароль отличается от старого не менее чем в differenceCount позициях
        /// </summary>
        public static bool CheckDifference(string oldPassword, string newPassword, out string message, int differenceCount)
        {
            oldPassword = oldPassword ?? string.Empty;
            newPassword = newPassword ?? string.Empty;
            // Positions past the end of the shorter string count as differences: "abcd" against
            // "abXdef" gives length 6 and differences at indexes 2, 4 and 5, so 3.
            int length = Math.Max(oldPassword.Length, newPassword.Length);
            int difference = 0;
            for (int i = 0; i < length; i++)
            {
                if (i >= oldPassword.Length || i >= newPassword.Length || oldPassword[i] != newPassword[i])
                    difference++;
            }

            // A differenceCount of 0 or less always passes with an empty message.
            message = difference < differenceCount
                ? string.Format("Новый пароль должен отличаться от старого не менее чем в {0} позициях.", differenceCount)
                : string.Empty;
            return difference >= differenceCount;
        }
    }
}
