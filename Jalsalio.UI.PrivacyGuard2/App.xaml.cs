/*
 * Starts Privacy Guard as a single-instance WPF application and decides how each failure ends.
 * Main builds and runs the App in the first branch of WrapConcurrencySafe; the other branch brings
 * the running process's window forward and exits. Application_Startup resolves MainViewModel from
 * SimpleIoc. Then, when the command line asks, it restores the original privacy state and exits;
 * otherwise it opens the main window. Missing assemblies and unhandled dispatcher exceptions end
 * in a message box and ExitApp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;




namespace Jalsalio.UI.PrivacyGuard2 {
	using BCWipe.Shared;
	using BCWipe.Shared.Utils;
	using BCWipe.Shared.PrivacyGuard.Utils;
	using Jalsalio.UI.MVVM.View;
	using Jalsalio.UI.MVVM.ViewModel;
	using Jalsalio.UI.PrivacyGuard2.View;
	using Jalsalio.UI.PrivacyGuard2.ViewModel;
	using Jalsalio.UI.Resources.Localization;
	using Jalsalio.UI.UserControls;
	using Jalsalio.UI.UserControls.Dialogs;
	using Jalsalio.UI.Utils;
	using Jalsalio.UI.WPF.Application;
	using Jalsalio.UI.Windows;
	using Jalsalio.UI.Windows.Diagnostics;
	using Jalsalio.UI.Windows.DllExports;

	using GalaSoft.MvvmLight.Ioc;




	/// <summary>
	/// Interaction logic for the App Class. 
	/// </summary>
	public partial class App : SingleInstanceUIApp {
		///<inheritdoc/>
		protected static new IList<string> RuntimeLoadedAssembliesNames =>
			new List<string>() {
				"ControlzEx",
				"Jalsalio.UI.UserControls",
				"MahApps.Metro"
			};
	
		///<inheritdoc />
		protected override IList<string> ScheduledErrors { get; set; }
	
		///<inheritdoc />
		protected override Action ScheduledAction { get; set; }
	
		public override ApplicationType Type => ApplicationType.PrivacyGuard2;

		private MainViewModel ViewModel {
			get { return this.MainViewModel as MainViewModel; }
			set { this.MainViewModel = value; }
		}
	
		
	
		
		public App():
		base() {
			// The dispatcher handler is hooked here, so exceptions on the UI thread from now on
			// reach App_DispatcherUnhandledException.
			Thread.Sleep(100);
			this.ScheduledErrors = new List<string>();
			this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
		}
	
		/// <summary>
		/// Application entry point.
		/// </summary>
		[STAThread]
		public static void Main() {
			// The second delegate, logged as the already-running case, shows the window of the
			// process named PrivacyGuard and terminates this one with code 0.
			SingleInstanceUIApp.WrapConcurrencySafe(() => {
				AppDomain ad = AppDomain.CurrentDomain;
				// Hooked before the App is constructed, so an assembly missing during construction
				// already reaches these handlers.
				ad.AssemblyResolve += CurrentDomain_AssemblyResolve;
				ad.UnhandledException += CurrentDomain_UnhandledException;

				App app = null;
			
				try {
					app = new App();
				}
				catch (FileNotFoundException e) {
					// A FileNotFoundException is reported as a corrupt installation and anything
					// else asks for a reboot; either way app stays null and nothing runs.
					DebugLogger.Instance.Log(e);
					System.Windows.MessageBox.Show
					(
						"Application installation is corrupt. Please reinstall the application.", 
						"BCWipe Privacy Guard", 
						MessageBoxButton.OK, 
						MessageBoxImage.Error
					);
				}
				catch (Exception e) {
					DebugLogger.Instance.Log(e);
					System.Windows.MessageBox.Show
					(
						"Failed to start application. Please reboot your computer.", 
						"BCWipe Privacy Guard", 
						MessageBoxButton.OK, 
						MessageBoxImage.Error
					);
				}

				if (app == null) {
					return;
				}

				app.InitializeComponent();
				app.Run();
			},
			() => {
				WindowSubsystem.ShowProcessMainWindow(BCWipeSharedSoftware.ProcessNamePrivacyGuard);
				DebugLogger.Instance.Log("Application is already running, exiting...");
				UIApp.TerminateProcess(0);
			});
		}



		private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
			// Names containing .resources or System.Windows get null without a message; any other
			// unresolved name is treated as a broken installation.
			if (args.Name.Contains(".resources") || args.Name.Contains("System.Windows")) {
				// do not try to return it.
				return null;
			}

			var requestedBy = string.Empty;

			if (args.RequestingAssembly != null) {
				requestedBy = " requested by " + args.RequestingAssembly;
			}

			try {
				// The message box runs on its own task, so this handler is not held by the modal
				// dialog.
				new Task
				(() => {
					System.Windows.MessageBox.Show
					(
						"Application installation is corrupt. Please reinstall the application.", 
						"BCWipe Privacy Guard", 
						MessageBoxButton.OK, 
						MessageBoxImage.Error
					);
				}).Start();
			}
			catch (Exception e) {
				DebugLogger.Instance.Log(e);
			}
													
			Thread.Sleep(1000);
			var errorMessage = "Could not load UI reference assemblies or their dependencies - missing '" + args.Name + "'" + requestedBy;

			// A name matching one of RuntimeLoadedAssembliesNames, such as a MahApps.Metro
			// version, only gets the message. Any other name also throws a TypeLoadException on
			// the UI dispatcher, which App_DispatcherUnhandledException reports as a corrupt
			// installation.
			if
			(
				RuntimeLoadedAssembliesNames.All
				(
					assemblyName => !args.Name.Contains(assemblyName)
				)
			)
			{
				Current.Dispatcher.Invoke
				(
					DispatcherPriority.Normal,
					new Action(() => { throw new TypeLoadException(errorMessage); })
				);
			}

			// Null in every case, so the requesting load still fails.
			return null;
		}



		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args) {
			// The handler only logs; it does not keep the process from ending.
			var exception = (Exception)args.ExceptionObject;

			DebugLogger.Instance.Log(exception, enforce: true);
		}



		///<inheritdoc />
		protected override void LoadRuntimeAssemblies() {
			// Dynamically load the runtime assemblies for WPF applications
			// without adding any explicit references to them.
			// Accessing a type from the assembly should suffice to load it at runtime.
			var loaded = false;

			DebugLogger.Instance.Try
			(
				() => {
					// Creating these objects forces their assemblies to load; if either throws
					// inside Try, loaded stays false and the program exits with code 0.
					var relayCommand = new RelayCommand(Functions.Empty1Arg);
					var commandTriggerAction = new MahApps.Metro.Actions.CommandTriggerAction();
					loaded = true;
				}
			);

			if (!loaded) {
				Thread.Sleep(500);
				ExitApp(0);
			}
		}

	
        /// <inheritdoc />
        protected override void OnActivated(EventArgs e) {
        	// Touch the display strings so that their assembly gets loaded.
        	SimpleIoc.Default.GetInstance<BCWipe.Shared.DisplayString>();

			base.OnActivated(e);

			// If we started as a single instance - invoke the scheduled action.
			InvokeScheduledAction();

            // Display any error messages scheduled for display and exit.
            DisplayScheduledErrorsAndExit("Privacy Guard");
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
			// Print to the standard output the true string of the exception.
			Console.Write(e.Exception.ToString());

			DebugLogger.Instance.Log("Unhandled exception has been thrown. Exception message generated culture might differ from En-Us:");
			DebugLogger.Instance.Log(e.Exception, enforce: true);

			// A TypeLoadException gets the corrupt-installation message and ends the program with
			// code 0, skipping the general error dialog.
			if (e.Exception.GetType() == typeof(TypeLoadException)) {
				DebugLogger.Instance.Log(e.Exception);
			
				DebugLogger.Instance.Try
				(
					() => {
						System.Windows.MessageBox.Show
						(
							"Application installation is corrupt, please reinstall the application.", 
							"BCWipe Privacy Guard", 
							MessageBoxButton.OK, 
							MessageBoxImage.Error
						);
					}
				);

				try {
					ExitApp(0);
				} catch (Exception ex) {
					DebugLogger.Instance.Log(ex);
				}
				
				return;
			}

			try {
				// Other exceptions are shown with their full text in the program's own message box
				// at Send priority. Should that box fail, the fallback logs it, shows the system
				// MessageBox and returns false.
				Application.Current.Dispatcher.Invoke(
					DispatcherPriority.Send, 
					new Action(() => {
						var message = new ViewMessage {
							Caption = "BCWipe Privacy Guard",
							Text = string.Format("Unhandled exception has been thrown:\n\n{0}", e.Exception),
							Kind = ViewMessage.MessageKind.Error
						};

						DebugLogger.Instance.Try(
							() => {
								MessageBox.Show(
									message,
									new DialogBoxActions(true, true, true, null) {
										TextClose = "Ok"
									},
									true,
									null,
									true,
									-1
								);
							},
							(ex) => {
								DebugLogger.Instance.Log(ex);
								System.Windows.MessageBox.Show
								(
									message.Text,
									"BCWipe Privacy Guard",
									MessageBoxButton.OK,
									MessageBoxImage.Error
								);
								// Show the error only once.
								return false;
							}
						);
					})
				);
			}
			catch (TypeInitializationException e1) {
				// A type initializer failing while the message is shown counts as a corrupt
				// installation: the service is told Privacy Guard mode is off with -1001, and the
				// program exits with code 0.
				DebugLogger.Instance.Log(e1);

				DebugLogger.Instance.Try(
					() => {
						System.Windows.MessageBox.Show(
							"Application installation is corrupt, please reinstall the application.",
							"BCWipe Privacy Guard", 
							MessageBoxButton.OK, 
							MessageBoxImage.Error
						);
					}
				);

				DebugLogger.Instance.Try(
					() => {
						(MainViewModel as MainViewModel)?.ServiceModel?.SendEventPrivacyGuardModeOff(-1001);
						Thread.Sleep(100);
					}
				);

				try {
					ExitApp(0);
				} catch (Exception ex) {
					DebugLogger.Instance.Log(ex);
				}
				return;
			}

			

			// In all remaining cases the service gets the same event, and the last delegate given
			// to Try logs and exits with code 1.
			DebugLogger.Instance.Try
			(
				() => {
					(MainViewModel as MainViewModel)?.ServiceModel?.SendEventPrivacyGuardModeOff(-1001);
					Thread.Sleep(100);
				},
				(ex) => { return true; },
				() => {
										DebugLogger.Instance.Log("Exiting...");
					ExitApp(1);
				}
			);
		}



		/// <summary>
		/// Application_Startup sets RestoreOriginal from the command line; DoNothing, the default,
		/// lets a missing main window end the program.
		/// </summary>
		public enum StartupBehaviour {
			DoNothing,
			RestoreOriginal,
			LoadJalsalioRecommended
		};

		public StartupBehaviour BehaviourAtStartup { get; set; }
		
		public void Application_Startup(object sender, StartupEventArgs e) {
			// The explicit AppUserModelID is the Windows shell identifier that groups the
			// process's windows on the taskbar.
			Shell32.ExecuteExported(() => {
				// https://docs.microsoft.com/en-us/windows/desktop/api/shobjidl_core/nf-shobjidl_core-setcurrentprocessexplicitappusermodelid
				
				Shell32.SetCurrentProcessExplicitAppUserModelID("Jalsalio.UI.PrivacyGuard");
			});

			// Just touch the MainViewModel to load it.
			var locator = (PrivacyGuardViewModelLocator)Resources["Locator"];
			try {
				// If SimpleIoc cannot build MainViewModel, the failure is logged and startup
				// returns with no window.
				ViewModel = SimpleIoc.Default.GetInstance<MainViewModel>();
			} catch (ArgumentException ex) {
				DebugLogger.Instance.Log(ex);
				return;
			} catch (System.Reflection.TargetInvocationException ex) {
				DebugLogger.Instance.Log(ex, enforce: true);
				return;
			}
			
			if (ViewModel == null) {
				return;
			}

			var argsString = new List<string>();
			// Upper-casing each argument lets the Contains test match any letter case of the
			// switch, provided ArgRestoreOriginal is itself upper case.
			foreach (var arg in e.Args) {
				argsString.Add(arg.ToUpper());
			}

			// Restore mode opens no window: it requests the state, waits 200 ms, applies the saved
			// original with ApplyOriginalFully(false) and exits with code 0 whatever the outcome.
			if (e.Args != null && e.Args.Length>0 && argsString.Contains(PrivacyGuardSoftware.CommandLine.ArgRestoreOriginal)){
				BehaviourAtStartup = StartupBehaviour.RestoreOriginal;
				// service get privacy settings
				ViewModel.RequestPrivacyState();
				Thread.Sleep(200);

				DebugLogger.Instance.Try(
					() => {
						ViewModel.ApplyOriginalFully(false);
					},
					(ex) => {
						// A missing saved original is only logged as expected; any other error is
						// logged with enforce.
						if (ex.GetType() == typeof(FileNotFoundException)) {
							DebugLogger.Instance.Log("No saved original privacy state found");
							return true;
						}

						DebugLogger.Instance.Log("Error restoring original privacy state settings");
						DebugLogger.Instance.Log(ex, enforce: true);

						return true;
					}
				);

				ExitApp(0);
				return;
			}

			ViewModel.ApplyCurrentLocalization();

			if (Current != null) {
				// Creation and showing are wrapped apart, so a failure in either is logged and the
				// check below still runs.
				DebugLogger.Instance.Try
				(
					() => { 
						Current.MainWindow = new WindowPrivacyGuard();
					}
				);

				DebugLogger.Instance.Try
				(
					() => { Current.MainWindow.Show(); }
				);

				// With no startup behaviour set, a window that failed to be created ends the
				// program with code 0.
				if ((Current as App).BehaviourAtStartup == StartupBehaviour.DoNothing && Current.MainWindow == null) {
					DebugLogger.Instance.Log("Application is having no main window - exiting...");
					ExitApp(0);
					Thread.Sleep(100);
				}
			}
		}



		private void SingleInstanceApp_Exit(object sender, ExitEventArgs e) {
			DebugLogger.Instance.Try(
				() => {
					// On exit the MainViewModel's service connection is disposed, inside Try.
					SimpleIoc.Default.GetInstance<MainViewModel>()?.ServiceModel?.Dispose();
				}
			);
		}

		public override void ExitApp(int exitCode = 0) {
			// ExitApp returns at once: a background task runs Shutdown on the UI dispatcher at
			// Send priority, waits 500 ms and calls the base ExitApp.
			new Task(() => {
				Current?.Dispatcher.Invoke(
					DispatcherPriority.Send, 
					new Action(() => {
						DebugLogger.Instance.Try(
							() => {
								DebugLogger.Instance.Log($"Trying to shutdown the application... exit code is {exitCode} (0x{exitCode:X})");
								Shutdown(exitCode);
								DebugLogger.Instance.Log("Shutdown initiated");
							}
						);
					})
				);
				
				
				Thread.Sleep(500);
				base.ExitApp(exitCode);
			}).Start();
		}
	}
}
