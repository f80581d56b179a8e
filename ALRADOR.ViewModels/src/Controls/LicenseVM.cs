/*
 * Decides where the current license comes from: the service when no stored license file exists or
 * a change was requested, otherwise the stored file. A stored license older than
 * DaysToCheckLicense days is refreshed from the service. A license is written back only when the
 * service reports it valid, stamped with the UTC request time in TimeFormat. IsChanging is set
 * from outside before a call and is cleared here once a stored file was found.
 */
using System;
using System.Threading.Tasks;
using ALRADOR.ViewModels.ViewModels;
using System.Globalization;
using ALRADOR.Models;
using ALRADOR.APIClient;
using System.IO;
using ALRADOR.Utils;

namespace ALRADOR.ViewModels.Controls
{
    public class LicenseVM
    {
        /// <summary>
        /// No offset or fraction of a second is written, so writing and parsing must both use this
        /// exact pattern.
        /// </summary>
        public string TimeFormat { get; set; } = "yyyy'-'MM'-'dd'T'HH':'mm':'ss";

        public string FileName { get; set; } = "2d79aef1-6447-4fa6-9931-908afb08b0e6";
        public LicenseModel License { get; set; }
        public int DaysToCheckLicense { get; set; } = 14;
        public ApiClient ApiClient { get; set; }

        public bool IsChanging { get; set; }

        public LicenseVM()
        {
            ApiClient = new ApiClient();

            IsChanging = false;
        }

        public async Task<bool> CheckLicense()
        {

            string path = Misc.GetLocalPath(FileName);

            if (File.Exists(path) == false)
            {
                License = await ApiClient.GetLicenseAsync();
                if (License.Valid)
                    SavingLicensingFile(path);
            }
            else
            {
                //In case that the change button was pressed, this will allow the change of login credentials
                if(IsChanging)
                {
                    // The stored file is removed before asking again, so an invalid answer leaves
                    // no license file and the next call asks the service again.
                    File.Delete(path);

                    License = await ApiClient.GetLicenseAsync();

                    if (License.Valid)
                        SavingLicensingFile(path);
                }
                else
                {
                    License = RecoverLicensingFile(path);

                    // For example, a file stamped ten days ago is kept as it is, while one stamped
                    // fifteen days ago exceeds 14 and triggers a new request.
                    double numberDays = CheckTimeSinceLastConnection();

                    if (numberDays > DaysToCheckLicense)
                    {
                        // The user id is set on the client of the main view model's LicenseVM,
                        // which is this instance's client only when this instance is the main one.
                        MainViewModel.Instance.LicenseVM.ApiClient.UpdateUserId(License.License_id);
                        License = await ApiClient.GetLicenseAsync();
                        if (License.Valid)
                            SavingLicensingFile(path);
                    }
                }

                // Cleared only on the branch where a file existed; when no file was found the flag
                // keeps its value.
                IsChanging = false;
            }

            // The result does not report whether the license is valid; callers read License.Valid
            // for that.
            return true;

        }

        void SavingLicensingFile(string path)
        {
            // Stored in UTC and without an offset; the age check below compares it with UTC time.
            var date = DateTime.Now;
            date = date.ToUniversalTime();
            string license_request_date = date.ToString(TimeFormat);
            License.RequestedOn = license_request_date;
            var final_message = Newtonsoft.Json.JsonConvert.SerializeObject(License);
            Misc.CreateFileAndStoreInfo(path, final_message);
        }

        LicenseModel RecoverLicensingFile(string path)
        {
            var text = File.ReadAllText(path);
            var decryptedText = Exchange.Decrypt(text);
            var license = Newtonsoft.Json.JsonConvert.DeserializeObject<LicenseModel>(decryptedText);
            return license;
        }

        double CheckTimeSinceLastConnection()
        {
            DateTime RequestedOn = DateTime.ParseExact(License.RequestedOn, TimeFormat, CultureInfo.InvariantCulture);

            // Subtracting from UtcNow matches the stored text, which was written from UTC;
            // ParseExact gives a value of unspecified kind, and the subtraction ignores kind.
            var timeSpan = DateTime.UtcNow - RequestedOn;

            return timeSpan.TotalDays;
        }

    }
}
