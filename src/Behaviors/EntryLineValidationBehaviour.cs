/*
 * Turns an Entry's text red while the bound IsValid is false, and gives back its earlier color
 * once it is true again. Attaching stores the entry and copies its BindingContext onto the
 * behavior, so a binding on IsValid resolves against the page's data. The IsValid change callback
 * then drives ShowState.
 */
using Xamarin.Forms;

namespace ZENTETOR.APP.Behaviors
{
    /// <summary>
    /// 输入框验证提示: while IsValid (bound to the field's IsValid) is false the entry's text is red.
    /// A behavior does not inherit the BindingContext, so it takes the entry's.
    /// </summary>
    public class EntryLineValidationBehaviour : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to true, so nothing is recolored until a bound value first turns false; the
        /// callback runs only when the value actually changes.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryLineValidationBehaviour), true,
                propertyChanged: (bindable, oldValue, newValue) => ((EntryLineValidationBehaviour)bindable).ShowState());

        private Entry entry;
        private Color validColor;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            entry = bindable;
            BindingContext = bindable.BindingContext;
            // Re-copied on every BindingContextChanged of the entry, so the behavior's bindings
            // follow a new context.
            bindable.BindingContextChanged += OnEntryBindingContextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            // Unsubscribing and clearing entry releases the entry, and any later IsValid change
            // then returns early in ShowState.
            bindable.BindingContextChanged -= OnEntryBindingContextChanged;
            entry = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnEntryBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = entry.BindingContext;
        }

        private void ShowState()
        {
            if (entry == null)
            {
                return;
            }

            if (!IsValid)
            {
                // The color in use just before turning red is saved, so the valid branch can put
                // it back.
                validColor = entry.TextColor;
                entry.TextColor = Color.Red;
            }
            else if (entry.TextColor == Color.Red)
            {
                entry.TextColor = validColor;
            }
        }
    }
}
