/*
 * Runs the app through AppOnDevice against the replacement server to check location tracking, QR
 * scanning, photo capture and upload, the no-connection and error dialogs, and logging. Each test
 * makes its own AppOnDevice and disposes it at the end. It sends text commands through Do and
 * waits for screen text through Wait. Results are read from the screen dump, from
 * TransportTicketApplication's static state, from the server's open-loads endpoint and from the
 * storage emulator's documents container. Tests that need the home screen go through StartDay
 * first.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using AldeVia.AndroidLibrary.Util;
using Android.Device;
using BrireZo.Mobile.Domain;
using Microsoft.WindowsAzure.Storage;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Jobs 2, 9, 16, 17 and 18: location tracking, QR scan, photo upload, no connection and server errors, logging.</summary>
    public class DeviceServicesTests
    {
        /// <summary>Signs in as the driver and starts the day, so the home screen offers the load tile first.</summary>
        static void StartDay(AppOnDevice app)
        {
            app.SignIn("DRIVER1");
            // The location is set before the first tile is opened. Confirming that tile saves a
            // StartDay registration, after which the server reports the ticket as started.
            app.Do("location 50.85 4.35", "item gridList 0", "tap btn_confirm_registration");
            app.Wait("\"Load\"");
        }

        /// <summary>The server's open loads of the app's current ticket.</summary>
        static JArray Loads(AppOnDevice app) =>
            (JArray)app.Api("DRIVER1", HttpMethod.Get, $"api/mobile/transportticketregistration/loads/{TransportTicketApplication.TransportTicket.Id}");

        [Fact]
        public void LocationServiceKeepsTheDevicePositionAndTheDialogStaysWhileLocationIsOff()
        {
            using var app = new AppOnDevice();
            app.Wait("== LoginActivity");
            app.Do("location 50.85 4.35");
            // The emulated fix lands in the static LastLocation, so it can be read right after the
            // command.
            Assert.Equal(50.85, TransportTicketApplication.LastLocation.Latitude);

            app.Do("location off");
            Assert.Contains("\"Location disabled\"", app.Screen);
            // OK does not dismiss the dialog while location stays off; only turning location on
            // and then confirming clears it.
            app.Do("dialog OK");
            Assert.Contains("\"Location disabled\"", app.Screen);

            app.Do("location on", "dialog OK");
            Assert.DoesNotContain("\"Location disabled\"", app.Screen);
            // Tracking resumes once location is back, so the new longitude replaces the old one.
            app.Do("location 51.05 3.72");
            Assert.Equal(3.72, TransportTicketApplication.LastLocation.Longitude);
        }

        [Fact]
        public void TheLocationFlowAsksOnceToTurnLocationOnAndStaysStoppedAfterStop()
        {
            using var app = new AppOnDevice();
            app.Wait("== LoginActivity");
            var location = LocationInstance.GetInstance(Device.TopActivity);
            var prompts = 0;
            app.Do("location off");
            // The listener is added before Stop and Start run on the UI thread, and running until
            // idle lets the flow's posted steps finish. With location off, the flow asks for
            // resolution just once.
            LibraryRulesTests.Ui(() => { location.RequestResolutionForResult += (s, e) => prompts++; location.Stop(); location.Start(); return 0; });
            Device.RunUntilIdle();
            Assert.Equal(1, prompts);

            // Stopped while the flow's retry of a second later is still pending.
            app.Do("location on", "location 50.85 4.35");
            // Stop is posted half a second later, while the flow's retry is still pending. The
            // 51.05 3.72 fix that follows must not be recorded, so LastLocation keeps the earlier
            // 4.35 longitude.
            LibraryRulesTests.Ui(() => { location.Stop(); location.Start(); Device.PostDelayed(location.Stop, 500); return 0; });
            Device.RunUntilIdle();
            app.Do("location 51.05 3.72");
            Assert.Equal(4.35, TransportTicketApplication.LastLocation.Longitude);
        }

        [Fact]
        public void NoConnectionDialogComesBackUntilTheServerAnswers()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            // The server is stopped only after the login screen is up, so the first failing call
            // is the login-code check.
            app.StopServer();
            app.Do("type txtLoginCode DRIVER1", "tap btnCheckLoginCode");
            app.Wait("\"No connection\"");
            // OK pings; while the server is away the dialog comes back.
            app.Do("dialog OK");
            app.Wait("\"No connection\"");

            // With the server back, the next OK's ping succeeds and the dialog does not return.
            app.StartServer();
            app.Do("dialog OK");
            Assert.DoesNotContain("\"No connection\"", app.Screen);
        }

        [Fact]
        public void ErrorStatusShowsNoDataAndOkGoesBack()
        {
            using var app = new AppOnDevice();
            StartDay(app);
            // A new server has no tickets: the open loads of the app's ticket are not found (404).
            app.StopServer();
            app.StartServer();
            // The second tile asks for the open loads of the ticket the app kept from the old
            // server. The loads endpoint answers 404 when no ticket with that Id belongs to the
            // caller.
            app.Do("item gridList 1");
            app.Wait("\"No data\"");

            app.Do("dialog OK");
            // OK leaves the dialog and returns to the home screen rather than closing the app.
            Assert.DoesNotContain("\"No data\"", app.Screen);
            Assert.Contains("== HomeActivity", app.Screen);
        }

        [Fact]
        public void LogManagerStartsWithTheServerKeyAndRecordsScreensMetadataAndExceptions()
        {
            // The server sends AppCenterKey only in its api/version answer, so the Start line in
            // the log shows the app took the key from there.
            using var app = new AppOnDevice(s => s["Versions"][0]["AppCenterKey"] = "key-of-the-test");
            app.SignIn("DRIVER1");
            app.Do("item gridList 0");
            // The exception is logged after the start-day screen opened, so it carries the
            // signed-in user's metadata, as the last assertion checks.
            AccessContext.Logger.LogException(new InvalidDataException("broken"));

            var log = File.ReadAllLines(Path.Combine(app.DataDir, "appcenter.log"));
            Assert.Contains(log, l => l.EndsWith("Start key-of-the-test Analytics,Crashes"));
            Assert.Contains(log, l => l.Contains("Event Open screen: FragmentLoginCode {Environment=Rls}"));
            Assert.Contains(log, l => l.Contains("Event Open screen: FragmentStartDayRegistration {Environment=Rls, Company=Peeters Transport, User=Jan Peeters, UserType=Driver}"));
            Assert.Contains(log, l => l.Contains("Error System.IO.InvalidDataException: broken {Environment=Rls, Company=Peeters Transport"));
        }

        [Fact]
        public void ScannedLoadFillsTheFormAndIsSaved()
        {
            using var app = new AppOnDevice();
            StartDay(app);
            app.Do("item gridList 0", "select scOptions 0");
            // The scanned JSON carries every load field. Its Quantity of 12.5 is over 0, so the
            // server accepts the load and leaves 12.5 remaining, which keeps it in the open-loads
            // list that Single reads.
            app.Do("scan {\"TicketNumber\":\"QR-17\",\"WorkplaceNumber\":\"WP-3\",\"Freight\":42,\"Quantity\":12.5,\"QuantityType\":0,\"Description\":\"Sand\"}");
            Assert.Contains("\"QR-17\"", app.Line("txtTicketNumber"));
            Assert.Contains("\"12.5\"", app.Line("txtQuantity"));
            Assert.Contains("\"Sand\"", app.Line("txtDescription"));

            app.Do("tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            var load = Loads(app).Single();
            Assert.Equal("QR-17", (string)load["TicketNumber"]);
            Assert.Equal("WP-3", (string)load["WorkplaceNumber"]);
        }

        [Fact]
        public void ScanLeavesWhenTheCameraIsRefusedAndRejectsTextThatIsNotALoad()
        {
            using var app = new AppOnDevice();
            StartDay(app);
            // With permissions refused, choosing the scan option shows neither the camera surface
            // nor the hideable form.
            app.Do("item gridList 0", "permissions deny", "select scOptions 0");
            Assert.DoesNotContain("#surface_view", app.Screen);
            Assert.DoesNotContain("#llHideableContent", app.Screen);

            // The camera alone granted: storage refused leaves the scan too.
            Device.Permissions.GrantRequests = true;
            LibraryRulesTests.Ui(() => { Device.TopActivity.RequestPermissions(new[] { Android.Manifest.Permission.Camera }, 9); return 0; });
            app.Do("permissions deny", "select scOptions 0");
            Assert.DoesNotContain("#surface_view", app.Screen);

            app.Do("permissions grant", "select scOptions 0");
            Assert.Contains("#surface_view", app.Screen);
            // Text that is not load JSON shows the invalid-code message and no load form.
            app.Do("scan not a load");
            Assert.Contains("\"Invalid QR code\"", app.Screen);
            Assert.DoesNotContain("#txtTicketNumber", app.Screen);
        }

        [Fact]
        public void PhotoOfARegistrationIsUploadedAsJpegAndKeptWithIt()
        {
            using var app = new AppOnDevice();
            var picture = Path.Combine(app.DataDir, "picture.png");
            // A 64 by 48 PNG goes in. The uploaded blob must be JPEG and still 64 wide, so the app
            // converts the format but keeps the width of an image this small.
            using (var image = new Image<Rgb24>(64, 48, new Rgb24(200, 40, 40)))
                image.SaveAsPng(picture);
            StartDay(app);
            app.Do("item gridList 0", "select scOptions 1", "type txtWorkplaceNumber WP-1", "type txtTicketNumber T-9",
                "type txtFreight 5", "type txtQuantity 3", "tap btnPicture", "photo " + picture);
            Assert.Contains("#img ImageView [image]", app.Screen);

            app.Do("tap btn_confirm_registration");
            app.Wait("\"Image uploaded\"");
            // The open-loads answer is a copy of the saved load body, to which the document PUT
            // added Attachment. Its TempFile names the uploaded blob.
            var attachment = Loads(app).Single()["Attachment"];
            var blob = CloudStorageAccount.Parse("UseDevelopmentStorage=true").CreateCloudBlobClient()
                .GetContainerReference("documents").GetBlockBlobReference((string)attachment["TempFile"]);
            using var uploaded = new MemoryStream();
            blob.DownloadToStreamAsync(uploaded).Wait();
            // DetectFormat reads the bytes themselves, so the format is judged from the content
            // and not from the blob name.
            Assert.Equal("JPEG", Image.DetectFormat(uploaded.ToArray()).Name);
            Assert.Equal(64, Image.Identify(uploaded.ToArray()).Width);
        }

        [Fact]
        public void ThePhotoOfTheCameraReachesTheHelperOfAScreenMadeAgainMeanwhile()
        {
            // No server is started, since only the camera round trip is exercised.
            using var app = new AppOnDevice(withServer: false);
            var picture = Path.Combine(app.DataDir, "picture.png");
            using (var image = new Image<Rgb24>(16, 16))
                image.SaveAsPng(picture);
            app.Wait("== LoginActivity");
            var activity = Device.TopActivity;
            LibraryRulesTests.Ui(() => { new ImageHelper(activity).TakePicture(activity); return 0; });
            app.Do("photo " + picture);

            // The second helper never called TakePicture and gets no intent data. A 16-wide bitmap
            // can therefore only come from the picture the first helper asked for.
            var helper = LibraryRulesTests.Ui(() => { var made = new ImageHelper(activity); made.HandleResponse(5000, Android.App.Result.Ok, null); return made; });
            Assert.Equal(16, helper.Result.Bitmap.Width);
        }

        [Fact]
        public void RefusedCameraTakesNoPictureAndADeletedPhotoIsNotUploaded()
        {
            using var app = new AppOnDevice();
            var picture = Path.Combine(app.DataDir, "picture.png");
            using (var image = new Image<Rgb24>(16, 16))
                image.SaveAsPng(picture);
            app.SignIn("DRIVER1");
            // Before the day starts, the first tile opens the start-day registration, as in
            // StartDay. With permissions denied, the picture button starts no image capture.
            app.Do("location 50.85 4.35", "item gridList 0", "permissions deny", "tap btnPicture");
            Assert.DoesNotContain("IMAGE_CAPTURE", app.Screen);

            // The picture is deleted before confirming, so nothing is uploaded and no notification
            // appears once the home screen is back.
            app.Do("permissions grant", "tap btnPicture", "photo " + picture, "tap btnDeletePicture");
            Assert.DoesNotContain("#img ", app.Screen);
            Assert.Contains("#btnPicture", app.Screen);
            app.Do("tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            Assert.DoesNotContain("notification", app.Screen);
        }
    }
}
