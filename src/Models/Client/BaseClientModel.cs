/*
 * Base for client models that notify bindings: derived setters call SetProperty, and the
 * constructor runs the InitializeProperties and AddValidationRules hooks, which do nothing here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZENTETOR.APP.Models.Client
{
    public class BaseClientModel : INotifyPropertyChanged
    {
        public BaseClientModel()
        {
            // Overrides run before the derived constructor body, so they can't rely on fields that
            // body sets.
            InitializeProperties();
            AddValidationRules();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Equal values return false with no notification; otherwise onChanged runs before
            // PropertyChanged fires.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        public virtual void InitializeProperties()
        {
        }

        public virtual void AddValidationRules()
        {

        }

        public virtual bool ValidationFields()
        {
            return true;
        }
    }
}
