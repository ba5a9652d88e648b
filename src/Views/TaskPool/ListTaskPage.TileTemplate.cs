/*
 * Builds the item template for article tiles, giving each tile a 5-unit horizontal margin and
 * binding its parent binding context to the BindingContext of listTaskPage.
 */
using RestSharp;
using Newtonsoft.Json;
using ZENTETOR.APP.Controls;
using ZENTETOR.APP.Models;
using ZENTETOR.APP.Views.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Newtonsoft.Json.JsonConvert;
using static Xamarin.Essentials.Permissions;

namespace ZENTETOR.APP.Views.TaskPool
{
	public partial class ListTaskPage : ContentPage
	{
		private DataTemplate CreateArticleTileTemplate()
		{
			// The factory runs once per templated item, so each tile gets its own instance and
			// binding.
			return new DataTemplate(() =>
			{
				var tile = new ArticleTileTemplate
				{
					Margin = new Thickness(5, 0)
				};
				// As a binding, it picks up later BindingContext changes.
				tile.SetBinding(ArticleTileTemplate.ParentBindingContextProperty, new Binding("BindingContext", source: listTaskPage));
				return tile;
			});
		}
	}
}
