/*
 * Shows the Privacy Guard About window. The constructor takes the display strings from SimpleIoc
 * and builds the version and about texts before the XAML loads. OnRender fills the link text
 * blocks, starts the storyboard half a second later through the dispatcher, and focuses OK. OK,
 * Return, Space and Escape close the window. The other buttons open the home page, a support email
 * carrying the version, the About topic of the user's guide, or the release notes.
 */
using System;
using System.Windows.Media;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Threading.Tasks;
using System.Threading;



namespace Jalsalio.UI.PrivacyGuard2.View {
	using BCWipe.Shared.PrivacyGuard.ViewModel;
	using BCWipe.Shared.Utils;
	using BCWipe.Shared;
	using GalaSoft.MvvmLight.Ioc;
	using System.IO;
	using Jalsalio.UI.MVVM.View;
	using Jalsalio.UI.MVVM.ViewModel;
	using Jalsalio.UI.Resources.Localization;
	using Jalsalio.UI.Utils;
	using Jalsalio.UI.Windows.Diagnostics;

	/// <summary>
	/// Interaction logic for AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : Window {
		public string VersionString { get; set; }
	
		public string TaskManagerServiceVersionString { get; set; }
		
		public string CopyrightName => DisplayString.CopyrightName;

		public string AboutString => DisplayString.About + " " + DisplayString.PrivacyGuard;
		
		public DisplayStringPrivacyGuard2 DisplayString { get; } = new DisplayStringPrivacyGuard2();
	
		public string AboutText { get; set; } = string.Empty;
	
		public AboutDialog() {
			// Replaces the instance created by the property initializer with the one registered in
			// SimpleIoc.
			this.DisplayString = SimpleIoc.Default.GetInstance<DisplayStringPrivacyGuard2>();
			this.VersionString = "v" + Jalsalio.UI.PrivacyGuard2.Utils.Application.Version.ToString();
			// Example: a version that prints as 2.1 gives VersionString v2.1, and AboutText
			// becomes the product name, then v2.1 for Windows.
			this.AboutText = DisplayString.PrivacyGuard + " " + VersionString + " for Windows";
			InitializeComponent();
		}
	

		// Overridden methods.
		protected override void OnRender(DrawingContext drawingContext) {
  			base.OnRender(drawingContext);
			TextBlockJalsalioHomePage.Text = "http://www.vendor.example";
			TextBlockSupportEmail.Text = "mailto:support@vendor.example";
			
			// The storyboard starts from a worker task after a 500 ms pause, and Invoke hands
			// Begin back to the UI thread, which owns Resources.
			new Task(() => {
				Thread.Sleep(500);
				System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => {
					((Storyboard)Resources["Storyboard"]).Begin();
				}));
			}).Start();
			ButtonOk.Focus();
		}

		// Events.
		private void ButtonOk_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		private void ButtonHomePage_Click(object sender, RoutedEventArgs e) {
			Process.Start("http://www.vendor.example");
		}

		private void ButtonEmail_Click(object sender, RoutedEventArgs e) {
			Process.Start(string.Format(Jalsalio.UI.BCWipe.Shared.Resources.Strings.EmailJalsalioSupportPrivacyGuard, VersionString));
		}

		private void Window_KeyUp(object sender, KeyEventArgs e) {
			if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Escape) {
				this.Close();
			}
		}

		private void ButtonHelp_Click(object sender, RoutedEventArgs e) {
			try {
				// A FileNotFoundException from the help viewer is logged and shown as an error
				// message, and other exceptions pass through.
				HelpUtils.ShowHtmlHelp(HelpUtils.HelpFile.UsersGuide, HelpUtils.HelpTopic.About);
			} catch (FileNotFoundException) {
				DebugLogger.Instance.Log($"{DisplayString.ErrorHelpFileNotFound}: {HelpUtils.HelpFile.UsersGuide}");
				ViewMessage message = new ViewMessage();
				message.Text = DisplayString.ErrorHelpFileNotFound;
				message.Kind = ViewMessage.MessageKind.Error;
				(System.Windows.Application.Current.MainWindow as IMainView).ShowSimpleMessage(message, null);
			}
		}

		private void HyperlinkUpdateLink_Click(object sender, RoutedEventArgs e) {
			DebugLogger.Instance.Try(
				() => {
					Process.Start("http://www.vendor.example/release-notes-privacy-guard");
				}
			);
		}
	}
}
