/*
 * Loads the office list from ApiClient and centers a map on the user's GPS position, or on fixed
 * fallback coordinates when none is found. It then pins every office from both lists, each pin
 * showing a schedule alert when tapped, and replaces the page content with the map. GetGpsPosition
 * writes _userPosition, which the map builder reads right after awaiting it.
 */
using System;
using System.Threading.Tasks;

using Letai.Api;
using Letai.Helpers;
using Letai.PelvitixModels;

using Plugin.Geolocator;

using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Letai.Pages {
	public partial class OfficesPage {
		/// <summary>
		/// Set by GetGpsPosition on success, otherwise by the fallback in LoadingOffices, before
		/// the map reads it.
		/// </summary>
		private Position _userPosition;
		
		//Конструктор страницы
		public OfficesPage() {
			InitializeComponent();
			// Not awaited: the constructor returns at once and the map replaces Content later.
			LoadingOffices();
		}
		
		//Метод, загружающий список офисов
		private async void LoadingOffices() {
			// Any exception during loading or map building is swallowed, and the page keeps its
			// original content.
			try{
				var listOfficees = await ApiClient.GetOfficesList();
				
				// A null list also leaves the original content in place.
				if (listOfficees != null){
					var positionFound = await GetGpsPosition();
				
					if (!positionFound) {
						_userPosition = new Position(55.799952, 49.179392);
					}
					
					// Opens with a 1 km radius around the chosen position, and IsShowingUser also
					// draws the device location.
					var map = new Map(MapSpan.FromCenterAndRadius(
						new Position(_userPosition.Latitude, _userPosition.Longitude), Distance.FromKilometers(1))){
							IsShowingUser = true
					};
					
					//Добавление точек на карту для офисов телекома
					foreach(var office in listOfficees.TtkOfficesList) {
						var pin = new Pin {
							Position = new Position(office.Latitude, office.Longitude),
							Label = office.Address,
							Type = PinType.Generic
						};
						// The lambda captures the foreach variable, which is fresh on each
						// iteration, so each pin shows its own office.
						pin.Clicked += async (sender, args) => await DisplayAlert("Офис продаж \"Северсвязь\"",
								$"{office.Address}\n\n" +
								$"Пн-Пт: {office.Weekdays}\n" +
								$"Сб: {office.Saturday}\n" +
								$"Вс: {office.Sunday}", Messages.Ok);
						map.Pins.Add(pin);
					}
					
					//Добавление точек на карту для мобильных офисов
					foreach(var office in listOfficees.MobileOfficesList) {
						var pin = new Pin {
							Position = new Position(office.Latitude, office.Longitude),
							Label = office.Address, Type = PinType.Generic
						};
						// Mobile offices have one Routine string for the whole week instead of
						// separate weekday and weekend hours.
						pin.Clicked += async (sender, args) => await DisplayAlert("Офис продаж \"Вираж\"",
								$"{office.Address}\n\n" +
								$"Пн-Вс: {office.Routine}", Messages.Ok);
						map.Pins.Add(pin);
					}
					//Отображение карты
					Content = map;
				}
			}
			catch{}
		}
		
		//Метод, обновляющий текущую позицию пользователя
		private async Task<bool> GetGpsPosition() {
			try {
				var locator = CrossGeolocator.Current;
				// When geolocation is off, returns false without requesting a position, which
				// makes the caller use the fallback.
				if (!locator.IsGeolocationEnabled){
					return false;
				}
				// A null result, or any exception thrown here, also yields false.
				var position = await locator.GetPositionAsync(5000);
				if (position == null) {
					return false;
				}
				_userPosition = new Position(position.Latitude, position.Longitude);
				return true;
			}
			catch (Exception) {
				return false;
			}
		}
	}
}
