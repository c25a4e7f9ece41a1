/*
 * Loads the camera recorder list when the page is built, then either binds it or shows an error
 * label, and opens a video page for the selected camera.
 */
using System;
using Letai.Api;
using Letai.PelvitixModels;
using Xamarin.Forms;

namespace Letai.Pages
{
	public partial class VideoPageList : ContentPage
	{
		public VideoPageList()
		{
			InitializeComponent ();
			GetCameras ();
		}

		/// <summary>
		/// Runs unawaited from the constructor. Null data and a false Status both hide the loading
		/// view and show the error label.
		/// </summary>
		private async void GetCameras()
		{
			var data = await ApiClient.GetCameraRecodersList();
			if (data == null)
			{
				ErrorLabel.IsVisible = true;
				LoadingView.IsVisible = false;
				return;
			}
			if (data.Status)
			{
				BindingContext = data;
				LoadingView.IsVisible = false;
				CamerasListView.IsVisible = true;
			}
			else
			{
				LoadingView.IsVisible = false;
				CamerasListView.IsVisible = false;
				ErrorLabel.IsVisible = true;
			}
		}

		private async void CamerasListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as CameraRecorderItem;
			if (item == null)
				return;
			await Navigation.PushAsync(new VideoPage() {Domen = item.Domen, Source = item.Source});
		}
    }
}
