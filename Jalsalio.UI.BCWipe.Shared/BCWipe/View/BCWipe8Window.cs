using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.View
{
    /// <summary>
    /// A window of the BCWipe 8 look: no system frame, its own title bar (drag to move, double-click to maximize or
    /// restore) with minimize, maximize, restore and close buttons, and the brushes its parts use.
    /// </summary>
    public abstract class BCWipe8Window : Window
    {
        protected BCWipe8Window()
        {
            WindowStyle = WindowStyle.None;
            Resources["BrushAccent"] = new SolidColorBrush(Color.FromRgb(0x00, 0x78, 0xD7));
            Resources["BrushControlForeground"] = new SolidColorBrush(Color.FromRgb(0x99, 0x99, 0x99));
            BorderThickness = new Thickness(1);
        }

        protected abstract Button ButtonMinimizeWindow { get; }
        protected abstract Button ButtonMaximizeWindow { get; }
        protected abstract Button ButtonRestoreWindow { get; }
        protected abstract Button ButtonCloseWindow { get; }
        protected abstract Border BorderWindow { get; }
        protected abstract Border BorderWindowTitleBar { get; }
        protected abstract Border BorderWindowContent { get; }
        protected abstract Grid GridTitleBar { get; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            SetUp(ButtonMinimizeWindow, "\u2013", () => WindowState = WindowState.Minimized);
            SetUp(ButtonMaximizeWindow, "\u25A1", () => WindowState = WindowState.Maximized);
            SetUp(ButtonRestoreWindow, "\u2750", () => WindowState = WindowState.Normal);
            SetUp(ButtonCloseWindow, "\u2715", null);
            // The window decides what closing means through its binding of the command.
            ButtonCloseWindow.Command = SystemCommands.CloseWindowCommand;

            BorderWindowTitleBar.Background = (Brush)Resources["BrushAccent"];
            BorderWindowContent.Background = SystemColors.WindowBrush;
            GridTitleBar.MouseLeftButtonDown += GridTitleBar_MouseLeftButtonDown;
            StateChanged += (s, args) => ShowStateButtons();
            ShowStateButtons();
        }

        private static void SetUp(Button button, string glyph, Action click)
        {
            if (button.Content == null)
                button.Content = glyph;
            if (click != null)
                button.Click += (s, e) => click();
        }

        private void GridTitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            else
                DragMove();
        }

        private void ShowStateButtons()
        {
            bool maximized = WindowState == WindowState.Maximized;
            ButtonMaximizeWindow.Visibility = maximized ? Visibility.Collapsed : Visibility.Visible;
            ButtonRestoreWindow.Visibility = maximized ? Visibility.Visible : Visibility.Collapsed;
            // A maximized frameless window reaches past the screen's edges by its border; keep the content inside.
            BorderWindow.Margin = maximized ? new Thickness(6) : new Thickness(0);
        }
    }
}
