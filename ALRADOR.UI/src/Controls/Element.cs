using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ALRADOR.UI.Controls
{
    public partial class Element : UserControl
    {
        public Element()
        {
            InitializeComponent();

            this.SizeChanged += Element_SizeChanged;
            // Each grid also resizes itself when its own size changes, not only when the whole
            // control does.
            this.DgStandard.SizeChanged += DgStandard_SizeChanged;
            this.DgUserdata.SizeChanged += DgUserData_SizeChanged;
        }

        /// <summary>
        /// Resizes both grids from the control's event too, since a grid's width may change only
        /// through its parent.
        /// </summary>
        private void Element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.DgUserData_SizeChanged(sender, e);
            this.DgStandard_SizeChanged(sender, e);
        }

        private void DgUserData_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The resize writes Columns[0] and Columns[1], so zero columns is skipped, but one
            // column is not.
            if (DgUserdata.Columns.Count > 0)
                this.ResizeDgUserData();
        }


        private void DgStandard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DgStandard.Columns.Count > 0)
                this.ResizeDgStandard();
        }

        private void ResizeDgUserData()
        {
            DgUserdata.Columns[0].Width = 120;
            // The second column takes what is left after 120 for the first and a 40 margin, e.g.
            // 500 wide gives 340. Below 160 wide it gets no width rather than a negative one.
            var WidthRemainder = DgUserdata.ActualWidth - DgUserdata.Columns[0].Width.Value - 40;
            DgUserdata.Columns[1].Width = Math.Max(0, WidthRemainder);
        }

        private void ResizeDgStandard()
        {
            DgStandard.Columns[0].Width = 120;
            var WidthRemainder = DgStandard.ActualWidth - DgStandard.Columns[0].Width.Value - 40;
            DgStandard.Columns[1].Width = Math.Max(0, WidthRemainder);
        }

        /// <summary>
        /// Lets the wheel pass to the outer ScrollViewer once a grid has reached its top or bottom,
        /// so both grids and the space between scroll as one.
        /// </summary>
        private void IntelligentScroll(object sender, MouseWheelEventArgs e)
        {
            // Finds the grid's own scroll viewer, and at its end hands the wheel on to the outer one. This lets one scroll the whole Element on both
            // data grids, and everywhere between, as one smooth scroll.
            if (!(sender is DataGrid))
            {
                // Wired only to DataGrids in the XAML; any other sender fails loudly here.
                throw new NotImplementedException("IntelligentScroll is only implemented for DataGrids");
            }

            var ad_sender = sender as DependencyObject;
            var scrollViewer = Helpers.GetFirstChildOfType<ScrollViewer>(ad_sender);
            var do_event = false;

            if (scrollViewer == null)
                return;

            // Scrolling up
            if (e.Delta > 0)
            {
                // Check if at top of scrollviewer
                if (scrollViewer.VerticalOffset == 0)
                    do_event = true;
            }
            // Scrolling down
            else if (e.Delta < 0)
            {
                // Check if at bottom of scrollviewer
                if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
                    do_event = true;
            }

            if (do_event)
            {
                // The event is not marked handled, so the inner grid still gets the wheel too.
                // Positive Delta means scrolling up, so subtracting it moves the outer view up.
                var parentScrollViewer = Helpers.GetParentOfType<ScrollViewer>(scrollViewer);

                if (parentScrollViewer != null)
                    parentScrollViewer.ScrollToVerticalOffset(parentScrollViewer.VerticalOffset - e.Delta);
            }
        }
    }
}
