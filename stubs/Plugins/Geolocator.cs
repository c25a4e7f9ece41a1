// Stand-in for Plugin.Geolocator. GPS is the device's part: the position is the setting
// LETAI_GPS ("latitude,longitude"); without it geolocation is off.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();

        private static string Setting => Environment.GetEnvironmentVariable("LETAI_GPS");

        public bool IsGeolocationEnabled => !string.IsNullOrEmpty(Setting);

        /// <summary>
        /// Ignores the timeout and answers at once; the plugin waits up to it for a device fix.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            var parts = Setting.Split(',');
            return Task.FromResult(new Position {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
