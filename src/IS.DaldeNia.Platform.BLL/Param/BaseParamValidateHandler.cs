/*
 * Extension methods over a list of QuestionMessage answers: whether a question is present, whether
 * it was answered true, and whether any answer was false. A null list counts as empty, so every
 * method then returns false.
 */
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.Platform.BLL.Param
{
    public static class BaseParamValidateHandler
    {
        public static bool IsExistsQuestion(this List<QuestionMessage> questions, int question_Id)
        {
            if (questions == null)
            {
                return false;
            }
            return questions.Any(x => x.Id == question_Id);
        }

        public static bool IsTrueAnswer(this List<QuestionMessage> questions, int question_Id)
        {
            if (questions == null)
            {
                return false;
            }
            // Duplicate ids are tolerated: the result is true if any entry with that Id has a true
            // answer.
            return questions.Any(x => x.Id == question_Id && x.QuestionResult);
        }

        public static bool IsExistsRejectedQuestion(this List<QuestionMessage> questions)
        {
            if (questions == null)
            {
                return false;
            }
            return questions.Any(x => x.QuestionResult == false);
        }
    }
}
