/*
 * Backs the licence registration prompt: its title and message, the branding, the user id typed
 * in, and the view it closes. The constructor publishes the instance through a static property, so
 * MainViewModel can close the prompt's view after a successful licence check. Register stores the
 * view, passes the user id to the licence API client, and then runs the shared view model's
 * licence check again.
 */
using GalaSoft.MvvmLight.Command;
using ALRADOR.Models.Interfaces;
using ALRADOR.MVVM;
using ALRADOR.ViewModels.Controls;

namespace ALRADOR.ViewModels.ViewModels
{
    public class RegisterPromptVM : BaseViewModel
    {
        private string _title = "Register SIMO license";
        private string _message = "Thank you for downloading SIMO plugin. To enjoy all capabilities, please type in the provided user id to register your product or click on buy to get one:";
        private ICloseable _view;
        private BrandingVM _branding;
        private string _userId;
        private RelayCommand<ICloseable> _registerCommand;


        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, System.StringComparison.Ordinal)) return;
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Overwritten by each new prompt, so only the newest prompt's view can be closed from
        /// MainViewModel.
        /// </summary>
        public static RegisterPromptVM Instance { get; set; }

        public ICloseable View
        {
            get => _view;
            set
            {
                if (Equals(_view, value)) return;
                _view = value;
                OnPropertyChanged(nameof(View));
            }
        }

        public BrandingVM Branding
        {
            get => _branding;
            set
            {
                if (Equals(_branding, value)) return;
                _branding = value;
                OnPropertyChanged(nameof(Branding));
            }
        }

        public string UserId
        {
            get => _userId;
            set
            {
                if (string.Equals(_userId, value, System.StringComparison.Ordinal)) return;
                _userId = value;
                OnPropertyChanged(nameof(UserId));
            }
        }
            
        public RelayCommand<ICloseable> RegisterCommand
        {
            get => _registerCommand;
            set
            {
                if (Equals(RegisterCommand, value)) return;
                _registerCommand = value;
                OnPropertyChanged(nameof(RegisterCommand));
            }
        }
        
        /// <summary>
        /// 构建函数
        /// </summary>
        public RegisterPromptVM()
        {
            Instance = this;
            Branding = new BrandingVM();
            // The command takes the prompt's view as its parameter, so Register knows which window
            // to record.
            RegisterCommand = new RelayCommand<ICloseable>(Register, false);
        }

        /// <summary>
        /// 注册License
        /// </summary>
        private void Register(ICloseable view)
        {
            // The view is stored before the licence check starts, because the check closes
            // Instance.View when the licence is valid.
            View = view;
            // Relies on MainViewModel.Instance and its LicenseVM already existing.
            MainViewModel.Instance.LicenseVM.ApiClient.UpdateUserId(UserId);
            // Runs the full licence check again, which rewires the commands and visibility strings
            // and raises the error event if the licence is still not valid.
            MainViewModel.Instance.LimitPluginCapabilities();
        }
    }
}
