/*
 * A draggable dialog bound to a new ColorPromptVM. Its Add button lets the user pick a folder and
 * hands it to the shared MainViewModel's colors view model to load custom color schemas, while
 * Skip just closes the window.
 */
using System;
using System.Windows;
using ALRADOR.Models.Interfaces;
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.UI.Views
{
    public partial class ColorPrompt : Window , ICloseable
    {
        public ColorPrompt()
        {
            this.InitializeComponent();

            this.Focus();
            this.DataContext = new ColorPromptVM();
            
        }

        void ICloseable.Close()
        {
            this.Close();
        }

        private void DragWithHeader(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so presses of other buttons are ignored.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
                this.DragMove();
        }

        private void btn_Skip(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_Add(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.ShowNewFolderButton = false;
            // The folder dialog opens at the application's base directory.
            fbd.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;
            System.Windows.Forms.DialogResult result = fbd.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The path is stored before AddCustomColorSchemas is called, and if the dialog is
                // cancelled neither step happens.
                MainViewModel.Instance.ColorsVM.CustomFolderPath = fbd.SelectedPath;
                MainViewModel.Instance.ColorsVM.AddCustomColorSchemas();
            }               
            fbd.Dispose();
        }
    }
}
