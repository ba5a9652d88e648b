/*
 * Accepts only a string of 6 to 20 non-white-space characters: "abc123" passes, while "abc 12" and
 * "abc12" fail, as do null and non-string values.
 */
using System.Text.RegularExpressions;

namespace ZENTETOR.APP.Validators.Rules
{
    /// <summary>
    /// 密码格式: 6 to 20 characters, no white space.
    /// </summary>
    public class IsValidPasswordRule<T> : IValidationRule<T>
    {
        public IsValidPasswordRule()
        {
            ValidationMessage = "密码长度为6-20位，不能包含空格";
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return value is string str && Regex.IsMatch(str, @"^\S{6,20}$");
        }
    }
}
