namespace ZENTETOR.APP.Validators.Rules
{
    /// <summary>
    /// 不能为空: null fails, a string must hold more than white space.
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public IsNotNullOrEmptyRule(string validationMessage)
        {
            ValidationMessage = validationMessage;
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            return !(value is string str) || !string.IsNullOrWhiteSpace(str);
        }
    }
}
