/*
 * A question sent back with a validation or save result; the answer is carried in QuestionResult
 * and matched by Id.
 */
namespace IS.DaldeNia.Platform.BLL.Common
{
    public class QuestionMessage
    {
        public QuestionMessage()
        {
        }

        /// <summary>
        /// The isAnswed argument sets IsAnswered. Both flags default to false.
        /// </summary>
        public QuestionMessage(int id, string message, bool questionResult, string behaviorType, MessageTypeIcon messageTypeIcon, bool isCritical = false, bool isAnswed = false) : this()
        {
            Id = id;
            Message = message;
            QuestionResult = questionResult;
            BehaviorType = behaviorType;
            MessageTypeIcon = messageTypeIcon;
            IsCritical = isCritical;
            IsAnswered = isAnswed;
        }

        public int Id { get; set; }

        public string Message { get; set; }

        public bool QuestionResult { get; set; }

        public string BehaviorType { get; set; }

        public MessageTypeIcon MessageTypeIcon { get; set; }
        public bool IsCritical { get; set; }
        public bool IsAnswered { get; set; }
    }
}
