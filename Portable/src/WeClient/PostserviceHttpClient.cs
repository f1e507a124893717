/*
 * Sends form POST requests to a service endpoint and returns the response body as bytes. A
 * constructor fixes the address from the beta or live base, which WithServerHost may rehost.
 * Callers then add pairs with Add_post_data and call one Start method, which appends the API keys,
 * version, device and teacher data to the same list before posting. Start_post_by_result and
 * Start_post_by_result_long also update IsServerInMaintenseMode from each response. Failures are
 * reported through Crashes.TrackError, give null and may cancel sync tasks through
 * SyncAdapter.CancelTasks.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.DeviceInfo;
using Portable.Helpers;
using Portable.Library.Sync;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Portable.WeClient
{
    public class PostserviceHttpClient
    {
        /// <summary>
        /// Check current maintense mode of the servers
        /// </summary>
        public bool IsServerInMaintenseMode;

        /// <summary>
        /// Api version sent with each request
        /// </summary>
        private const string ApiVersion = "4";

        /// <summary>
        /// Set once by a constructor; if the three-argument constructor fails it stays null, and
        /// each Start method then ends in its catch block and returns null.
        /// </summary>
        private readonly Uri _uri;

        /// <summary>
        /// Returns a list of all parameters
        /// </summary>
        /// <returns>
        /// List of parameters
        /// </returns>
        public List<Dictionary<string, string>> GetParametets()
        {
            var parameters = new List<Dictionary<string, string>>();
            try
            {
                foreach (var parameter in _parameters)
                {
                   // Leaves out pairs with a null key or value, as well as the apikeyfl, apikeytc
                   // and signature pairs; e.g. [("a","1"), ("apikeyfl","x")] yields one entry {a:
                   // 1}.
                   if (parameter.Key != null && parameter.Value != null && parameter.Key != "apikeyfl" && parameter.Key != "apikeytc" && parameter.Key != "signature")
                   {
                        // Each pair gets its own one-entry dictionary, so list order is kept and a
                        // repeated key does not collide as it would in a single dictionary.
                        parameters.Add(new Dictionary<string, string>{ { parameter.Key.ToString(), parameter.Value.ToString() } });
                   }
                }
                return parameters;
            }
            catch (Exception ex)
            {
                // On failure the pairs gathered so far are returned instead of an exception.
                return parameters;
            }
        }

        //Wichtige Parameter die an den Service gesendet werden müssen
        private void AppendMetadatas()
        {
            // Runs inside each Start method, so these pairs follow the caller's parameters in the
            // body; GetParametets leaves out the two API keys.
            Add_post_data("apikeyfl", AppSettings.ApiKeyFl);
            Add_post_data("apikeytc", AppSettings.ApiKeyTc);
            Add_post_data("api_version", ApiVersion);
            // Device details are sent only on a real device; currentmobileteacherid below is sent
            // either way.
            if (CrossDeviceInfo.Current.IsDevice)
            {
                Add_post_data("device_info", "1");
                Add_post_data("device_teacher_id", AppSettings.TeacherId.ToString());
                Add_post_data("hard_manufacturer", CrossDeviceInfo.Current.Manufacturer.ToString()); //hw man
                Add_post_data("hard_model", CrossDeviceInfo.Current.Model.ToString()); //hw mod
                Add_post_data("soft_platform", CrossDeviceInfo.Current.Platform.ToString()); //sw plat
                Add_post_data("soft_versionnumber", CrossDeviceInfo.Current.VersionNumber.ToString()); //sw vers
                Add_post_data("soft_appversion", CrossDeviceInfo.Current.AppVersion.ToString());
            }
            Add_post_data("currentmobileteacherid", AppSettings.TeacherId.ToString());
        }

        /// <summary>
        /// Insertion order is kept and keys may repeat; pairs stay in the list after a request.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();
        private readonly HttpClient _client = new HttpClient();

        public PostserviceHttpClient(string controler, string function)
        {
           // IsBeta picks the beta or live base, whose path ends in services/, and WithServerHost
           // may swap its scheme, host and port.
           string server = WithServerHost(IsBeta() ? "https://beta.lessonplanner.example/services/" : "https://app.lessonplanner.example/services/");
           _parameters.Clear();
            // Joins base, controller and function: ("student", "list") gives base + student/list.
            _uri = new Uri(server + controler + "/" + function);
        }

        public PostserviceHttpClient(string controler, string function, string parameter)
        {
            try
            {
                // Same choice as above, but the base path is the site root without services/.
                string server = WithServerHost(IsBeta() ? "https://beta.lessonplanner.example/" : "https://app.lessonplanner.example/");
                _parameters.Clear();
                // A null or empty parameter drops the last segment: ("a", "b", null) gives root +
                // a/b, and ("a", "b", "7") gives root + a/b/7.
                _uri = string.IsNullOrEmpty(parameter) ? new Uri(server + controler + "/" + function) : new Uri(server + controler + "/" + function + "/" + parameter);
            }
            catch (Exception ex)
            {
                // A malformed address is only logged; _uri is left null and the constructor still
                // completes.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.add_post_data" }, { "Url", _uri == null ? "" : _uri.ToString() } });
            }
        }

        /// <summary>
        /// You can add all Post parameters by calling this function.
        /// </summary>
        public void Add_post_data(string key, string value)
        {
            try
            {
                // Nothing is checked: null values and repeated keys are kept, and
                // Start_post_by_result_long sends a null value as empty text.
                _parameters.Add(new KeyValuePair<string, string>(key, value));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.add_post_data" } });

            }
        }

        /// <summary>
        /// Triggers the request and returns the response body,
        /// or null if the request failed.
        /// </summary>
        public async Task<byte[]> Start_post_by_result(bool isFromSync = false)
        {
            try
            {
                CancellationToken cancelTaskSource;
                // Only a sync call uses SyncAdapter's token; the default token built otherwise can
                // never be cancelled, so the early null return happens only for a sync already
                // cancelled.
                if (isFromSync)
                {
                    cancelTaskSource = SyncAdapter.GetToken();
                }
                else
                {
                    cancelTaskSource = new CancellationToken();
                }
                if (cancelTaskSource.IsCancellationRequested == true)
                {
                    return null;
                }

                AppendMetadatas();
                var address = _uri.ToString();
                // The token can also abort the request in flight; that cancellation exception is
                // caught by the general catch below and gives null.
                var response = await _client.PostAsync(address, new FormUrlEncodedContent(_parameters), cancelTaskSource);
                // Maintenance state is refreshed from every response, unsuccessful ones included,
                // before the status is checked.
                CheckIsMaintenseModeOn(response);
                // A non-success status skips to the final return null; IsServerInMaintenseMode
                // then tells whether the server reported maintenance or a 500.
                if (response?.IsSuccessStatusCode == true)
                {
                    return response.Content.ReadAsByteArrayAsync().Result;

                }

            }
            catch (AggregateException ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result.AggregateException" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                // Only a request made for sync cancels the sync tasks when it fails.
                if (isFromSync)
                {
                    SyncAdapter.CancelTasks();
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result.Exception" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                if (isFromSync)
                {
                    SyncAdapter.CancelTasks();
                }
                return null;
            }

            return null;

        }
        /// <summary>
        /// Checks if current maintense mode is on
        /// </summary>
        /// <param name="result"></param>
        private void CheckIsMaintenseModeOn(HttpResponseMessage result)
        {
            IEnumerable<string> out_headers = null;
            result?.Headers?.TryGetValues("MaintenanceMode", out out_headers);
            // TryGetValues leaves out_headers null when the header is absent, so the flag is true
            // when a MaintenanceMode header exists with any value or the status is 500; a 503
            // without the header gives false. Each response overwrites the previous value.
            IsServerInMaintenseMode = out_headers != null || result.StatusCode == HttpStatusCode.InternalServerError;
        }

        /// <summary>
        /// Triggers the request with multipart form data and returns the
        /// response body, or null if the request failed.
        /// </summary>
        public async Task<byte[]> Start_post_by_result_long()
        {
            try
            {
                AppendMetadatas();
                var form = new MultipartFormDataContent();
                foreach (KeyValuePair<string, string> param in _parameters)
                {
                    // A null value is sent as empty text, and the key is wrapped in double quotes
                    // so the part's name parameter is quoted.
                    form.Add(new StringContent(param.Value ?? ""), "\"" + param.Key + "\"");
                }
                // No cancellation token is passed, unlike Start_post_by_result.
                var response = await _client.PostAsync(_uri, form);
                CheckIsMaintenseModeOn(response);
                if (response?.IsSuccessStatusCode == true)
                {
                    return response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (AggregateException ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result_long" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                // Here sync tasks are cancelled on every failure, whether or not the call came
                // from a sync.
                SyncAdapter.CancelTasks();
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result_long" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                SyncAdapter.CancelTasks();
                return null;
            }
            return null;
        }



        /// <summary>
        /// Triggers the request and returns the response body
        /// regardless of the status code.
        /// </summary>
        public async Task<byte[]> Start_post_by_result_with_status_code()
        {
            try
            {
                AppendMetadatas();
                var address = _uri.ToString();
                var response = await _client.PostAsync(address, new FormUrlEncodedContent(_parameters));
                // The body is returned whatever the status, errors included, and
                // IsServerInMaintenseMode is not updated; only an exception gives null.
                return response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (AggregateException ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                SyncAdapter.CancelTasks();
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "UserName", AppSettings.UserName.ToString() }, { "Message", "PostserviceHttpClient.start_post_by_result" }, { "Url", _uri == null ? "" : _uri.ToString() } });
                SyncAdapter.CancelTasks();
                return null;
            }
        }

        /// <summary>
        /// With AppSettings.ServerHost set, its scheme, host and port replace those of the base
        /// address (the path, e.g. "/services/", stays). Unset, the base address is unchanged.
        /// </summary>
        private static string WithServerHost(string server)
        {
            // Trailing slashes on ServerHost are trimmed because AbsolutePath starts with one, so
            // exactly one slash joins them; any path inside ServerHost stays in front, e.g. a host
            // value ending in /api/ yields /api/services/ for the services base.
            return string.IsNullOrEmpty(AppSettings.ServerHost) ? server : AppSettings.ServerHost.TrimEnd('/') + new Uri(server).AbsolutePath;
        }

        /// <summary>
        /// Check if Beta environment should be used
        /// </summary>
        /// <returns>True if isBeta is activated in settings</returns>
        private bool IsBeta()
        {
            return AppSettings.IsBeta;
        }


    }
}
