/*
 * Checks rules of the library's views and helpers that the app's forms depend on, on an
 * AppOnDevice started without a server. Every view is created and touched on the device's UI
 * thread through Ui, which posts the work, waits for it and rethrows its failure.
 * Device.RunUntilIdle lets queued layout and callbacks finish before results are read. The
 * constructor waits for the sign-in screen, so TopActivity is the app's activity in every test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.GeoBase;
using Android.Device;
using Android.Views;
using Android.Widget;
using Xunit;
using Type = AldeVia.AndroidLibrary.GeoBase.TextViewPropertyBehavior.TextViewDataType;

namespace TransportTicketApp.Tests
{
    /// <summary>The rules of 001_AldeViaAndroidLibrary's own views and helpers the forms rest on, on the device stand-in.</summary>
    public class LibraryRulesTests : IDisposable
    {
        /// <summary>
        /// No server is started, since none of these rules reach the network.
        /// </summary>
        private readonly AppOnDevice _app = new AppOnDevice(withServer: false);

        public LibraryRulesTests() => _app.Wait("txtLoginCode");

        /// <summary>
        /// Each row gives the data type, the typed text, the culture used while reading it, the
        /// value expected in invariant form (prefixed with "today" for a time on today's date), and
        /// the name of the library string shown as error, or null. A bad input still yields a
        /// value, 0 or midnight, next to its error, while empty text for LongNullable is null and
        /// valid.
        /// </summary>
        [Theory]
        [InlineData(Type.TimeWithoutSeconds, "07:05", "en-US", "07:05:00", null)]
        [InlineData(Type.TimeWithoutSeconds, "0705", "en-US", "07:05:00", null)]
        [InlineData(Type.TimeWithoutSeconds, "24:00", "en-US", "00:00:00", "InvalidTime")]
        [InlineData(Type.DateTimeWithoutSeconds, "23:59", "en-US", "today 23:59", null)]
        [InlineData(Type.DateTimeWithoutSeconds, "12:60", "en-US", "today 00:00", "InvalidTime")]
        [InlineData(Type.Long, "42", "en-US", "42", null)]
        [InlineData(Type.Long, "", "en-US", "0", "InvalidNumber")]
        [InlineData(Type.LongNullable, "", "en-US", "null", null)]
        [InlineData(Type.LongNullable, "4x", "en-US", "0", "InvalidNumber")]
        [InlineData(Type.Double, "1,5", "nl-BE", "1.5", null)]
        public void TextViewPropertyBehaviorParsesItsTypeAndFlagsBadInputOnTheView(Type type, string text, string culture, string expected, string error)
        {
            var (value, shown, valid) = Ui(() =>
            {
                // The top activity serves as context; the view needs no parent, since only its
                // text and error are used.
                var view = new EditText(Device.TopActivity, null) { Text = text };
                var behavior = new TextViewPropertyBehavior(view, type);
                // An earlier message goes once the text reads well.
                behavior.DisplayError("old");
                // The culture is switched only around Get, so "1,5" reads as 1.5 under nl-BE, and
                // finally restores it even if Get throws.
                var before = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo(culture);
                try { return (behavior.Get(), view.Error, behavior.IsValid); }
                finally { CultureInfo.CurrentCulture = before; }
            });

            // Turns the value into text: null as "null", a DateTime as HH:mm (with "today " when
            // it falls on today), and numbers in invariant culture.
            Assert.Equal(expected, value switch
            {
                null => "null",
                DateTime d => (d.Date == DateTime.Today ? "today " : "") + d.ToString("HH:mm"),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString(),
            });
            // The error name is resolved by reflection to the library's Resource.String field, so
            // the check compares against the text the activity shows.
            var message = error == null ? null : Device.TopActivity.GetString((int)typeof(AldeVia.AndroidLibrary.Resource.String).GetField(error).GetValue(null));
            Assert.Equal(message, shown);
            // The behavior is valid exactly when no error is expected.
            Assert.Equal(error == null, valid);
        }

        [Fact]
        public void LoadingButtonRaisesBtnClickedAndLoadsOnClickOnlyWhenAsked()
        {
            var clicks = 0;
            var loading = Ui(() =>
            {
                // The sign-in button: loadOnClick="false".
                var button = SignInButton();
                button.BtnClicked += (s, e) => clicks++;
                ((Button)button.GetChildAt(0)).PerformClick();
                // Still not loading after the first click, since loading on click is off; once
                // LoadOnClick is set, a click starts loading and puts a ProgressBar at child 0.
                var afterFirst = button.IsLoading;
                button.LoadOnClick = true;
                ((Button)button.GetChildAt(0)).PerformClick();
                return (afterFirst, button.IsLoading, button.GetChildAt(0) is ProgressBar);
            });

            // Both clicks raise BtnClicked, whether or not they start loading.
            Assert.Equal(2, clicks);
            Assert.Equal((false, true, true), loading);
        }

        [Fact]
        public void LoadingButtonRefusesToLoadWhenItCannotAndEnabledReachesTheInnerButton()
        {
            var states = Ui(() =>
            {
                var button = SignInButton();
                // With CanLoad false, setting IsLoading is refused, and setting Enabled to false
                // reaches the inner button at child 0.
                button.CanLoad = false;
                button.IsLoading = true;
                button.Enabled = false;
                return (button.IsLoading, button.GetChildAt(0).Enabled);
            });

            Assert.Equal((false, false), states);
        }

        [Fact]
        public void SegmentedControlRaisesItemSelectedOnEveryTapButIndexChangedOnlyOnAChange()
        {
            var changed = new List<int>();
            var selected = new List<int>();
            Ui(() =>
            {
                // Taken from the real load-form layout, so its items are the ones the app uses.
                var form = LayoutInflater.From(Device.TopActivity).Inflate(TransportTicketApp.Resource.Layout.fragment_create_load_registration, null);
                var options = form.FindViewById<SegmentedControl>(TransportTicketApp.Resource.Id.scOptions);
                options.OnSelectedIndexChanged += (s, i) => changed.Add(i);
                options.OnItemSelected += (s, i) => selected.Add(i);
                // Taps item 0 twice and then item 1: every tap raises OnItemSelected, while
                // OnSelectedIndexChanged skips the repeated 0.
                foreach (var child in new[] { 0, 0, 1 })
                    options.GetChildAt(child).PerformClick();
                return 0;
            });

            Assert.Equal(new[] { 0, 1 }, changed);
            Assert.Equal(new[] { 0, 0, 1 }, selected);
        }

        [Fact]
        public void RequestPermissionGranterPassesOnlyTheAnswersToItsOwnRequests()
        {
            var activity = (GeoBaseActivity)Device.TopActivity;
            var all = 0;
            var passed = new List<string>();
            var granter = Ui(() =>
            {
                // Counts every answer the activity receives, its own and the granter's.
                activity.PermissionGranted += (s, e) => all++;
                var g = new RequestPermissionGranter(activity);
                g.PermissionGranted += (s, e) => passed.Add(e.Permissions[0] + " " + e.GrantResults[0]);
                // The first request is answered Granted; the next one is made after GrantRequests
                // is set to false.
                g.PermissionRequested(Android.Manifest.Permission.Camera);
                return g;
            });
            // Lets the device answer the camera request before the grant setting changes.
            Device.RunUntilIdle();
            Device.Permissions.GrantRequests = false;
            Ui(() => { granter.PermissionRequested(Android.Manifest.Permission.WriteExternalStorage); return 0; });
            // The activity's own request (code 1) is answered too, but is not the granter's.
            Ui(() => { activity.PermissionRequested(Android.Manifest.Permission.ReadExternalStorage); return 0; });
            Device.RunUntilIdle();

            // Three answers reach the activity (camera, storage write and its own read request),
            // and the granter passes on only its two.
            Assert.Equal(3, all);
            Assert.Equal(new[] { Android.Manifest.Permission.Camera + " Granted", Android.Manifest.Permission.WriteExternalStorage + " Denied" }, passed);
        }

        [Fact]
        public void SpinnerErrorIsWrittenOnceOnTheSelectedItemUntilItIsCleared()
        {
            // The adapter and the behavior share this layout and text view id, so the behavior
            // finds the same text view in the selected item.
            const int item = TransportTicketApp.Resource.Layout.spinner_item, text = TransportTicketApp.Resource.Id.txtEntry;
            var spinner = Ui(() => new Spinner(Device.TopActivity, null) { Adapter = new ArrayAdapter<string>(Device.TopActivity, item, text, new[] { "Sand", "Gravel" }) });
            Device.RunUntilIdle();
            // The text size before any error, kept to compare against afterwards.
            var size = Ui(() => spinner.SelectedView.FindViewById<TextView>(text).TextSize);
            var behavior = new SpinnerArrayAdapterPropertyBehavior<string>(spinner, item, text);
            // The error is shown twice and then the selection moves: the message must appear once,
            // on the newly selected item.
            Ui(() => { behavior.DisplayError("Wrong"); behavior.DisplayError("Wrong"); spinner.SetSelection(1); return 0; });
            Device.RunUntilIdle();
            var shown = Ui(() => spinner.SelectedView.FindViewById<TextView>(text));
            // The error shows as the message plus two spaces, at half the normal size.
            Assert.Equal(("Wrong  ", size / 2), (shown.Text, shown.TextSize));

            // After ClearErrors, a new selection shows its own text and no error.
            Ui(() => { behavior.ClearErrors(); spinner.SetSelection(0); return 0; });
            Device.RunUntilIdle();
            shown = Ui(() => spinner.SelectedView.FindViewById<TextView>(text));
            Assert.Equal(("Sand", null), (shown.Text, shown.Error));
        }

        [Fact]
        public void SpinnerDialogTellsTheCallerOfACancel()
        {
            var closed = 0;
            // The last handler is the cancel handler, counted here.
            Ui(() => { new AldeVia.AndroidLibrary.Util.DialogHelper(Device.TopActivity).ShowSpinnerDialog(TransportTicketApp.Resource.String.app_name, new[] { "Sand", "Gravel" }, (s, e) => { }, (s, e) => closed++); return 0; });
            // Back closes the dialog, which should count as one cancel.
            _app.Do("back");
            Assert.Equal(1, closed);
        }

        /// <summary>
        /// The real sign-in button from the login layout, with that layout's attributes.
        /// </summary>
        private static LoadingButton SignInButton() =>
            LayoutInflater.From(Device.TopActivity).Inflate(TransportTicketApp.Resource.Layout.fragment_login_code, null)
                .FindViewById<LoadingButton>(TransportTicketApp.Resource.Id.btnCheckLoginCode);

        /// <summary>Runs the function on the device's UI thread and hands back its result.</summary>
        internal static T Ui<T>(Func<T> function)
        {
            // Written on the UI thread and read only after done is set, so the waiting thread sees
            // the values that were written.
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Device.Post(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            // Ten seconds, so a blocked UI thread fails the test instead of hanging it.
            Assert.True(done.Wait(10000), "the UI thread did not run it");
            if (error != null)
                throw new InvalidOperationException("on the UI thread", error);
            return result;
        }

        public void Dispose() => _app.Dispose();
    }
}
