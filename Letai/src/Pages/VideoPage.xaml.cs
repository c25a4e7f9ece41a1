/*
 * Shows a camera video page. Each time the page appears, it fetches the recorder record for Domen
 * and Source from ApiClient.GetCameraRecoder, puts its Stream into the video view and starts
 * playback through the cross-platform media manager; any failure shows a message in CameraLabel
 * instead.
 */
using System;
using System.Net.Http;
using Letai.Api;
using Letai.PelvitixModels;
using Plugin.MediaManager;
using Plugin.MediaManager.Abstractions;
using Xamarin.Forms;

namespace Letai.Pages
{
    public partial class VideoPage : ContentPage
    {
        /// <summary>
        /// Must be set together with Source before the page appears, since OnAppearing passes both
        /// to the API call.
        /// </summary>
        public string Domen;
        public string Source;

        private IPlaybackController PlaybackController => CrossMediaManager.Current.PlaybackController;

        public VideoPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                var item = await ApiClient.GetCameraRecoder(Domen, Source);
                // A null record and a record without a stream end here, with the same message that
                // the catch block shows for an exception.
                if (item?.Stream == null)
                {
                    CameraLabel.Text = "Не удалось загрузить камеру, пожалуйста, обратитесь в службу технической поддержки";
                    return;
                }

                videoView.Source = item.Stream;
                await CrossMediaManager.Current.PlaybackController.Play();
            }
            catch
            {
                CameraLabel.Text = "Не удалось загрузить камеру, пожалуйста, обратитесь в службу технической поддержки";
            }
        }
    }
}
