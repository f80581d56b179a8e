/*
 * A draggable dialog window bound to a new LayerPromptVM; it closes on Skip or through its
 * ICloseable interface.
 */
using System.Windows;
using ALRADOR.Models.Interfaces;
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.UI.Views
{
    public partial class LayerPrompt : Window, ICloseable
    {
        public LayerPrompt()
        {
            this.InitializeComponent();

            this.Focus();
            this.DataContext = new LayerPromptVM();
          
        }

        void ICloseable.Close()
        {
            this.Close();
        }

        private void DragWithHeader(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // WPF's DragMove throws unless the left button is pressed, which is why the button is
            // checked first.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
                this.DragMove();
        }

        private void btn_Skip(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
