/*
 * Asks a question once and reads its answer on later passes. If no question with this id is
 * stored, it is added and false is returned. Otherwise the stored answer is returned. A critical
 * question answered negatively also adds an error and so makes the result invalid.
 */
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.Common
{
    public static class ValidateResultCheckQuery
    {
        public static bool IsTrueAnswerOrAddQuestion(this ValidateResult validateResult, QuestionMessage question)
        {
            if (validateResult.Questions == null) validateResult.Questions = new List<QuestionMessage>();
            // Duplicate ids in the list make SingleOrDefault throw.
            var q = validateResult.Questions.SingleOrDefault(x => x.Id == question.Id);
            if (q == null)
            {
                validateResult.Questions.Add(question);
                return false;
            }
            else if (q.IsCritical && !q.QuestionResult)
            {
                validateResult.AddError($"По вопросу {q.Message} дан отрицательный ответ.");
            }

            return q.QuestionResult;
        }
    }
}
