/*
 * Accumulates validation state. IsValidate can only become false through merging, message text is
 * joined with new lines, the message type escalates towards Error, and questions are merged by id.
 * Merge, AddError and AddWarning all go through one private Merge. Because IsValidate is ANDed, a
 * caller must set it to true before merging anything.
 */
using IS.DaldeNia.Platform.BLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IS.DaldeNia.Platform.BLL.Common
{
    /// <summary>
    /// Результат валидации
    /// </summary>
    public class ValidateResult : Result
    {
        /// <summary>
        /// Идет валидация
        /// </summary>
        public bool IsValidationInProcess { get; set; }

        /// <summary>
        /// Валидно ли
        /// </summary>
        public bool IsValidate { get; set; }

        /// <summary>
        /// Сообщение
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Проверяемый объект найден?
        /// </summary>
        public bool IsFound { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// Only code in this assembly can assign the context.
        /// </summary>
        public ValidateContextResult ValidateContext { get; internal set; }

        /// <summary>
        /// Добавить сообщение
        /// </summary>
        public void AddMessage(string message, bool isValidate)
        {
            // Unlike Merge, this overwrites IsValidate outright, so passing true can make a failed
            // result valid again. A newline is inserted only when existing text is non-blank.
            Message = new StringBuilder(Message).Append(string.IsNullOrWhiteSpace(Message) ? string.Empty : Environment.NewLine).Append(message).ToString();
            IsValidate = isValidate;
        }

        public void Merge(ValidateResult validateResult)
        {
            if (validateResult == null)
            {
                return;
            }

            Merge(validateResult.IsValidate, validateResult.Message, validateResult.MessageType, validateResult.Questions);
        }

        /// <summary>
        /// Passing this result's own Questions merges the list with itself, so the questions are
        /// kept and none is added.
        /// </summary>
        public void AddError(string message, MessageType messageType = MessageType.Error)
        {
            Merge(false, message, messageType, Questions);
        }

        public void AddWarning(string message, MessageType messageType = MessageType.Information)
        {
            // A warning adds text but leaves IsValidate as it was, because true is ANDed in.
            Merge(true, message, messageType, Questions);
        }

        private void Merge(bool isValidate, string message, MessageType messageType, List<QuestionMessage> questions)
        {
            // Once false, IsValidate stays false for any later merge.
            IsValidate &= isValidate;
            MessageType = MergeMessageType(messageType);
            MergeMessage(message);
            MergeQuestion(questions);
        }

        private void MergeQuestion(List<QuestionMessage> questions)
        {
            if (questions != null)
            {
                if (Questions == null)
                {
                    Questions = new List<QuestionMessage>();
                }

                // The ToArray snapshot keeps the loop valid when the incoming list is this same
                // Questions list being edited.
                foreach (var question in questions.ToArray())
                {
                    // SingleOrDefault throws if the current list already holds two questions with
                    // this id.
                    var oldQuestion = Questions.SingleOrDefault(x => x.Id == question.Id);
                    // For example, suppose the stored question 5 is unanswered. An incoming
                    // question 5 marked answered replaces it and moves to the end of the list. An
                    // incoming question 5 that is unanswered is ignored.
                    if (oldQuestion == null)
                    {
                        Questions.Add(question);
                    }
                    else if (question.IsAnswered)
                    {
                        Questions.Remove(oldQuestion);
                        Questions.Add(question);
                    }
                }

                if (Questions.GroupBy(x => x.Id).Select(x => new { Count = x.Count() }).Any(x => x.Count > 1))
                {
                    throw new Exception("Вопрос с таким идентификтаором уже существует в списке вопросов.");
                }
            }
        }

        private void MergeMessage(string newMessage)
        {
            if (string.IsNullOrEmpty(newMessage))
            {
                return;
            }

            // Merging "B" into "A" gives "A" + NewLine + "B". Merging into null or empty gives
            // just "B".
            if (string.IsNullOrEmpty(Message))
            {
                Message = string.Empty;
            }
            else
            {
                Message += Environment.NewLine;
            }

            Message += newMessage;
        }

        /// <summary>
        /// Equal types are kept, so None with None stays None. None or Information combined in
        /// either order gives Information. Any pairing that includes Error gives Error, and so does
        /// any other combination.
        /// </summary>
        private MessageType MergeMessageType(MessageType messageType)
        {
            if (MessageType == messageType)
            {
                return MessageType;
            }

            if (MessageType == MessageType.Error && (messageType == MessageType.None || messageType == MessageType.Information))
            {
                return MessageType.Error;
            }

            if ((MessageType == MessageType.None || MessageType == MessageType.Information) && messageType == MessageType.Error)
            {
                return MessageType.Error;
            }

            if ((MessageType == MessageType.None || MessageType == MessageType.Information) &&
                (messageType == MessageType.None || messageType == MessageType.Information))
            {
                return MessageType.Information;
            }

            return MessageType.Error;
        }
    }
}
