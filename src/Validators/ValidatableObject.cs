/*
 * Wraps a bindable value with its list of rules. Validate runs every rule against the current
 * Value, replaces Errors with the failing rules' messages in rule order, and sets IsValid from
 * whether that list is empty. It raises PropertyChanged for both.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZENTETOR.APP.Validators
{
    /// <summary>
    /// 可验证的值: Value with its rules; Validate() fills Errors and IsValid.
    /// </summary>
    public class ValidatableObject<T> : INotifyPropertyChanged
    {
        private T _value;
        /// <summary>
        /// Starts true, so no error shows before the first Validate.
        /// </summary>
        private bool _isValid = true;
        private List<string> _errors = new List<string>();

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => _value;
            // Raises PropertyChanged on every set, even with the same value, and does not
            // revalidate.
            set { _value = value; OnPropertyChanged(); }
        }

        public bool IsValid
        {
            get => _isValid;
            set { _isValid = value; OnPropertyChanged(); }
        }

        public List<string> Errors
        {
            get => _errors;
            set { _errors = value; OnPropertyChanged(); }
        }

        public bool Validate()
        {
            Errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            // An object with no rules is always valid.
            IsValid = !Errors.Any();

            return IsValid;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
