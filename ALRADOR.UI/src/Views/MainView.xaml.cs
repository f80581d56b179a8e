/*
 * Hosts the main panel for a Rhino document, using a MainViewModel built from the document's name
 * as its data context. Its buttons open the register, change, color and layer prompt windows, and
 * list selections are copied into the view model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Rhino.Collections;
using ALRADOR.ViewModels.Controls;
using ALRADOR.ViewModels.ViewModels;

namespace ALRADOR.UI.Views
{
    public partial class MainView : UserControl
    {

        public MainView(Rhino.RhinoDoc doc)
        {
            InitializeComponent();

            // Only the document's name is passed on; the document object itself is not kept.
            DataContext = new MainViewModel(doc.Name);
        }

        private void btn_Register(object sender, RoutedEventArgs e)
        {
            var registerbox = new RegisterPrompt();
            // Show returns at once without blocking, so each click opens another separate window.
            registerbox.Show();
        }

        private void btn_Change(object sender, RoutedEventArgs e)
        {
            var changebox = new ChangePrompt();
            changebox.Show();
        }

        private void btn_Color(object sender, RoutedEventArgs e)
        {
            var colorbox = new ColorPrompt();
            colorbox.Show();
        }

        private void btn_Layer(object sender, RoutedEventArgs e)
        {
            var LayerBox = new LayerPrompt();
            LayerBox.Show();
        }

        /// <summary>
        /// Hands the list's selected items to the view model, since WPF can't bind them.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((MainViewModel)DataContext).SelectedItems = new ObservableCollection<ElementVM>(((ListBox)sender).SelectedItems.Cast<ElementVM>());
        }
    }
}
