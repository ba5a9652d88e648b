/*
 * Holds a three-level region tree for selection: each province owns a city list and each city an
 * area list, and only areas carry an IsChecked flag.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZENTETOR.APP.Models.Client
{
    public class ChinaProvince : INotifyPropertyChanged
    {
        public ChinaProvince()
        {
            // Starting with an empty collection lets callers add cities without a null check.
            CityList = new ObservableCollection<ChinaProvinceCity>();
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public ObservableCollection<ChinaProvinceCity> CityList { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class ChinaProvinceCity: INotifyPropertyChanged
    {
        public ChinaProvinceCity()
        {
            AreaList = new ObservableCollection<ChinaProvinceCityArea>();
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public ObservableCollection<ChinaProvinceCityArea> AreaList { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class ChinaProvinceCityArea : INotifyPropertyChanged
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IsChecked is a plain auto-property, so changing it in code sends no notification to
        /// bound views.
        /// </summary>
        public bool IsChecked { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
