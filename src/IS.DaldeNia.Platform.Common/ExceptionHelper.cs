/*
 * Joins an exception's message with the messages of its inner exceptions, outermost first,
 * separated by single spaces.
 */
using System;
using System.Text;

namespace IS.DaldeNia.Platform.Common
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Сообщения исключения и всех вложенных в него исключений
        /// </summary>
        public static string GetFullMessage(this Exception exception)
        {
            var message = new StringBuilder();
            // The loop follows InnerException until null, so a null exception yields an empty
            // string.
            for (var e = exception; e != null; e = e.InnerException)
            {
                // The space goes only between messages, never before the first.
                if (message.Length > 0)
                    message.Append(" ");
                message.Append(e.Message);
            }
            return message.ToString();
        }
    }
}
