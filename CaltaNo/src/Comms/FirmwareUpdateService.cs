using System;
using System.Threading.Tasks;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net;
using CaltaNo.Models;
using Android.OS;

namespace CaltaNo.Comms
{
    /// <summary>
    /// Connects to the firmware server, deserializes the json firmware list from the server and makes it available as a list of firmware names.
    /// </summary>
    public class FirmwareUpdateService
    {
        /// <summary>
        /// The hardware name
        /// </summary>
        private const string HardwareName = "TrailBlazerV4";

        /// <summary>
        /// The firmware em server ssl URL
        /// </summary>
        private const string FirmwareServerSslUrl = "https://firmware.example/api/firmware/";

        /// <summary>
        /// The firmware server URL the device downloads an update from, over TLS as the list is
        /// fetched
        /// </summary>
        private const string FirmwareServerUrl = "https://firmware.example/api/firmware/";

        /// <summary>
        /// The server addresses can be set in the preferences.
        /// </summary>
        private static Android.Content.ISharedPreferences Preferences
        {
            // Read fresh on every access, so a changed server address applies to the next
            // GetUpdateUrl call and to later instances.
            get { return Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(App.Context); }
        }

        /// <summary>
        /// The client
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdateService"/> class.
        /// </summary>
        public FirmwareUpdateService()
        {
            _client = new HttpClient();
            // Falls back to the built-in address when no preference is set. Under standard Uri
            // resolution the base must end in "/", or its last segment is replaced by the hardware
            // name.
            _client.BaseAddress = new Uri(Preferences.GetString("pref_FirmwareServerSslUrl", FirmwareServerSslUrl));
        }

        /// <summary>
        /// Gets the firmwares.
        /// </summary>
        /// <returns>Task&lt;Firmware[]&gt;.</returns>
        /// <exception cref="System.Exception"></exception>
        public async Task<Firmware[]> GetFirmwares()
        {
            try
            {
                // Relative path resolved against BaseAddress, so the request is the base address
                // followed by the hardware name.
                var response = await _client.GetAsync(HardwareName);

                if (response.IsSuccessStatusCode)
                {
                    // The list is sorted newest first by CreatedOn. A body of just "null"
                    // deserializes to null and the sort then throws.
                    var json = await response.Content.ReadAsStringAsync();

                    //sort the list BEFORE you send it back
                    return ((Firmware[])JsonConvert.DeserializeObject(json, typeof(Firmware[]))).OrderByDescending(o => o.CreatedOn).ToArray();
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    // A 404 means no firmware exists for this hardware. Callers get an empty
                    // array, not an exception.
                    return new Firmware[0];
                }

                // Any other non-success status becomes an exception carrying the reason phrase.
                throw new Exception(response.ReasonPhrase);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Gets the update URL.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>System.String.</returns>
        public string GetUpdateUrl(string id)
        {
            // The id is appended as given. With the default this yields the server address
            // followed by "update/" and the id.
            return $"{Preferences.GetString("pref_FirmwareServerUrl", FirmwareServerUrl)}update/{id}";
        }
    }
}
