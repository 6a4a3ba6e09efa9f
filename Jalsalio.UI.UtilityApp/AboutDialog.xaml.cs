/*
 * Shows an About window with the product versions of the shared wiping DLL and of the task manager
 * executable, buttons for the home page and support email, and closing on OK, Return, Space or
 * Escape. The constructor reads both file versions into plain properties. The XAML binds the
 * window title to AboutString. OnRender then fills the text blocks, starts the storyboard and
 * focuses OK.
 */
using Jalsalio.UI.BCWipe.Shared.BCWipe.ViewModel;
using Jalsalio.UI.BCWipe.Shared.Utils;
using Jalsalio.UI.MVVM.ViewModel;
using Jalsalio.UI.Windows;
using Jalsalio.UI.Windows.Diagnostics;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
namespace Jalsalio.UI.UtilityApp
{
  /// <summary>
  /// Interaction logic for AboutDialog.xaml
  /// </summary>
  public partial class AboutDialog : Window 
  {
    public DisplayStringBCWipe8 DisplayString { get; set; }

    /// <summary>
    /// Holds "v" plus the product version, or a placeholder in angle brackets when the file is
    /// missing or cannot be read; neither property raises change notification.
    /// </summary>
    public string BCWipeDllVersionString { get; set; }
    public string TaskManagerServiceVersionString { get; set; }
    public string AboutString { get { return DisplayString.AboutSoftware + " - " + DisplayString.JalsalioUI; } }
    public string BundleDisplay { get; set; } = "Jalsalio software";

    public AboutDialog()
    {
      // The cast throws InvalidCastException if the registered display-string service is of
      // another type.
      DisplayString = (DisplayStringBCWipe8)GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<BCWipe.Shared.DisplayString>();
      FileVersionInfo fileVersionInfoDll = null;
      try
      {
        fileVersionInfoDll = FileVersionInfo.GetVersionInfo(Path.Combine(Windows.FileSystem.DirectoryInfoJalsalioShared.FullName, BCWipe.Shared.DllExports.BCWipe.FileName));
        BCWipeDllVersionString = "v" + fileVersionInfoDll.ProductVersion;
      }
      catch (FileNotFoundException)
      {
        // GetVersionInfo throws FileNotFoundException for a missing file; any other failure takes
        // the generic error text below.
        BCWipeDllVersionString = "<" + DisplayString.FileNotPresent + ">";
      }
      catch
      {
        BCWipeDllVersionString = "<" + DisplayString.Error + ">";
      }
      FileVersionInfo fileVersionInfoTaskMngrService = null;
      try
      {
        fileVersionInfoTaskMngrService = FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BCWipeSharedSoftware.FileNameTaskManagerExe));
        TaskManagerServiceVersionString = "v" + fileVersionInfoTaskMngrService.ProductVersion;
      }
      catch (FileNotFoundException)
      {
        TaskManagerServiceVersionString = "<" + DisplayString.FileNotPresent + ">";
      }
      catch
      {
        TaskManagerServiceVersionString = "<" + DisplayString.Error + ">";
      }
      // Example: product version 8.1 gives the localized product name followed by " v8.1"; this
      // text also goes into the support email body.
      BundleDisplay = DisplayString.BCWipe + " " + BCWipeDllVersionString;
      // The properties are set before InitializeComponent because the bindings get no change
      // notification and would miss values set later.
      InitializeComponent();
    }

    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);
      // The second line reads the localized entry assembly title followed by v and the entry
      // assembly version.
      String utilityApplication = DisplayString.GetLocalizedSingleString(AssemblyDetails.EntryAssemblyTitle);
      TextBlockAboutText.Text = DisplayString.BCWipe + " " + BCWipeDllVersionString + " for Windows"
        + Environment.NewLine 
        + string.Format("{0} v{1}", utilityApplication, AssemblyDetails.EntryAssemblyVersion);
      TextBlockJalsalioHomePage.Text = "http://www.vendor.example";
      TextBlockSupportEmail.Text = "mailto:support@vendor.example";

      (Resources["Storyboard"] as System.Windows.Media.Animation.Storyboard).Begin();
      ButtonOk.Focus();
    }
    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void ButtonHomePage_Click(object sender, RoutedEventArgs e)
    {
      Process.Start("http://www.vendor.example");
    }

    private void ButtonEmail_Click(object sender, RoutedEventArgs e)
    {
      // The resource string is a format whose placeholder receives text such as "v2.0 as part of "
      // plus BundleDisplay; a null version leaves a bare "v".
      Process.Start(string.Format(BCWipe.Shared.Resources.Strings.EmailJalsalioSupportUtilityApp,
        "v" + Windows.AssemblyDetailsBase.EntryAssemblyVersion?.ToString() + " as part of " + BundleDisplay));
    }

    private void Window_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Escape)
      {
        Close();
      }
    }
  }
}
