/*
 * Code-behind of the main window. It forwards window events to the designer view model, and mouse,
 * focus, key and drag events to the control item under each event. Moves and resizes are applied
 * live while the user drags. The start position, or the summed change, is kept in fields so the
 * finished drag can be reported in one call.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PriceChecker.Designer.ViewModels;

namespace PriceChecker.Designer
{
    public partial class MainWindow : Window
    {
        private int _startX;
        private int _startY;
        private int _deltaWidth;
        private int _deltaHeight;

        public MainWindow()
        {
            InitializeComponent();
        }

        private DesignerViewModel Designer => (DesignerViewModel)DataContext;

        /// <summary>
        /// Each item element carries its control view model as its DataContext. Any other sender
        /// fails the cast.
        /// </summary>
        private static FormControlViewModel Item(object sender) => (FormControlViewModel)((FrameworkElement)sender).DataContext;

        private void OnClosing(object sender, CancelEventArgs e) => e.Cancel = !Designer.CanClose();

        private void OnLoaded(object sender, RoutedEventArgs e) => Designer.OnLoaded();

        private void OnItemMouseDown(object sender, MouseButtonEventArgs e) => Item(sender).ItemClicked.Execute(sender);

        private void OnItemGotFocus(object sender, RoutedEventArgs e) => Item(sender).GotFocus.Execute(null);

        private void OnItemKeyDown(object sender, KeyEventArgs e)
        {
            var item = Item(sender);
            switch (e.Key)
            {
                case Key.Up: item.OnKeyUp(); break;
                case Key.Down: item.OnKeyDown(); break;
                case Key.Left: item.OnKeyLeft(); break;
                case Key.Right: item.OnKeyRight(); break;
                // Keys other than the arrows are left unhandled, so they go on to other handlers.
                default: return;
            }
            // Marking the arrow keys handled stops them from going on to other handlers.
            e.Handled = true;
        }

        private void OnMoveStarted(object sender, DragStartedEventArgs e)
        {
            // The position before the drag is saved so that MoveDone receives both ends of the
            // move.
            _startX = Item(sender).X;
            _startY = Item(sender).Y;
        }

        private void OnMoveDelta(object sender, DragDeltaEventArgs e) => Item(sender).MoveBy((int)e.HorizontalChange, (int)e.VerticalChange);

        private void OnMoveCompleted(object sender, DragCompletedEventArgs e) => Item(sender).MoveDone(_startX, _startY);

        /// <summary>
        /// The resize sums start at zero for each drag.
        /// </summary>
        private void OnResizeStarted(object sender, DragStartedEventArgs e) => _deltaWidth = _deltaHeight = 0;

        private void OnResizeDelta(object sender, DragDeltaEventArgs e)
        {
            var deltaWidth = (int)e.HorizontalChange;
            var deltaHeight = (int)e.VerticalChange;
            _deltaWidth += deltaWidth;
            _deltaHeight += deltaHeight;
            // Each step is truncated before it is added, so the sum matches what was actually
            // applied. For example, two steps of 2.6 apply 2 and 2 and report 4, not 5.
            Item(sender).ResizeBy(deltaWidth, deltaHeight, 0, 0);
        }

        private void OnResizeCompleted(object sender, DragCompletedEventArgs e) => Item(sender).ResizeDone(_deltaWidth, _deltaHeight, 0, 0);
    }
}
