/*
 * Hosts three Syncfusion lists that share one item template but each get their own load-more
 * template. The page creates its view model when none is bound and gives it a reference back to
 * the page. Each time the page appears with a logged-in user, it reloads the received, Dont and My
 * lists in turn under a loading dialog.
 */
using System;
using Acr.UserDialogs;
using Syncfusion.ListView.XForms;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.ViewModels;
using ZENTETOR.APP.DataService;
using ZENTETOR.APP.ViewModels.TaskPool;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;


namespace ZENTETOR.APP.Views.TaskPool
{
	/// <summary>
	/// 我的任务页面
	/// </summary>
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListTaskPage : ContentPage
	{
		public ListTaskPage()
		{
			InitializeComponent();
			On<iOS>().SetUseSafeArea(true);
			// The chained assignment calls CreateArticleTileTemplate once, so all three lists
			// share the same template instance.
			lvMyTask.ItemTemplate = lvReceivedTask.ItemTemplate = lvDontTask.ItemTemplate = CreateArticleTileTemplate();
			lvMyTask.LoadMoreTemplate = CreateMyTaskLoadMoreTemplate();
			lvReceivedTask.LoadMoreTemplate = CreateReceivedTaskLoadMoreTemplate();
			lvDontTask.LoadMoreTemplate = CreateDontTaskLoadMoreTemplate();

			// A view model is created only when none is already bound.
			if (BindingContext == null)
			{
				var viewModel = new ListTaskPageViewModel();
				BindingContext = viewModel;
				viewModel.ContentPage = this;
			}
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (this.BindingContext is ListTaskPageViewModel model && Settings.LoginUser != null)
			{
				using (UserDialogs.Instance.Loading("数据加载中..."))
				{
					// The loads run one after another, and the loading dialog closes only when all
					// three have finished.
					await model.OnLoadReceivedTask(true);
					await model.OnLoadDontTask(true);
					await model.OnLoadMyTask(true);
				}
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Common.LoadingUtil.Hide();
		}
	}
}
