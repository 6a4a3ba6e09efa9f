/*
 * Shows a dialog with three caller-supplied texts and lets the user close it or open a web page in
 * the default browser. OK and Escape close it with DialogResult true, while the try-now button
 * opens a download page and closes with false. Every page launch goes through
 * DebugLogger.Instance.Try.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using Jalsalio.UI.BCWipe.Shared.PrivacyGuard.ViewModel;
using Jalsalio.UI.Windows.Diagnostics;

namespace Jalsalio.UI.PrivacyGuard2.View
{
    public partial class WindowBCWipeInfo : Window
    {
        public DisplayStringPrivacyGuard2 DisplayString { get; } = new DisplayStringPrivacyGuard2();

        public string CaptionText { get; set; } = string.Empty;
        public string MessageText { get; set; } = string.Empty;
        public string DescriptionText { get; set; } = string.Empty;

        public WindowBCWipeInfo(string captionText, string messageText, string descriptionText)
        {
            // These plain properties raise no change notification, so they are set before
            // InitializeComponent builds the XAML content.
            this.CaptionText = captionText;
            this.MessageText = messageText;
            this.DescriptionText = descriptionText;
            InitializeComponent();
            // The pack URI resolves the icon from resources of the PrivacyGuard assembly.
            Icon = new BitmapImage(new Uri("pack://application:,,,/PrivacyGuard;component/View/Images/PrivacyGuardSmall.png"));
        }

        private void HyperlinkBCWipe_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Instance.Try(() =>
            {
                Process.Start("http://www.vendor.example/data-wiping/wipe-files-bcwipe");
            });
        }

        private void ButtonTryNow_Click(object sender, RoutedEventArgs e)
        {
            DebugLogger.Instance.Try(() =>
            {
                Process.Start("http://www.vendor.example/download/bcwipe");
            });
            // Runs whether or not the page opened. Setting DialogResult throws unless the window
            // was opened with ShowDialog.
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void TheWindowBCWipeInfo_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape ends the dialog the same way OK does, but Enter only opens the info page and
            // leaves the window open.
            if (e.Key == Key.Escape)
            {
                this.DialogResult = true;
                this.Close();
            }
            else if (e.Key == Key.Enter)
                DebugLogger.Instance.Try(() =>
                {
                    Process.Start("http://www.vendor.example/data-wiping/wipe-files-bcwipe");
                });
        }
    }
}
