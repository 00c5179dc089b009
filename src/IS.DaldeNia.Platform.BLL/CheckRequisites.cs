/*
 * Static checks for five requisite codes (INN, KPP, OGRN, BIK, KBK). Each code has two forms: a
 * bool test, and an overload that throws on failure and returns its input unchanged, so it can sit
 * inline in an assignment. INN and OGRN defer to Person. KPP uses a regular expression plus a
 * length check. BIK and KBK test length only.
 */
using System;
using System.Text.RegularExpressions;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.BLL
{
    public class CheckRequisites
	{
		#region ИНН

		/// <summary>Проверяет корректность ИНН ФЛ или ЮЛ на основании проверочного алгоритма</summary>
		/// <param name="inn">ИНН</param>
		public static bool CheckInn(string inn)
		{
			return Person.CheckInn(inn);
		}

        /// <summary>
        /// Throws a plain Exception carrying the caller's errorMessage when the check fails;
        /// otherwise hands back the same string.
        /// </summary>
        public static string CheckInn(string inn, string errorMessage)
        {
            if (!CheckInn(inn))
                throw new Exception(errorMessage);
            return inn;
        }
		#endregion

		#region КПП
		/// <summary>Проверяет корректность КПП</summary>
		/// <param name="kpp">КПП</param>
		public static bool CheckKpp(string kpp)
		{
			var pattern = @"^(([0-9]{1}[1-9]{1}|[1-9]{1}[0-9]{1})([0-9]{2})([0-9A-F]{2})([0-9]{3})|0)$";
			// Причина и код постановки (КПП) юридического лица 
			Regex rg = new Regex(pattern);
			// Null, blank or any length other than nine fails before the pattern runs, so only the
			// nine-character branch of the pattern can yield true. That branch needs two digits
			// other than "00", two digits, two characters from 0-9 or uppercase A-F, then three
			// digits: "7701AB001" passes and "0001AB001" fails.
			return (string.IsNullOrWhiteSpace(kpp) || kpp.Length != 9 || !(rg.IsMatch(kpp))) ? false : true;
		}

        public static string CheckKpp(string kpp, string errorMessage)
        {
            if (!CheckKpp(kpp))
                throw new Exception(errorMessage);
            return kpp;
        }
		#endregion

		#region ОГРН

		/// <summary>Проверка ОГРН на корректность</summary>
		/// <param name="ogrn">ОГРН</param>
		public static bool CheckOGRN(string ogrn)
		{
			return Person.CheckOgrn(ogrn);
		}

        public static string CheckOGRN(string ogrn, string errorMessage)
        {
            if (!CheckOGRN(ogrn))
                throw new Exception(errorMessage);
            return ogrn;
        }
		#endregion

		#region БИК
		/// <summary>Проверка БИК на корректность</summary>
		/// <param name="bik">БИК</param>
		public static bool CheckBIK(string bik)
		{

            // Only null, blank and length are tested, so any nine characters pass, digits or not.
            if (string.IsNullOrWhiteSpace(bik) || bik.Length != 9)
                return false;
            else
                return true;
		}

        public static string CheckBIK(string bik, string errorMessage)
        {
            if (!CheckBIK(bik))
                throw new Exception(errorMessage);
            return bik;
        }
		#endregion

		#region КБК
        public static bool CheckKBK(string kbk)
		{
            // Same length-only rule as the BIK check, with exactly twenty characters required.
            if (string.IsNullOrWhiteSpace(kbk) || kbk.Length != 20)
                return false;
            else
                return true;
		}

        public static string CheckKBK(string kbk, string errorMessage)
        {
            if (!CheckKBK(kbk))
                throw new Exception(errorMessage);
            return kbk;
        }
		#endregion
	} 
}
