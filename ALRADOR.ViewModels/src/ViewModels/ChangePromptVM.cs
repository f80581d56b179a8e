/*
 * Backs the change-license prompt. The Change command stores the entered user id in the main view
 * model's license client, flags that license for a change and hands control to the main view
 * model. The next CheckLicense on that license then deletes the stored file and asks the service
 * again.
 */
using GalaSoft.MvvmLight.Command;
using ALRADOR.Models.Interfaces;
using ALRADOR.ViewModels.Controls;

namespace ALRADOR.ViewModels.ViewModels
{
    public class ChangePromptVM
    {
        /// <summary>
        /// Set by each constructor, so it refers to the most recently created prompt.
        /// </summary>
        public static ChangePromptVM Instance { get; set; }

        public string Title { get; set; } = "Change SIMO license";

        public string Message { get; set; } = "If you want to change your license, please insert your user id and click on Change button below.\nBy using SIMO you agree to the Nortenex Privacy Policy and the SIMO EULA.";

        public ICloseable View { get; set; }

        public BrandingVM Branding { get; set; }

        public LicenseVM LicenseVM { get; set; }

        public string UserId { get; set; }

        public RelayCommand<ICloseable> ChangeCommand { get; set; }

        public ChangePromptVM()
        {
            Instance = this;

            // Separate from the main view model's LicenseVM; Change works only on the main one.
            LicenseVM = new LicenseVM();

            Branding = new BrandingVM();

            ChangeCommand = new RelayCommand<ICloseable>(Change);
        }

        void Change(ICloseable view)
        {
            View = view;

            MainViewModel.Instance.LicenseVM.ApiClient.UpdateUserId(UserId);

            MainViewModel.Instance.LicenseVM.IsChanging = true;

            MainViewModel.Instance.LimitPluginCapabilities();
        }
    }
}
