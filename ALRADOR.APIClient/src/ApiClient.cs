/*
 * Fetches a license record over HTTP from a URL made of a base address plus a user id, and
 * replaces any request or parse failure with a placeholder invalid record. Url is built in the
 * constructor and rebuilt only by UpdateUserId, so assigning UserId directly leaves the request
 * going to the old address.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ALRADOR.Models;

namespace ALRADOR.APIClient
{
    public class ApiClient
    {
        public HttpClient Client { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// UserId starts empty, so the constructor's Url is just the base address.
        /// </summary>
        public string UserId { get; set; } = "";

        /// <summary>
        /// The licensing service's address, from ALRADOR_LICENSE_URL when it is set.
        /// </summary>
        static string BaseUrl => Environment.GetEnvironmentVariable("ALRADOR_LICENSE_URL") ?? "https://licensing.example/check/";


        public ApiClient()
        {
            Client = new HttpClient();
            Url = BaseUrl + UserId;
        }

        public async Task<LicenseModel> GetLicenseAsync()
        {
            LicenseModel licenseModel;
            try
            {
                HttpResponseMessage response = await Client.GetAsync(Url);
                if (response.IsSuccessStatusCode)
                    licenseModel = await response.Content.ReadAsAsync<LicenseModel>();
                else
                    throw new Exception();
            }
            catch
            {
                // A network error, a non-success status or a body that cannot be read all end up
                // here.
                licenseModel = CreateLicenseWhenError();
            }

            // The message is set after the catch, so the fallback record reads "License not
            // valid".
            if (licenseModel.Valid)
                licenseModel.Message = "Licensed successfully";
            else
                licenseModel.Message = "License not valid";
            return licenseModel;
        }


        public LicenseModel CreateLicenseWhenError()
        {
            var model = new LicenseModel();
            model.License_id = " -- ";
            model.Valid = false;
            model.Valid_to = " -- ";
            return model; 
        }

        public void UpdateUserId(string userId)
        {
            UserId = userId;
            Url = BaseUrl + UserId;
        }

    } 



}
