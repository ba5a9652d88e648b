namespace ZENTETOR.APP.Validators.Rules
{
    /// <summary>
    /// 两次输入一致: the value must equal the other field's current value.
    /// </summary>
    public class IsValidMatchRule<T> : IValidationRule<T>
    {
        private readonly ValidatableObject<T> _other;

        public IsValidMatchRule(ValidatableObject<T> other, string validationMessage)
        {
            _other = other;
            ValidationMessage = validationMessage;
        }

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            return Equals(value, _other.Value);
        }
    }
}
