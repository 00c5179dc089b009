namespace IS.DaldeNia.Platform.Common
{
    public static class RuEndingsHelper
    {
        /// <summary>
        /// Формы слова "бланк" для одного, двух и пяти
        /// </summary>
        public static readonly string[] formEndings = { "бланк", "бланка", "бланков" };

        /// <summary>
        /// Форма слова для числа number из набора {один, два, пять}
        /// </summary>
        public static string getNumEnding(long number, string[] endingArray)
        {
            number = number < 0 ? -number % 100 : number % 100;
            if (number >= 11 && number <= 19)
                return endingArray[2];

            switch (number % 10)
            {
                case 1:
                    return endingArray[0];
                case 2:
                case 3:
                case 4:
                    return endingArray[1];
                default:
                    return endingArray[2];
            }
        }
    }
}
