/*
 * A base result that carries a message type and a list of questions whose ids must be unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.Common
{
    public class Result
    {
        public MessageType MessageType { get; set; }
        public List<QuestionMessage> Questions { get; set; }

        /// <summary>
        /// The list is created on first use. A repeated id throws before anything is added.
        /// </summary>
        public void AddQuestion(int id, string message, bool questionResult, string behaviorType, MessageTypeIcon messageTypeIcon, bool isCritical = false, bool isAnswered = false)
        {
            if (Questions == null) Questions = new List<QuestionMessage>();
            if (Questions.Any(x => x.Id == id)) throw new Exception("Вопрос с таким идентификтаором уже существует в списке вопросов.");
            Questions.Add(new QuestionMessage(id, message, questionResult, behaviorType, messageTypeIcon, isCritical, isAnswered));
        }

        /// <summary>
        /// Each entry is copied into a new QuestionMessage through AddQuestion, and a null list is
        /// ignored. A duplicate id throws partway through, and the entries before it stay added.
        /// </summary>
        public void QuestionsRange(List<QuestionMessage> question)
        {
            if (question != null)
            {
                foreach (var x in question)
                {
                    AddQuestion(x.Id, x.Message, x.QuestionResult, x.BehaviorType, x.MessageTypeIcon, x.IsCritical, x.IsAnswered);
                }
            }
        }
    }
}
