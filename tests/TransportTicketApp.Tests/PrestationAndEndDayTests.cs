/*
 * Drives the app through starting and stopping jobs, reporting a driver's defect and ending the
 * day, then checks the result through the server's API. Each test first builds server state with
 * StartedDay or Put, then signs in and waits for the home screen. It sets a location and picks
 * gridList item 0, 1 or 2. Finally it reads the saved ticket or the open starts back with Ticket
 * or StartPrestations.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Jobs 12 to 15: start and stop a job (non-drivers), a driver's defect, and the end of the day.</summary>
    public class PrestationAndEndDayTests
    {
        /// <summary>
        /// Company ids sent as TransportTicketCompanyId and used again when reading a ticket back,
        /// since a ticket is found by date, company and user type.
        /// </summary>
        private const string Riverside = "c0000000-0000-4000-8000-000000000002";
        private const string Heathland = "c0000000-0000-4000-8000-000000000003";
        private const string Noordveld = "c0000000-0000-4000-8000-000000000001";

        [Fact]
        public void AStartedJobIsSavedWithThePickedWorkplaceMachineCounterAndPosition()
        {
            using var app = new AppOnDevice();
            var ticket = StartedDay(app, "MULTI1", Riverside, 4);
            app.SignIn("MULTI1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 0", "tap btn_confirm_registration");
            // The first confirm without a workplace must fail; the picker is then opened, and its
            // third entry (index 2) must fill in "WP003".
            Assert.Contains("[error: Enter the workplace.]", app.Wait("[error:"));
            app.Do("tap fragment_registration_start_prestation_btn_workplace_number");
            app.Wait("Canal Yard");
            app.Do("item lstItems 2");
            Assert.Contains("\"WP003\"", app.Wait("#fragment_registration_start_prestation_txt_workplace_number"));
            app.Do("type fragment_registration_start_prestation_txt_machine_number M-7", "type fragment_registration_start_prestation_txt_counter 1234", "tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            var start = (JObject)Assert.Single(StartPrestations(app, "MULTI1", ticket));
            // The saved start must carry the picked workplace, the typed machine and counter, and
            // the coordinates from the location step before gridList item 0.
            Assert.Equal(("WP003", "M-7", 1234L, 51.05, 3.73), ((string)start["WorkplaceNumber"], (string)start["MachineNumber"], (long)start["Counter"], (double)start["Latitude"], (double)start["Longitude"]));
        }

        [Fact]
        public void AJobIsStoppedFromTheOpenStartsShownAsTimeAndMachine()
        {
            using var app = new AppOnDevice();
            var ticket = StartedDay(app, "MULTI1", Riverside, 4);
            // The open start is placed at today plus 14.25 hours, which the list must show as
            // 14:15 next to its machine.
            Put(app, "MULTI1", "StartPrestation", new { TransportTicketId = ticket, TimeStamp = DateTime.Today.AddHours(14.25).ToString("s"), WorkplaceNumber = "WP003", MachineNumber = "M-7" });
            app.SignIn("MULTI1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 1");
            Assert.Contains("{*\"14:15 - M-7\"}", app.Wait("M-7"));
            Assert.Contains("\"WP003\"", app.Line("txtWorkplaceNumber"));
            app.Do("tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            // Confirming the stop removes the start, so none are left open.
            Assert.Empty(StartPrestations(app, "MULTI1", ticket));
        }

        [Fact]
        public void ADefectOfADayWithoutTicketCreatesTheTicketFirst()
        {
            using var app = new AppOnDevice();
            app.SignIn("DRIVER1");
            app.Wait("Defect");
            app.Do("location 51.05 3.73", "item gridList 1");
            Assert.Contains("{\"🚚 Transport\" | \"👤 Passenger\" | \"⚙ Operational\"}", app.Wait("#ddlDefectType"));
            Assert.Contains("\"At the expense of Peeters Transport\"", app.Line("lblCbDesc"));
            // A departure of 10:00, before the arrival of 10:30, must be rejected; the next step
            // changes it to 11:00 and confirms again.
            app.Do("select ddlDefectType 1", "check cbAtExpenseOfCompany", "type txtArrival 10:30", "type txtDeparture 10:00", "tap btn_confirm_registration");
            Assert.Contains("[error: The departure cannot be before the arrival.]", app.Wait("[error:"));
            app.Do("type txtDeparture 11:00", "tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            // The defect alone must have created today's ticket for that company and user type 0,
            // without marking the day as started.
            Assert.False((bool)Ticket(app, "DRIVER1", Noordveld, 0)["IsStarted"]);
        }

        [Fact]
        public void TheDayEndsWithAnEditedPauseAndGoesBackToSignIn()
        {
            using var app = new AppOnDevice();
            StartedDay(app, "MULTI1", Riverside, 4);
            app.SignIn("MULTI1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 2");
            // #txtEndHour is absent before cbLastRegistration is checked; after checking it, the
            // pause shows 00:45 and #cbReturn stays hidden.
            Assert.DoesNotContain("#txtEndHour", app.Wait("#cbLastRegistration"));
            app.Do("check cbLastRegistration");
            Assert.Contains("\"00:45\"", app.Line("lblPause"));
            Assert.DoesNotContain("#cbReturn", app.Screen);
            app.Do("tap btnEditPause", "type txtTime 01:00", "tap btn_confirm_registration");
            // Changing the pause to 01:00 without a remark must fail on txtRemark; with a remark
            // the new time is kept.
            Assert.Contains("[error: Give a reason for the changed time.]", app.Line("txtRemark"));
            app.Do("type txtRemark Long lunch", "tap btn_confirm_registration");
            Assert.Contains("\"01:00\"", app.Line("lblPause"));
            app.Do("tap btn_confirm_registration");
            app.Wait("== LoginActivity");
            // Ending the day leads back to sign-in and marks the ticket finished on the server.
            Assert.True((bool)Ticket(app, "MULTI1", Riverside, 4)["IsFinished"]);
        }

        [Fact]
        public void APauseTurnedOffNeedsAReasonThroughTheTimeEditor()
        {
            using var app = new AppOnDevice();
            StartedDay(app, "MULTI1", Riverside, 4);
            app.SignIn("MULTI1");
            app.Wait("End day");
            // Checking cbPause after cbLastRegistration turns the pause off, and confirming
            // without a reason must fail.
            app.Do("location 51.05 3.73", "item gridList 2", "check cbLastRegistration", "check cbPause", "tap btn_confirm_registration");
            Assert.Contains("\"Give the reason for the changed pause.\"", app.Wait("#lblErrorPauseRemark"));
            app.Do("tap btnEditPause");
            // For a pause that is turned off, the editor offers no time field, only the remark.
            Assert.DoesNotContain("#txtTime", app.Screen);
            app.Do("tap btn_confirm_registration");
            Assert.Contains("[error: Give a reason for the changed time.]", app.Line("txtRemark"));
            // Two confirms are needed: the first saves the editor's remark, the second ends the
            // day.
            app.Do("type txtRemark No pause today", "tap btn_confirm_registration", "tap btn_confirm_registration");
            app.Wait("== LoginActivity");
            Assert.True((bool)Ticket(app, "MULTI1", Riverside, 4)["IsFinished"]);
        }

        [Fact]
        public void WithNoStartedJobsTheStopFormSaysSo()
        {
            using var app = new AppOnDevice();
            StartedDay(app, "MULTI1", Riverside, 4);
            app.SignIn("MULTI1");
            app.Wait("End day");
            // No location step here: with no started jobs the stop form shows only the message and
            // no workplace field.
            app.Do("item gridList 1");
            Assert.Contains("[error: No started jobs]", app.Wait("No started jobs"));
            Assert.DoesNotContain("#txtWorkplaceNumber", app.Screen);
        }

        [Fact]
        public void AMachinistStartsAJobWithoutMachineNumberAndCounter()
        {
            using var app = new AppOnDevice();
            // MACHINE1 with user type 1 gets a start form without machine number and counter, and
            // the saved Counter must be JSON null.
            var ticket = StartedDay(app, "MACHINE1", Heathland, 1);
            app.SignIn("MACHINE1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 0");
            app.Wait("#fragment_registration_start_prestation_txt_workplace_number");
            Assert.DoesNotContain("machine_number", app.Screen);
            Assert.DoesNotContain("txt_counter", app.Screen);
            app.Do("type fragment_registration_start_prestation_txt_workplace_number WP001", "tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            var start = (JObject)Assert.Single(StartPrestations(app, "MACHINE1", ticket));
            Assert.Equal(JTokenType.Null, start["Counter"].Type);
        }

        /// <summary>
        /// Sends a registration of the given type, such as StartDay or StartPrestation, to the
        /// matching route of the server's API as that user.
        /// </summary>
        private static void Put(AppOnDevice app, string user, string type, object registration) =>
            app.Api(user, HttpMethod.Put, "api/mobile/transportticketregistration/" + type, registration);

        /// <summary>Today's ticket of the user, with the day started, through the server's API; gives its id.</summary>
        private static string StartedDay(AppOnDevice app, string user, string company, int userType)
        {
            // Today's date in the "s" format ends in T00:00:00; the server's reply must carry the
            // new ticket's Id.
            var ticket = (string)app.Api(user, HttpMethod.Post, "api/mobile/transportticket", new { Date = DateTime.Today.ToString("s"), TransportTicketCompanyId = company, TransportTicketUserType = userType })["Id"];
            // StartDay is stamped with the current time, so the day counts as started before the
            // app signs in.
            Put(app, user, "StartDay", new { TransportTicketId = ticket, TimeStamp = DateTime.Now.ToString("s") });
            return ticket;
        }

        /// <summary>
        /// Reads today's ticket back with the date as yyyy-MM-dd, matching the one StartedDay
        /// created for the same company and user type.
        /// </summary>
        private static JToken Ticket(AppOnDevice app, string user, string company, int userType) =>
            app.Api(user, HttpMethod.Get, $"api/mobile/transportticket?date={DateTime.Today:yyyy-MM-dd}&companyId={company}&userType={userType}");

        /// <summary>
        /// The reply must be a JSON array of the open starts; casting any other token throws.
        /// </summary>
        private static JArray StartPrestations(AppOnDevice app, string user, string ticket) =>
            (JArray)app.Api(user, HttpMethod.Get, "api/mobile/transportticketregistration/startprestations/" + ticket);
    }
}
