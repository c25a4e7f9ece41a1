/*
 * Measures a device's network speed and latency and posts the result as JSON to a results service.
 * StartTest fills a SpeedInfoModel from the caller's login and cached cell and GPS settings, then
 * awaits an HTTP download, an FTP download, an FTP upload and a ping in that order. Each stage
 * starts an asynchronous WebClient or Ping operation and awaits a TaskCompletionSource that the
 * matching completion event handler resolves, trying up to three times. Progress handlers keep
 * updating the shared _rate, and completion handlers copy it into the model. The model is posted
 * only when at least one transfer produced a rate.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using System.Net;
using System.Threading.Tasks;
using Android.OS;
using Newtonsoft.Json;
using Android.Runtime;
using Android.Support.V7.App;
using Letai.Droid.DroidModels;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Android.Content.Res;
using Letai.Interfaces;
using System.Collections.Generic;
using Plugin.Settings;

[assembly: Xamarin.Forms.Dependency(typeof(Letai.Droid.Activities.SpeedTestActivity))]

namespace Letai.Droid.Activities {
   
    /// <summary>
    /// Used through the ISpeedTest dependency registration; every stage reads and writes the
    /// instance fields below, so a test must finish before another starts on the same instance.
    /// </summary>
    [Activity]
    public class SpeedTestActivity : AppCompatActivity, ISpeedTest {

        /// <summary>
        /// Last computed rate in megabits per second, shared by all transfer stages; each stage
        /// sets it to -1 until a progress event arrives.
        /// </summary>
        private double _rate = -1;
        /// <summary>
        /// Each endpoint can be overridden by an environment variable, read once when the type is
        /// initialised; otherwise the built-in default is used.
        /// </summary>
        private static readonly string PingHost = Environment.GetEnvironmentVariable("LETAI_SPEED_PING_HOST") ?? "speedtest.tele2.net";
        private static readonly string HttpHost = Environment.GetEnvironmentVariable("LETAI_SPEED_HTTP") ?? "http://speedtest.tele2.net";
        private static readonly string FtpHost = Environment.GetEnvironmentVariable("LETAI_SPEED_FTP") ?? "ftp://speedtest.tele2.net";
        /// <summary>
        /// Recreated for each attempt, so every await waits on a fresh task that only that
        /// attempt's completion handler resolves.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletion;
        /// <summary>
        /// Base URL of the results service; StartTest appends the method name to it.
        /// </summary>
        private static readonly string SpeedTestHost = Environment.GetEnvironmentVariable("LETAI_SPEED_RESULTS") ?? "http://203.0.113.10:4000/mobileApi/";
        /// <summary>
        /// Timing for the current attempt only: it is started just before a transfer and reset
        /// after it.
        /// </summary>
        private Stopwatch _stopwatch;
        private WebClient _webClient;
        private SpeedInfoModel _speedInfoModel;
        private bool _isHttp;
        
        /// <summary>
        /// Runs the stages strictly in sequence because they share _rate, _stopwatch, _webClient
        /// and _taskCompletion; running them in parallel would mix their numbers.
        /// </summary>
        public async Task StartTest(string login, int isImsi) {
            // Any exception, including a failed POST, is caught here, so the caller's await
            // completes without a fault.
            try {
                // Every measurement starts at -1, meaning not measured; the cell identifiers
                // default to null and the coordinates to 0.0 when the settings are absent.
                _speedInfoModel = new SpeedInfoModel {
                    Login = login,
                    IsImsi = isImsi,
                    Ping = -1, DownloadHttp = -1, DownloadFttp = -1, UploadFtp = -1,
                    Lac = CrossSettings.Current.GetValueOrDefault<string>("GpsLac", null),
                    CellId = CrossSettings.Current.GetValueOrDefault<string>("GpsCellId", null),
                    EnbId = CrossSettings.Current.GetValueOrDefault<string>("GpsEnbId", null),
                    Cid = CrossSettings.Current.GetValueOrDefault<string>("GpsCid", null),
                    Longitude = CrossSettings.Current.GetValueOrDefault("GpsLongitude", 0.0),
                    Latitude = CrossSettings.Current.GetValueOrDefault("GpsLatitude", 0.0)
                };
                await DownloadHttp();
                await DownloadFtp();
                await UploadFtp();
                await GetPing();
                // A ping alone is not enough; the result is sent only when at least one of the
                // three transfer figures changed from -1.
                if (_speedInfoModel.DownloadHttp == -1
                    && _speedInfoModel.DownloadFttp == -1
                    && _speedInfoModel.UploadFtp == -1) {
                    return;
                }
                // The service receives an array, so the single result is wrapped in a one-element
                // list.
                List<SpeedInfoModel> speedInfoModels = new List<SpeedInfoModel>();
                speedInfoModels.Add(_speedInfoModel);
                using (WebClient webClient = new WebClient()) {
                    string json = JsonConvert.SerializeObject(speedInfoModels);
                    webClient.Headers.Add("Content-Type", "application/json");
                    await webClient.UploadStringTaskAsync(SpeedTestHost + "addNetworkSpeedInfoLk", "POST", json);
                }
            }
            catch (Exception e) { }
        }

        #region http download module
        public async Task DownloadHttp() {
            try {
                // Tells the shared completion handler which model field receives _rate.
                _isHttp = true;
                // Resetting to -1 keeps the previous stage's rate from being recorded if this
                // stage never gets a progress event.
                _rate = -1;
                _stopwatch = new Stopwatch();
                // Assigning the field in the using header disposes this client when the stage
                // ends, together with its event subscriptions.
                using( _webClient = new WebClient()){
                    _webClient.DownloadDataCompleted += OnDownloadDataCompleted;
                    _webClient.DownloadProgressChanged += OnDownloadProgressChanged;
                    int count = 0;
                    bool result = false;
                    // Stops at the first attempt without an error, or after three. For example,
                    // errors on attempts 1 and 2 and success on 3 end with count 3 and result
                    // true.
                    while (!result && count < 3) {
                        count++;
                        _taskCompletion = new TaskCompletionSource<bool>();
                        try {
                            // Started right before the request, so connection setup counts toward
                            // the elapsed time.
                            _stopwatch.Start();
                            _webClient.DownloadDataAsync(new Uri(HttpHost + "/1MB.zip"));
                            result = await _taskCompletion.Task;
                        } catch {
                            result = false;
                        }
                        // Reset stops and zeroes the stopwatch so the next attempt measures from
                        // zero; _rate is not cleared between attempts.
                        _stopwatch.Reset();
                    }
                }
            }
            catch (Exception ex) {
                // A later stage's failure overwrites the message stored by an earlier one.
                _speedInfoModel.ErrorMessage = ex.Message;
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs args) {
            try {
                // Average rate since the attempt started, in Mbit/s: 500,000 bytes after 2 s gives
                // 4,000,000 bits, which is 4 Mbit, over 2 s, which is 2.00.
                _rate = Math.Round(((args.BytesReceived * 8) / (1000.00 * 1000.00) / _stopwatch.Elapsed.TotalSeconds), 2);
            }
            catch { }
        }

        private void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs args) {
            var result = args.Error == null;
            if (_isHttp) {
                // The rate is copied even when the attempt failed, so the value is whatever the
                // last progress event reached.
                _speedInfoModel.DownloadHttp = _rate;
            } else {
                _speedInfoModel.DownloadFttp = _rate;
            }
            // Resolving the task resumes the awaiting stage; a false result makes it retry.
            _taskCompletion.SetResult(result);
        }
        #endregion


        #region ftp download module
        public async Task DownloadFtp() {
            try {
                // Routes the shared completion handler to DownloadFttp instead of DownloadHttp.
                _isHttp = false;
                _rate = -1;
                _stopwatch = new Stopwatch();
                using (_webClient = new WebClient()) {
                    _webClient.DownloadDataCompleted += OnDownloadDataCompleted;
                    _webClient.DownloadProgressChanged += OnDownloadProgressChanged;
                    int count = 0;
                    bool result = false;
                    while (!result && count < 3) {
                        count++;
                        _taskCompletion = new TaskCompletionSource<bool>();
                        try {
                            _stopwatch.Start();
                            _webClient.DownloadDataAsync(new Uri(FtpHost + "/1MB.zip"));
                            result = await _taskCompletion.Task;
                        } catch (Exception e) {
                            result = false;
                        }
                        _stopwatch.Reset();
                    }
                }
            } catch (Exception ex) {
                _speedInfoModel.ErrorMessage = ex.Message;
            }
        }
        #endregion

        #region ftp upload module
        /// <summary>
        /// Follows the same retry pattern as the downloads, with upload events; it does not use
        /// _isHttp.
        /// </summary>
        public async Task UploadFtp() {
            try {
                _rate = -1;
                _stopwatch = new Stopwatch();
                using (_webClient = new WebClient()) {
                    _webClient.UploadDataCompleted += OnUploadDataCompleted;
                    _webClient.UploadProgressChanged += OnUploadProgressChanged;
                    int count = 0;
                    bool result = false;
                    while (!result && count < 3) {
                        count++;
                        _taskCompletion = new TaskCompletionSource<bool>();
                        try {
                            // The asset is opened and read again on every attempt.
                            AssetManager assetManager = Application.Context.Assets;
                            using (StreamReader streamReader = new StreamReader(assetManager.Open("1MB.zip"))) {
                                var data = await streamReader.ReadToEndAsync();
                                // The stopwatch starts after the asset is read, so file reading
                                // time is not counted.
                                _stopwatch.Start();
                                _webClient.UploadDataAsync(new Uri(FtpHost + "/upload/1MB.zip"),
                                    Encoding.UTF8.GetBytes(data));
                                result = await _taskCompletion.Task;
                            }
                        } catch (Exception e) {
                            result = false;
                        }
                        _stopwatch.Reset();
                    }
                }
            } catch (Exception ex) {
                _speedInfoModel.ErrorMessage = ex.Message;
            }
        }

        private void OnUploadProgressChanged(object sender, UploadProgressChangedEventArgs args) {
            try {
                // Same Mbit/s formula as the download, using the bytes sent so far.
                _rate = Math.Round(((args.BytesSent * 8) / (1000.00 * 1000.00) / _stopwatch.Elapsed.TotalSeconds), 2);
            }
            catch {
                //ignored
            }
        }

        private void OnUploadDataCompleted(object sender, UploadDataCompletedEventArgs args) {
            var result = args.Error == null;
            // Stores the upload rate whether or not the attempt ended with an error.
            _speedInfoModel.UploadFtp = _rate;
            _taskCompletion.SetResult(result);
        }
        #endregion

        #region ping
        /// <summary>
        /// Uses no stopwatch; the latency comes from the reply itself, with up to three attempts.
        /// </summary>
        public async Task GetPing() {
            try {
                using (Ping ping = new Ping()) {
                    ping.PingCompleted += OnPingCompleted;
                    int count = 0;
                    bool result = false;
                    while (!result && count < 3) {
                        count++;
                        _taskCompletion = new TaskCompletionSource<bool>();
                        try {
                            ping.SendAsync(PingHost, null);
                            result = await _taskCompletion.Task;
                        } catch {
                            result = false;
                        }
                    }
                }
            } catch (Exception ex) {
                _speedInfoModel.ErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Only a successful reply sets the round-trip time in milliseconds; a timeout or an
        /// unreachable host fails the attempt like an error.
        /// </summary>
        private void OnPingCompleted(object sender, PingCompletedEventArgs args) {
            try {
                if (args.Error == null && args.Reply.Status == IPStatus.Success) {
                    // Round-trip time in milliseconds, as reported by the ping reply.
                    _speedInfoModel.Ping = args.Reply.RoundtripTime;
                    _taskCompletion.SetResult(true);
                }
                else {
                    // Resolving with false makes GetPing send another ping until three attempts
                    // are used.
                    _taskCompletion.SetResult(false);
                }
            }
            catch {
                //ignored
            }

        }
        #endregion
    }
}
