/*
 * Holds one offer read from JSON and loads its picture in the background. Assigning the image link
 * starts a task that downloads the bytes through ApiClient and then exposes them as ImageSourse.
 * Until that task finishes, ImageSourse stays null.
 */
using Letai.Api;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Letai.PelvitixModels
{
    public class Offer
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("shortDescription")]
        public string Description { get; set; }

        private string _imageUrl;
        [JsonProperty("imageLink")]
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                Task.Factory.StartNew(DownloadImage);
            }
        }

        [JsonProperty("url")]
        public string Url { get; set; }

        public ImageSource ImageSourse { get; set; }

        private async void DownloadImage()
        {
            byte[] data;
            try
            {
                data = await ApiClient.DownloadFile(ImageUrl);
                // A null download result or any exception leaves ImageSourse unchanged.
                if (data == null)
                {
                    return;
                }
                // The factory builds a fresh MemoryStream over the same bytes each time the image
                // source asks for a stream.
                ImageSourse = ImageSource.FromStream(() => new System.IO.MemoryStream(data));
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
