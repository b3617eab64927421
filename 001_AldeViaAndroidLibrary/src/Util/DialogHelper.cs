using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;

namespace AldeVia.AndroidLibrary.Util
{
	/// <summary>
	/// Every dialog is built on the UI thread of the given Activity. The field AlertDialog keeps
	/// only the most recent dialog.
	/// </summary>
	public class DialogHelper
	{
		/// <summary>
		/// This is also useful to have for easy debugging and other less important utility features.
		/// </summary>
		protected Activity Activity;

		/// <summary>
		/// This is useful to have for debugging purposes.
		/// </summary>
		protected AlertDialog AlertDialog;

		/// <summary>
		/// If negative buttons are included in the popups, this is their onclick eventhandler.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelClicked(object sender, DialogClickEventArgs e)
		{
			// Do nothing...
		}

		/// <summary>
		/// Generate a dialog helper with the given activity as a source.
		/// </summary>
		/// <param name="activity"></param>
		public DialogHelper(Activity activity)
		{
			Activity = activity ?? throw new ArgumentNullException("Activity can not be null");
		}

		/// <summary>
		/// Show an update dialog. Strings must be defined in the resources.
		/// </summary>
		public void ShowUpdateDialog(int titleResourceId, int messageResourceId, bool mandatoryUpdate, EventHandler<DialogClickEventArgs> LaterHandler, EventHandler<DialogClickEventArgs> UpdateHandler)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			var message = Activity.Resources.GetString(messageResourceId);

			this.ShowUpdateDialog(title, message, mandatoryUpdate, LaterHandler, UpdateHandler);
		}

		/// <summary>
		/// Show an update dialog.
		/// </summary>
		public void ShowUpdateDialog(string title, string message, bool mandatoryUpdate, EventHandler<DialogClickEventArgs> LaterHandler, EventHandler<DialogClickEventArgs> UpdateHandler)
		{
			// No dialog is shown for a finishing activity.
			if (Activity.IsFinishing) return;

			Activity.RunOnUiThread(() =>
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

				AlertDialog = builder.Create();
				AlertDialog.SetTitle(title);
				AlertDialog.SetMessage(message);


				// Without the Later button, the update dialog can still be closed with back,
				// because it stays cancelable.
				AlertDialog.SetButton(Activity.Resources.GetString(Resource.String.Update), UpdateHandler);


				if (!mandatoryUpdate)
				{
					AlertDialog.SetButton2(Activity.Resources.GetString(Resource.String.Later), LaterHandler);
				}

				AlertDialog.Show();

			});
		}

		/// <summary>
		/// Show a message dialog. Strings must be defined in the resources.
		/// </summary>
		public void ShowMessageDialog(int titleResourceId, int messageResourceId, EventHandler<DialogClickEventArgs> CloseHandler = null)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			var message = Activity.Resources.GetString(messageResourceId);

			ShowMessageDialog(title, message, CloseHandler);
		}

		/// <summary>
		/// Show a message dialog.
		/// </summary>
		public void ShowMessageDialog(string title, string message, EventHandler<DialogClickEventArgs> CloseHandler = null)
		{
			if (Activity.IsFinishing) return;

			Activity.RunOnUiThread(() =>
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

				AlertDialog = builder.Create();
				AlertDialog.SetTitle(title);
				AlertDialog.SetMessage(message);
				AlertDialog.SetButton("Ok", CloseHandler ?? CancelClicked);

				AlertDialog.Show();

			});
		}

		/// <summary>
		/// Show a message dialog with a dont show to me option to set shared preferences. Strings must be defined in the resources.
		/// </summary>
		public void ShowMessageWithDontShowOptionDialog(int titleResourceId, int messageResourceId, EventHandler<DialogClickEventArgs> CloseHandler = null)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			var message = Activity.Resources.GetString(messageResourceId);
			ShowMessageWithDontShowOptionDialog(title, message, CloseHandler);
		}

		/// <summary>
		/// Show a message dialog with a dont show to me option. 
		/// </summary>
		public void ShowMessageWithDontShowOptionDialog(string title, string message, EventHandler<DialogClickEventArgs> CloseHandler = null)
		{
			if (Activity.IsFinishing) return;

			// A single shared key, "DontShowAnymore", controls all dialogs of this kind, so hiding
			// one hides every one of them.
			var sharedPrefs = PreferenceManager.GetDefaultSharedPreferences(Activity.ApplicationContext);
			var msgIsHidden = sharedPrefs.GetBoolean("DontShowAnymore", false);
			if (msgIsHidden) return;

			LayoutInflater inflater = LayoutInflater.FromContext(Activity);
			// The layout must contain dialog_option_checkbox, or FindViewById returns null and the
			// Ok click fails.
			View view = inflater.Inflate(Resource.Layout.dialog_option, null);

			Activity.RunOnUiThread(() =>
			{
				CheckBox checkBox = view.FindViewById<CheckBox>(Resource.Id.dialog_option_checkbox);

				AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

				AlertDialog = builder.Create();
				AlertDialog.SetView(view);
				AlertDialog.SetTitle(title);
				AlertDialog.SetMessage(message);
				AlertDialog.SetButton("Ok", (sender, e) =>
				{
					var editor = sharedPrefs.Edit();
					// Saves the checkbox state on Ok. An unchecked box writes false, so the
					// message shows again next time.
					editor.PutBoolean("DontShowAnymore", checkBox.Checked);
					editor.Commit();

					CloseHandler?.Invoke(sender, e);
				});
				AlertDialog.Show();

			});
		}


		/// <summary>
		/// Show a yes or no dialog with strings defined in the string resources.
		/// </summary>
		public void ShowYesNoDialog(int titleResourceId, int messageResourceId, EventHandler<DialogClickEventArgs> yesHandler, EventHandler<DialogClickEventArgs> noHandler = null, bool cancelable = true)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			var message = Activity.Resources.GetString(messageResourceId);
			ShowYesNoDialog(title, message, yesHandler, noHandler, cancelable);
		}

		/// <summary>
		/// Show a yes or no dialog.
		/// </summary>
		public void ShowYesNoDialog(string title, string message, EventHandler<DialogClickEventArgs> yesHandler, EventHandler<DialogClickEventArgs> noHandler = null, bool cancelable = true)
		{
			if (Activity.IsFinishing) return;

			Activity.RunOnUiThread(() =>
			{
				AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

				AlertDialog = builder.Create();
				AlertDialog.SetTitle(title);
				AlertDialog.SetMessage(message);
				AlertDialog.SetCancelable(cancelable);
				AlertDialog.SetCanceledOnTouchOutside(cancelable);
				AlertDialog.SetButton(Activity.Resources.GetString(Android.Resource.String.Yes), yesHandler);
				AlertDialog.SetButton2(Activity.Resources.GetString(Android.Resource.String.No), noHandler ?? CancelClicked);

				AlertDialog.Show();

			});
		}

		/// <summary>
		/// Works with DialogItem collection
		/// </summary>
		public void ShowListDialog(int titleResourceId, List<DialogItem> items, EventHandler CloseHandler = null)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			ShowListDialog(title, items, CloseHandler);
		}

		/// <summary>
		/// Works with DialogItem collection
		/// </summary>
		public void ShowListDialog(string title, List<DialogItem> items, EventHandler CloseHandler = null)
		{
			// An empty list shows nothing and never calls CloseHandler.
			if (items.Any() && !Activity.IsFinishing)
			{
				Activity.RunOnUiThread(() =>
				{
					var messageBoxBuilder = new AlertDialog.Builder(Activity);
					messageBoxBuilder.SetTitle(title);
					messageBoxBuilder.SetItems(items.Select(x => x.GetTitle(Activity)).ToArray(), new DialogOptionsClickedListener(items));

					AlertDialog = messageBoxBuilder.Create();

					// CloseHandler runs only on cancel, not when an item is picked.
					if (CloseHandler != null) AlertDialog.CancelEvent += CloseHandler;

					AlertDialog.Show();

				});
			}
		}

		/// <summary>
		/// Called when the dialog items are clicked.
		/// </summary>
		public class DialogOptionsClickedListener : Java.Lang.Object, IDialogInterfaceOnClickListener
		{
			public List<DialogItem> DialogItems { get; set; }

			public DialogOptionsClickedListener(List<DialogItem> items)
			{
				this.DialogItems = items;
			}

			public void OnClick(IDialogInterface dialog, int which)
			{
				// An index out of range, or an item with no Action, is ignored.
				var item = this.DialogItems.ElementAtOrDefault(which);

				if (item != null) item.Action?.Invoke();
			}
		}

		/// <summary>
		/// Container for the MessageBoxItems in combination with OptionSelectedListener.
		/// </summary>
		public class DialogItem
		{
			public string Title { get; set; }
			public int TitleResourceId { get; set; }

			public Action Action { get; set; }

			internal string GetTitle(Context context)
			{
				// The resource title is looked up once and then stored in Title for later calls.
				if (string.IsNullOrEmpty(this.Title)) this.Title = context.GetString(this.TitleResourceId);

				return this.Title;
			}
		}

		/// <summary>
		/// Works with string collection and returns the zero based index of the selected one.
		/// </summary>
		public void ShowSpinnerDialog(int titleResourceId, string[] items, EventHandler<DialogClickEventArgs> ClickHandler, EventHandler CloseHandler = null)
		{
			var title = Activity.Resources.GetString(titleResourceId);
			ShowSpinnerDialog(title, items, ClickHandler, CloseHandler);
		}

		/// <summary>
		/// Works with string collection and returns the zero based index of the selected one.
		/// </summary>
		private void ShowSpinnerDialog(string title, string[] items, EventHandler<DialogClickEventArgs> ClickHandler, EventHandler closeHandler = null)
		{
			// The close handler runs only on cancel, not when an item is picked.
			if (items.Any() && !Activity.IsFinishing)
			{
				Activity.RunOnUiThread(() =>
				{
					var messageBoxBuilder = new AlertDialog.Builder(Activity);
					messageBoxBuilder.SetTitle(title);
					messageBoxBuilder.SetItems(items, ClickHandler);

					AlertDialog = messageBoxBuilder.Create();
					if (closeHandler != null) AlertDialog.CancelEvent += closeHandler;

					AlertDialog.Show();
				});
			}
		}
	}
}
