namespace ZENTETOR.APP.Validators.Rules
{
    /// <summary>
    /// 等于给定值 (the SMS code sent); EqualValue may be set after the rule is made.
    /// </summary>
    public class IsValidEqualsRule<T> : IValidationRule<T>
    {
        public IsValidEqualsRule(T equalValue, string validationMessage)
        {
            EqualValue = equalValue;
            ValidationMessage = validationMessage;
        }

        public T EqualValue { get; set; }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return Equals(value, EqualValue);
        }
    }
}
