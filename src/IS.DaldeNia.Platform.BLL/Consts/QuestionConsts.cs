/*
 * A string constant named Validate for question handling.
 */
namespace IS.DaldeNia.Platform.BLL.Consts
{
    public class QuestionConsts
    {
        public const string Validate = "Validate";
    }
}
