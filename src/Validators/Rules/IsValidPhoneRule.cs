/*
 * Accepts a string of exactly 11 digits whose first digit is 1 and second is 3 to 9. A 10-digit
 * string fails, as does one starting with 12, null, or a non-string value.
 */
using System.Text.RegularExpressions;

namespace ZENTETOR.APP.Validators.Rules
{
    /// <summary>
    /// 手机号格式: a mainland mobile number, 11 digits starting 13-19.
    /// </summary>
    public class IsValidPhoneRule<T> : IValidationRule<T>
    {
        public IsValidPhoneRule(string validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value is string str && Regex.IsMatch(str, @"^1[3-9]\d{9}$");
        }
    }
}
