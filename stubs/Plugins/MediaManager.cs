// Stand-in for Plugin.MediaManager and its Forms VideoView. Playing video is the device's
// part: Play reports on the console the stream that the page's video view was given.
using System;
using System.Threading.Tasks;
using Plugin.MediaManager.Abstractions;
using Xamarin.Forms;

namespace Plugin.MediaManager.Abstractions
{
    public interface IPlaybackController
    {
        Task Play();
    }
}

namespace Plugin.MediaManager
{
    public class CrossMediaManager : IPlaybackController
    {
        public static CrossMediaManager Current { get; } = new CrossMediaManager();

        public IPlaybackController PlaybackController => this;

        public string Source { get; set; }

        public Task Play()
        {
            Console.WriteLine("[player] playing " + Source);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.MediaManager.Forms
{
    public class VideoView : View
    {
        public string Source
        {
            get => CrossMediaManager.Current.Source;
            set => CrossMediaManager.Current.Source = value;
        }
    }
}
