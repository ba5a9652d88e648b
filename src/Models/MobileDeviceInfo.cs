/*
 * Groups platform, screen, manufacturer, device type, model, version and idiom as strings, so any
 * formatting happens wherever these values are filled in.
 */
using System;

namespace ZENTETOR.APP.Models
{
    public class MobileDeviceInfo
    {
        public string Platform { get; set; }
        public string ScreenSize { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceType { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }
        public string Idiom { get; set; }
    }
}
