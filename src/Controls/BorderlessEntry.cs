using Xamarin.Forms;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;

namespace ZENTETOR.APP.Controls
{
    /// <summary>
    /// 无边框输入框. With Validation set, the entry checks its own text with the matching rule
    /// whenever the text changes: IsValid shows the result.
    /// </summary>
    public class BorderlessEntry : Entry
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(BorderlessEntry), true);

        private EntryValidation validation;
        private IValidationRule<string> rule;

        public BorderlessEntry()
        {
            TextChanged += (sender, e) => Validate();
        }

        public EntryValidation Validation
        {
            get => validation;
            set
            {
                validation = value;

                switch (value)
                {
                    case EntryValidation.Text:
                        rule = new IsNotNullOrEmptyRule<string>("内容不能为空");
                        break;
                    case EntryValidation.Phone:
                        rule = new IsValidPhoneRule<string>("手机号格式错误");
                        break;
                    case EntryValidation.Password:
                        rule = new IsValidPasswordRule<string>();
                        break;
                    default:
                        rule = null;
                        break;
                }
            }
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        /// <summary>
        /// Checks the text with the rule of Validation; without a rule the text is valid.
        /// </summary>
        public bool Validate()
        {
            IsValid = rule == null || rule.Check(Text);

            return IsValid;
        }
    }
}
