using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ZENTETOR.APP.Common;
using Xamarin.Forms;

namespace ZENTETOR.APP.ViewModels
{
    /// <summary>
    /// ViewModel的抽象基类
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for properties that raise PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// string标题
        /// </summary>
        private string _title = string.Empty;
        /// <summary>
        /// 是否正在加载
        /// </summary>
        private bool _isRefreshing;
        private int _pageIndex;
        private int _pageSize;
        private long _totalCount;
        private bool _isEmpty;

        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                if (_pageIndex == value)
                    return;
                _pageIndex = value;
                OnPropertyChanged(nameof(PageIndex));
            }
        }

        public int PageSize
        {
            get => _pageSize;
            set
            {
                if (_pageSize == value)
                    return;
                _pageSize = value;
                OnPropertyChanged(nameof(PageSize));
            }
        }

        public long TotalCount
        {
            get => _totalCount;
            set
            {
                if (_totalCount == value)
                    return;
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;
                // The equality check above only skips the call; SetProperty compares again and
                // raises the notification under this property's name through CallerMemberName.
                SetProperty(ref _isRefreshing, value);
            }
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            set
            {
                if (_isEmpty == value)
                    return;
                SetProperty(ref _isEmpty, value);
            }
        }

        /// <summary>
        /// 返回数据绑定
        /// </summary>
        private Command<object> _backButtonCommand;
        /// <summary>
        /// 刷新数据绑定
        /// </summary>
        private Command _refreshCommand;
        /// <summary>
        /// 上拉刷新
        /// </summary>
        private Command<object> _loadMoreCommand;

        /// <summary>
        /// 刷新数据
        /// </summary>
        public Command RefreshCommand
        {
            // Reassigning the same command instance raises no notification, so any binding keeps
            // the command it already has.
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value))
                    return;
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }

        /// <summary>
        /// 上拉加载更多
        /// </summary>
        public Command<object> LoadMoreCommand
        {
            get => _loadMoreCommand;
            set
            {
                // This compares through the getter, which returns the same field, so it behaves
                // like the other setters.
                if (Equals(LoadMoreCommand, value))
                    return;
                _loadMoreCommand = value;
                OnPropertyChanged(nameof(LoadMoreCommand));
            }
        }

        /// <summary>
        /// 返回按钮点击事件
        /// </summary>
        public Command<object> BackButtonCommand
        {
            get => _backButtonCommand;
            set
            {
                if (Equals(BackButtonCommand, value))
                    return;
                _backButtonCommand = value;
                OnPropertyChanged(nameof(BackButtonCommand));
            }
        }

        /// <summary>
        /// The page that derived view models navigate from; it must be set before any navigation
        /// call that goes through it.
        /// </summary>
        private ContentPage _contentPage;
        /// <summary>
        /// ContentPage的页面，解决最终返回栈溢出的问题
        /// </summary>
        public ContentPage ContentPage
        {
            get => _contentPage;
            set
            {
                if (Equals(_contentPage, value))
                    return;
                _contentPage = value;
                OnPropertyChanged(nameof(ContentPage));
            }
        }
        /// <summary>
        /// 是否加载中......
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;
                SetProperty(ref _isBusy, value);
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Commands are created before the two virtual hooks run, so overrides can use them.
        /// Derived constructor bodies have not run yet when the hooks are called.
        /// </summary>
        public  BaseViewModel()
        {
            BackButtonCommand = new Command<object>(OnBackButtonClicked);
            RefreshCommand = new Command(OnRefresh);
            // CanLoadMore only gates the command when its CanExecute is queried; returning false
            // disables the load-more binding.
            LoadMoreCommand = new Command<object>(OnLoadMore, CanLoadMore);
            InitializeProperties();
            AddValidationRules();
        }


        /// <summary>
        /// 左上角返回操作
        /// </summary>
        /// <param name="obj"></param>
        protected async void OnBackButtonClicked(object obj)
        {
            // Only pops when the command parameter is a ContentPage; any other or null parameter
            // is ignored.
            if (obj is ContentPage contentPage)
            {
                await contentPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// 刷新时的触发事件
        /// </summary>
        public virtual void OnRefresh()
        {
        }

        /// <summary>
        /// 进入页面加载更多数据触发的事件
        /// </summary>
        /// <param name="obj"></param>
        public virtual void OnLoadMore(object obj)
        {
        }

        /// <summary>
        /// 是否可以调用进入页面加载更多数据触发的事件
        /// </summary>
        /// <returns></returns>
        public virtual bool CanLoadMore(object obj)
        {
            return true;
        }

        #region "implement INotify..."
        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="backingStore">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers that
        /// support CallerMemberName.</param>
        /// <param name="onChanged">Action to execute when the property changes.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Returns false and raises nothing when the value is equal under the default comparer,
            // so repeated assignments cause no UI updates.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            // onChanged runs after the field is stored and before listeners are notified, so it
            // sees the new value.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises the PropertyChanged event with the provided property name.</summary>
        /// <param name="propertyName"> propertyName</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// 初始化Model
        /// </summary>
        protected virtual void InitializeProperties()
        {
        }

        /// <summary>
        /// 初始化验证
        /// </summary>
        protected virtual void AddValidationRules()
        {
        }
    }
}
