using RestSharp;
using Newtonsoft.Json;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Helpers;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.Service;
using ZENTETOR.APP.ViewMoldels;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZENTETOR.APP.Views.Orders;
using static Newtonsoft.Json.JsonConvert;
using static Xamarin.Essentials.Permissions;

namespace ZENTETOR.APP.Views.TaskPool
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListTaskPage : ContentPage
	{

		public ListTaskPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each call of the returned template builds a new tile, so every list entry gets its own
		/// binding to the page.
		/// </summary>
		private DataTemplate CreateArticleTileTemplate()
		{
			return new DataTemplate(() =>
			{
				var tile = new ArticleTileTemplate
				{
					Margin = new Thickness(5, 0)
				};
				// The binding's source is the page element listTaskPage rather than the tile's own
				// context, so each tile reaches the page's data context even though its own
				// BindingContext is the list item.
				tile.SetBinding(ArticleTileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: listTaskPage));
				return tile;
			});
		}
	}
}
