// Replacement for Xamarin.Forms.Maps with the members OfficesPage uses. The map view holds its
// region and pins; drawing it is the platform renderer's part.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Meters { get; private set; }

        public static Distance FromKilometers(double kilometers) => new Distance { Meters = kilometers * 1000 };
    }

    public class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) =>
            new MapSpan { Center = center, Radius = radius };
    }

    public enum PinType
    {
        Generic
    }

    public class Pin
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public PinType Type { get; set; }

        public event EventHandler Clicked;

        /// <summary>What the renderer calls when the user taps the pin's marker.</summary>
        public void SendMarkerClick() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Map : View
    {
        public Map(MapSpan region)
        {
            VisibleRegion = region;
        }

        public MapSpan VisibleRegion { get; }
        public bool IsShowingUser { get; set; }
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
    }
}
