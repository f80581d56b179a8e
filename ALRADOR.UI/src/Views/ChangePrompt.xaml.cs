/*
 * A draggable dialog window bound to a fresh ChangePromptVM. Its buttons either close it or pass
 * the branding's BratetiaBuyUrl to Process.Start, and its hyperlinks are launched the same way.
 */
using Rhino.UI;
using System;
using System.Windows;
using ALRADOR.Models.Interfaces;
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.UI.Views
{
    public partial class ChangePrompt : Window, ICloseable
    {
        public ChangePrompt()
        {
            this.InitializeComponent();

            this.Focus();
            this.DataContext = new ChangePromptVM();
        }

        /// <summary>
        /// This is an explicit implementation, so code that holds the window only as an ICloseable
        /// can still close it.
        /// </summary>
        void ICloseable.Close()
        {
            this.Close();
        }

        private void DragWithHeader(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
                this.DragMove();
        }

        private void btn_Skip(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btn_Buy(object sender, RoutedEventArgs e)
        {
            // The URL is read from the static ChangePromptVM.Instance, not from the object set as
            // DataContext in the constructor.
            System.Diagnostics.Process.Start(ChangePromptVM.Instance.Branding.BratetiaBuyUrl);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
