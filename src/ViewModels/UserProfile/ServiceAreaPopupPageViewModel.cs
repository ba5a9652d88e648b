/*
 * Builds a checkable province, city and area tree for a popup and reports the user's picks back to
 * the page that opened it. OnLoad fetches the hierarchy and converts each server node into a
 * client model. In the same pass it adds to CheckedItems every node whose code was passed in. The
 * OK command walks CheckedItems, joins the names and the codes into two comma-separated strings,
 * hands them to the page and closes the popup; Cancel only closes it. Without OnLoad, CheckedItems
 * stays empty and OK reports two empty strings.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Net.Http;
using ZENTETOR.APP.Views;
using ZENTETOR.APP.Models;
using Newtonsoft.Json;
using ZENTETOR.APP.DataService;
using Xamarin.Essentials;
using ZENTETOR.APP.Models.Rest;
using ZENTETOR.APP.Models.Enums;
using ZENTETOR.APP.Common;
using System.Threading.Tasks;
using ZENTETOR.APP.Models.Client;
using System.Collections.ObjectModel;
using ZENTETOR.APP.Views.UserProfile;
using Rg.Plugins.Popup.Extensions;

namespace ZENTETOR.APP.ViewModels.UserProfile
{
    public class ServiceAreaPopupPageViewModel:BaseViewModel
    {
        /// <summary>
        /// Commands are created once here. CheckedItems starts as an empty collection rather than
        /// null, so OnOkClicked and OnLoad can enumerate it and add to it before any binding
        /// replaces it.
        /// </summary>
        public ServiceAreaPopupPageViewModel()
        {
            CheckedItems = new ObservableCollection<object>();
            OkCommand = new Command(OnOkClicked);
            CancelCommand = new Command(OnCancelClicked);
          
        }

        /// <summary>
        /// Holds selected nodes of mixed types (ChinaProvince, ChinaProvinceCity,
        /// ChinaProvinceCityArea), hence the object element type.
        /// </summary>
        private ObservableCollection<object> checkedItems;
     

        public ObservableCollection<object> CheckedItems
        {
            get { return checkedItems; }
            set 
            {
                // Assigning the same collection instance again is ignored, so no change
                // notification fires.
                if (Equals(CheckedItems, value))
                {
                    return;
                }
                checkedItems = value;
                OnPropertyChanged(nameof(CheckedItems));
            }
        }

        private ObservableCollection<ChinaProvince> treeDatas;

        /// <summary>
        /// Root nodes of the tree; stays null until a load succeeds.
        /// </summary>
        public ObservableCollection<ChinaProvince> TreeDatas
        {
            get { return treeDatas; }
            set 
            {
                if (Equals(TreeDatas, value))
                {
                    return;
                }
                treeDatas = value;
                OnPropertyChanged(nameof(TreeDatas));
            }
        }

        private Command okCommand;

        public Command OkCommand
        {
            get { return okCommand; }
            set 
            {
                if (Equals(okCommand, value))
                {
                    return;
                }
                okCommand = value;
                OnPropertyChanged(nameof(OkCommand));
            }
        }

        private Command cancelCommand;

        public Command CancelCommand
        {
            get { return cancelCommand; }
            set 
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }
                cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// Closes the popup without calling InvokeOnClose, so the opener receives nothing.
        /// </summary>
        async void OnCancelClicked()
        {
            await ContentPage.Navigation.PopPopupAsync();
        }

        /// <summary>
        /// The two lists stay index-aligned: each recognised item adds one name and one code, in
        /// CheckedItems order, and items of any other type are skipped. Example: a province A with
        /// code 11 followed by a city B with code 1101 gives "A,B" and "11,1101"; with nothing
        /// checked both strings are empty.
        /// </summary>
        async void OnOkClicked(object obj)
        {
            var nameList = new List<string>();
            var codeList = new List<string>();
            foreach (var item in CheckedItems)
            {
                if (item is ChinaProvince province)
                {
                    nameList.Add(province.Name);
                    codeList.Add(province.Code);
                }
                else if (item is ChinaProvinceCity city)
                {
                    nameList.Add(city.Name);
                    codeList.Add(city.Code);
                }
                else if (item is ChinaProvinceCityArea area)
                {
                    nameList.Add(area.Name);
                    codeList.Add(area.Code);
                }
            }
            // The result is delivered only when the page is a ServiceAreaPopupPage, but the popup
            // is popped either way.
            if (ContentPage is ServiceAreaPopupPage page)
                page.InvokeOnClose(string.Join(",",nameList),string.Join(",",codeList));
            await ContentPage.Navigation.PopPopupAsync();
        }

        /// <summary>
        /// selectedCode holds codes of any level, and a node is preselected when its code appears
        /// anywhere in the array, so one array can check provinces, cities and areas at once. A
        /// null array makes Array.Exists throw, and the catch turns that into an alert.
        /// </summary>
        public async Task OnLoad(string[] selectedCode)
        {
            try
            {
                // Returning here still runs the finally block, so Hide is called even though Show
                // was not.
                if (!await CheckBeforeConnection.Network()) return;
                LoadingUtil.Show("数据加载中...");
                var response = await WebApiClient.GetAllowAnonymous<List<Models.Server.ChinaProvince>>("/api/webapp/getChinaProvince");

                if (await WebApiClient.CheckResponse(response))
                {
                    // CheckedItems is not cleared first, so a second call to OnLoad appends to the
                    // earlier selections.
                    var serviceAreaList = new List<ChinaProvince>();
                    foreach (var provinceItem in response.Data)
                    {
                        var provinceItemModel = new ChinaProvince()
                        {
                            Code = provinceItem.Code,
                            Name = provinceItem.Name
                        };
                        if (Array.Exists(selectedCode, a => a == provinceItem.Code))
                        {
                            // The same instance goes into CheckedItems and into the tree, so the
                            // checked entry and the tree node are one object.
                            CheckedItems.Add(provinceItemModel);
                        }

                        // Each area and city is built and attached to its parent model before that
                        // parent is added, producing a three-level copy of the server data.
                        foreach (var city in provinceItem.CityList)
                        {
                            var cityItemModel = new ChinaProvinceCity()
                            {
                                Code = city.Code,
                                Name = city.Name
                            };
                            if (Array.Exists(selectedCode, a => a == city.Code))
                            {
                                CheckedItems.Add(cityItemModel);
                            }
                            foreach (var area in city.AreaList)
                            {
                                var areaItemModel = new ChinaProvinceCityArea()
                                {
                                    Code = area.Code,
                                    Name = area.Name
                                };
                                if (Array.Exists(selectedCode, a => a == area.Code))
                                {
                                    CheckedItems.Add(areaItemModel);
                                }
                                cityItemModel.AreaList.Add(areaItemModel);
                            }
                            provinceItemModel.CityList.Add(cityItemModel);
                        }
                        serviceAreaList.Add(provinceItemModel);
                    }
                    // The tree is published in one assignment after the whole hierarchy is built,
                    // so the view gets a single change notification. When the response check
                    // fails, TreeDatas keeps its previous value.
                    TreeDatas = new ObservableCollection<ChinaProvince>(serviceAreaList);
                }
            }
            catch (Exception ex)
            {
                // Any failure during fetch or conversion is shown as an alert instead of faulting
                // the returned Task.
                await DialogUtil.Alert(ex.Message);
            }
            finally
            {
                LoadingUtil.Hide();
            }
        }
    }
}
