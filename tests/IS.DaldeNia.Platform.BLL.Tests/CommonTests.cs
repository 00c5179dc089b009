/*
 * Unit tests for the static requisite checks, the JSON query-parameter reader, and how
 * ValidateResult combines messages and question answers. Each test builds its objects directly and
 * needs no database or unit of work.
 */
using System;
using System.Collections.Generic;
using IS.DaldeNia.Platform.BLL.Common;
using IS.DaldeNia.Platform.BLL.Param;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class CommonTests
    {
        [Fact]
        public void CheckRequisites_ChecksDigitsAndLengths()
        {
            // Each valid/invalid pair differs only in its last digit, so a wrong check digit must
            // be rejected. Both the 10-digit and the 12-digit INN forms are accepted.
            Assert.True(CheckRequisites.CheckInn("7707083893"));
            Assert.False(CheckRequisites.CheckInn("7707083894"));
            Assert.True(CheckRequisites.CheckInn("500100732259"));
            Assert.False(CheckRequisites.CheckInn("500100732258"));
            // Too short: only 8 digits, against the 10 or 12 an INN needs.
            Assert.False(CheckRequisites.CheckInn("77070838"));
            Assert.True(CheckRequisites.CheckOGRN("1027700132195"));
            Assert.False(CheckRequisites.CheckOGRN("1027700132196"));
            // The 15-digit OGRN form is accepted as well as the 13-digit one.
            Assert.True(CheckRequisites.CheckOGRN("304500116000191"));
            Assert.False(CheckRequisites.CheckOGRN("304500116000190"));
            Assert.True(CheckRequisites.CheckKpp("773601001"));
            Assert.False(CheckRequisites.CheckKpp("77360100"));
            // Letters and spaces in a KPP fail even though the string is nine characters long.
            Assert.False(CheckRequisites.CheckKpp("КПП 0 НЕТ"));
            Assert.True(CheckRequisites.CheckBIK("044525225"));
            Assert.False(CheckRequisites.CheckBIK("04452522"));
            // A KBK needs 20 digits; the next line drops one digit and fails.
            Assert.True(CheckRequisites.CheckKBK("18811630020016000140"));
            Assert.False(CheckRequisites.CheckKBK("1881163002001600014"));

            // The overloads that take a message return the value unchanged when it passes.
            Assert.Equal("7707083893", CheckRequisites.CheckInn("7707083893", "Неверный ИНН"));
            // On failure they throw a plain Exception whose message is the text passed in. As the
            // next lines show, this covers empty and null input too.
            Assert.Equal("Неверный ИНН", Assert.Throws<Exception>(() => CheckRequisites.CheckInn("7707083894", "Неверный ИНН")).Message);
            Assert.Equal("Неверный ОГРН", Assert.Throws<Exception>(() => CheckRequisites.CheckOGRN("1", "Неверный ОГРН")).Message);
            Assert.Equal("Неверный КПП", Assert.Throws<Exception>(() => CheckRequisites.CheckKpp("", "Неверный КПП")).Message);
            Assert.Equal("Неверный БИК", Assert.Throws<Exception>(() => CheckRequisites.CheckBIK(null, "Неверный БИК")).Message);
            Assert.Equal("Неверный КБК", Assert.Throws<Exception>(() => CheckRequisites.CheckKBK("1", "Неверный КБК")).Message);
        }

        [Fact]
        public void QueryParamDeserialize_ReadsTypedParameters()
        {
            // The constructor takes a JSON object; each getter reads one key and converts it to
            // the requested type.
            var query = new QueryParamDeserialize("{\"top\":4,\"date\":\"2014-01-02\",\"flag\":true,\"name\":\"Отдел\",\"ids\":[1,2]}");
            Assert.Equal(4L, query.GetLong("top"));
            Assert.Equal(4, query.GetInt("top"));
            Assert.Equal(new DateTime(2014, 1, 2), query.GetDateTime("date"));
            Assert.True(query.GetBool("flag"));
            Assert.Equal("Отдел", query.GetString("name"));
            Assert.Equal(new List<long> { 1, 2 }, query.GetObject<List<long>>("ids"));
            // A value of the wrong type gives null rather than an exception, and so does a missing
            // key on the next line.
            Assert.Null(query.GetLong("name"));
            Assert.Null(query.GetDateTime("missing"));
            Assert.Null(query.GetObject<List<long>>("name"));
            // Text that is not JSON does not throw; GetString then gives an empty string.
            Assert.Equal("", new QueryParamDeserialize("top=4").GetString("top"));
        }

        [Fact]
        public void ValidateResult_MergesMessagesAndQuestions()
        {
            // IsValidate starts true here, so the assertions below show which calls clear it.
            var result = new ValidateResult { IsValidate = true };
            result.AddWarning("Предупреждение");
            // A warning leaves the result valid and sets MessageType to Information.
            Assert.Equal(new object[] { true, MessageType.Information }, new object[] { result.IsValidate, result.MessageType });
            result.AddError("Ошибка");
            // An error clears IsValidate and switches to Error. The message text joins the warning
            // and the error with Environment.NewLine, in the order they were added.
            Assert.Equal(new object[] { false, MessageType.Error, "Предупреждение" + Environment.NewLine + "Ошибка" }, new object[] { result.IsValidate, result.MessageType, result.Message });

            var asked = new ValidateResult { IsValidate = true };
            asked.AddQuestion(1, "Продолжить?", false, "Validate", MessageTypeIcon.Question);
            // Three results each carry question 1: unanswered, answered yes, then unanswered
            // again. They are merged in that order.
            result.Merge(asked);
            var answered = new ValidateResult { IsValidate = true };
            answered.AddQuestion(1, "Продолжить?", true, "Validate", MessageTypeIcon.Question, false, true);
            result.Merge(answered);
            var unanswered = new ValidateResult { IsValidate = true };
            unanswered.AddQuestion(1, "Продолжить?", false, "Validate", MessageTypeIcon.Question);
            result.Merge(unanswered);
            // Merging keeps a single question per Id, and a later unanswered copy does not erase
            // the yes answer.
            Assert.True(Assert.Single(result.Questions).QuestionResult);
            // Merging valid results does not restore IsValidate after the earlier error.
            Assert.False(result.IsValidate);
            // AddQuestion itself refuses an Id already in the list and throws with this text.
            Assert.Equal("Вопрос с таким идентификтаором уже существует в списке вопросов.",
                Assert.Throws<Exception>(() => result.AddQuestion(1, "Ещё раз?", false, "Validate", MessageTypeIcon.Question)).Message);
        }

        [Fact]
        public void Questions_AreAskedOnceAndAnswersAreRead()
        {
            var result = new ValidateResult { IsValidate = true };
            // An unknown question is added to Questions and the call returns false, so the caller
            // stops and waits for an answer.
            Assert.False(result.IsTrueAnswerOrAddQuestion(new QuestionMessage(1, "Продолжить?", false, "Validate", MessageTypeIcon.Question)));
            Assert.Single(result.Questions);
            result.Questions[0].QuestionResult = true;
            // Once the stored copy has QuestionResult true, asking the same Id again returns true
            // without adding a second entry.
            Assert.True(result.IsTrueAnswerOrAddQuestion(new QuestionMessage(1, "Продолжить?", false, "Validate", MessageTypeIcon.Question)));
            // Question 2 goes in directly with both trailing flags set; the assertions below treat
            // it as answered no.
            result.Questions.Add(new QuestionMessage(2, "Удалить?", false, "Validate", MessageTypeIcon.Question, true, true));
            Assert.False(result.IsTrueAnswerOrAddQuestion(new QuestionMessage(2, "Удалить?", false, "Validate", MessageTypeIcon.Question)));
            // A rejected question yields false and sets Message to name the question text.
            Assert.Equal("По вопросу Удалить? дан отрицательный ответ.", result.Message);

            List<QuestionMessage> none = null;
            // The list extensions accept a null list and give false for every check.
            Assert.False(none.IsExistsQuestion(1) || none.IsTrueAnswer(1) || none.IsExistsRejectedQuestion());
            Assert.True(result.Questions.IsExistsQuestion(2));
            Assert.True(result.Questions.IsTrueAnswer(1));
            Assert.False(result.Questions.IsTrueAnswer(2));
            Assert.True(result.Questions.IsExistsRejectedQuestion());
            // With question 2 cut off, only the answered-yes question remains, so no rejected
            // question is found.
            Assert.False(result.Questions.GetRange(0, 1).IsExistsRejectedQuestion());
        }
    }
}
