/*
 * Holds two ValidatableObjects and validates each against its own rules. Both Validate calls run
 * before the results are combined, so each item shows its own errors.
 */
namespace ZENTETOR.APP.Validators
{
    /// <summary>
    /// 两个需一起验证的值 (password and its confirmation)
    /// </summary>
    public class ValidatablePair<T>
    {
        public ValidatableObject<T> Item1 { get; } = new ValidatableObject<T>();

        public ValidatableObject<T> Item2 { get; } = new ValidatableObject<T>();

        public bool Validate()
        {
            bool item1IsValid = Item1.Validate();
            bool item2IsValid = Item2.Validate();

            return item1IsValid && item2IsValid;
        }
    }
}
