/*
 * Drives a login window. It holds the entered email, secure password and status flags, and raises
 * change notices so that bound controls and CanConnect stay current. ConnectCommand hands this
 * object to a CredentialAuthenticationProvider installed on Licenser.Instance, awaits
 * ConnectAction, and then maps the provider's HTTP status either to closing the window or to an
 * error message. CloseCommand wipes the entered credentials from both the window controls and this
 * model before hiding or closing the window.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using RENDALOR.Authentication;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells.Authentication;
using RENDALOR.Web.User;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ShellModels
{

	public class SM_Authentication : SM_Default, IVM_SecureLogin, IVM_Login
	{
		private string _Email;
		private System.Security.SecureString _Password;
		private bool _RememberMe;
		private bool _IsBusy;
		private string _ErrorMessage;
		private bool _CanResetPassword;
		private Func<Task<User>> _ConnectAction;
		private User _ConnectedUser;
		public SM_Authentication()
		{
			// Prefills the email from the current user, falling back to the user name and then to
			// an empty string, so Email starts non-null.
			_Email = User.Current?.Email ?? User.Current?.UserName ?? string.Empty;

			ConnectCommand = new RENDALOR.Tasks.AsyncCommand<IShell>(ConnectAsync);
			RegisterCommand = new DelegateCommand(Register);
			ResetPasswordCommand = new DelegateCommand(ResetPassword);
			CloseCommand = new DelegateCommand<IShell>((shell) =>
			{
				var authShell = (S_Authentication)shell;
				// Clears the window's own text and password boxes as well as the model fields, so
				// the typed credentials remain in neither.
				authShell.email.Text = null;
				authShell.PBox.Password = string.Empty;
				authShell.PBox.SecurePassword.Clear();
				// clear out the fields
				Email = null;
				SecurePassword?.Clear();
				// and close the window
				if (KeepHidden)
				{
					shell.Hide();
				}
				else
				{
					shell.MimicParentState = false;
					shell.Close();
				}
			});
		}
		public string Email { get { return _Email; }
			set
			{
				if (_Email != value)
				{
					_Email = value;
					OnPropertyChanged(nameof(Email));
					// CanConnect depends on Email, so bindings to it are refreshed too.
					OnPropertyChanged(nameof(CanConnect));
				}
			}
		}

		[Obsolete]
		public string Password { get => throw new System.NotImplementedException($"Use {nameof(SecurePassword)} instead");
			set
			{
				if (Password != value)
				{
					throw new System.NotImplementedException($"Use {nameof(SecurePassword)} instead");
				}
				OnPropertyChanged(nameof(Password));
			}
		}
		public System.Security.SecureString SecurePassword { get { return _Password; }
			set
			{
				if (_Password != value)
				{
					_Password = value;
					OnPropertyChanged(nameof(SecurePassword));
					OnPropertyChanged(nameof(Password));
					// CanConnect also depends on the password, so it is re-notified here.
					OnPropertyChanged(nameof(CanConnect));
				}
			}
		}

		public bool RememberMe { get { return _RememberMe; }
			set
			{
				if (_RememberMe != value)
				{
					_RememberMe = value;
					OnPropertyChanged(nameof(RememberMe));
				}
			}
		}

		public bool IsBusy { get { return _IsBusy; }
			set
			{
				if (_IsBusy != value)
				{
					_IsBusy = value;
					OnPropertyChanged(nameof(IsBusy));
				}
			}
		}

		public string ErrorMessage { get { return _ErrorMessage; }
			set
			{
				if (_ErrorMessage != value)
				{
					_ErrorMessage = value;
					OnPropertyChanged(nameof(ErrorMessage));
				}
			}
		}

		/// <summary>
		/// True only when Email and SecurePassword are both non-empty; a null SecurePassword makes
		/// the lifted comparison false.
		/// </summary>
		public bool CanConnect { get { return Email != null && (Email.Length > 0 && SecurePassword?.Length > 0); } }

		public ICommand ConnectCommand { get; }
		public ICommand RegisterCommand { get; }
		public ICommand ResetPasswordCommand { get; }

		public bool CanResetPassword { get { return _CanResetPassword; }
			private set
			{
				if (_CanResetPassword != value)
				{
					_CanResetPassword = value;
					OnPropertyChanged(nameof(CanResetPassword));
				}
			}
		}

		public Func<Task<User>> ConnectAction
		{
			get { return _ConnectAction; }
			set
			{
				if (_ConnectAction != value)
				{
					_ConnectAction = value;
					OnPropertyChanged(nameof(ConnectAction));
				}
			}
		}

		public User ConnectedUser
		{
			get { return _ConnectedUser; }
			internal set
			{
				if (_ConnectedUser != value)
				{
					_ConnectedUser = value;
					OnPropertyChanged(nameof(ConnectedUser));
				}
			}
		}

		private async Task ConnectAsync(IShell shell)
		{
			if (CanConnect)
			{
				System.Windows.Input.Keyboard.ClearFocus();

				var connected = false;
				try
				{
					IsBusy = true;

					// Reuses the installed provider if it is a CredentialAuthenticationProvider;
					// otherwise a new one is installed globally before credentials are set on it.
					IAuthenticationProvider provider = Licenser.Instance.AuthenticationProvider;
					var credentialProvider = provider as CredentialAuthenticationProvider;
					if (credentialProvider == null)
					{
						credentialProvider = new CredentialAuthenticationProvider();
						Licenser.Instance.AuthenticationProvider = credentialProvider;
					}

					// Passes this model so the provider can read the entered email and password
					// from it.
					credentialProvider.SetCredentials(this);

					// ConnectAction must be assigned before connecting: invoking a null delegate
					// throws, and the catch below reports that exception's message. The provider's
					// ServerResponse is inspected only after this call returns.
					ConnectedUser = await ConnectAction();
					// Only OK counts as connected. Unauthorized means bad credentials,
					// ServiceUnavailable gets a generic message, and any other status is reported
					// as a connectivity failure.
					if (credentialProvider.ServerResponse.Status == HttpStatusCode.OK)
					{
						connected = true;
					}
					else if (credentialProvider.ServerResponse.Status == HttpStatusCode.Unauthorized)
					{
						ErrorMessage = "The user name or password you entered is incorrect.";
						credentialProvider = null;
					}
					else if (credentialProvider.ServerResponse.Status == HttpStatusCode.ServiceUnavailable)
					{
						ErrorMessage = "Something unforeseen went wrong. Please try again or contact support if this error persists.";
						credentialProvider = null;
					}
					else
					{
						ErrorMessage = "Connection failed. Please check your Internet connection and try again.";
						credentialProvider = null;
					}
				}
				catch (Exception e)
				{
					ErrorMessage = "Connection failed: " + e.Message;
				}
				finally
				{
					IsBusy = false;
					// Runs on success, failure and exception alike. It clears the busy flag,
					// offers password reset after any unsuccessful attempt, and closes the window
					// only on success.
					CanResetPassword = !connected;
					if (connected)
					{
						CloseCommand.Execute(shell);
					}
				}
			}
			else
			{
				// Names the missing field. For example, Email "x" with no password gives
				// "Connection failed: please enter your password", while an empty Email asks for
				// the user name.
				var fieldName = "please enter your " + (Email?.Length > 0 ? "password" : "user name");
				ErrorMessage = "Connection failed: " + fieldName;
			}
		}

		private void Register() => RENDALOR.Helpers.StringHelpers.OpenInBrowser("https://account.vendor.example/Account/Register");
		private void ResetPassword() => RENDALOR.Helpers.StringHelpers.OpenInBrowser("https://account.vendor.example/Account/ForgotPassword");
	}
}
