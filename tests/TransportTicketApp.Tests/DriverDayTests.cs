/*
 * Drives the whole app on a device through AppOnDevice: it signs in with a login code, feeds a
 * location, opens a tile from gridList, fills or taps views by id and waits for text on the screen
 * dump. Registrations prepares the day through the same server API the app uses, before sign-in.
 * Ticket and Loads read the outcome back through that API, so a test checks what was stored and
 * not only what is shown. Screen checks match quoted values and markers such as "[error: ...]" and
 * "== HomeActivity".
 */
using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Jobs 7, 8, 10 and 11: a driver starts the day, loads (workplace from the picker) and unloads.</summary>
    public class DriverDayTests
    {
        /// <summary>
        /// The company id used by Ticket and Registrations for DRIVER1's ticket.
        /// </summary>
        private const string Noordveld = "c0000000-0000-4000-8000-000000000001";

        [Fact]
        public void StartDayCreatesTheTicketAndShowsTheTilesOfAStartedDay()
        {
            using var app = new AppOnDevice();
            app.SignIn("DRIVER1");
            // Waiting for a tile name makes sure the home screen is up before the location and tap
            // commands go out.
            app.Wait("Defect");
            // The location comes first, because a form without a position saves nothing (see
            // WithoutAPositionAFormAsksForLocationAndSavesNothing).
            app.Do("location 51.05 3.73", "item gridList 0");
            app.Wait("txt_start_hour");
            // A driver's start form has neither the mileage field nor the loaded box, while MULTI1
            // below gets both.
            Assert.DoesNotContain("#txt_mileage", app.Screen);
            Assert.DoesNotContain("#cb_loaded", app.Screen);
            app.Do("tap btn_confirm_registration");
            var screen = app.Wait("End day");
            Assert.Contains("\"Load\"", screen);
            Assert.Contains("\"Unload\"", screen);
            // Read from the server: today's ticket must now be marked as started.
            Assert.True((bool)Ticket(app)["IsStarted"]);
        }

        [Fact]
        public void ALoadEnteredByHandIsSavedWithWholeUnitsAndThePosition()
        {
            using var app = new AppOnDevice();
            // The StartDay registration is stored before sign-in, so the app opens on a started
            // day and shows End day.
            Registrations(app, "StartDay");
            app.SignIn("DRIVER1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 0", "select scOptions 1");
            app.Do("type txtWorkplaceNumber WP009", "type txtTicketNumber T-100", "type txtFreight 12", "type txtQuantity 2.7", "select ddlUnit 1");
            // The quantity typed as 2.7 shows as 2 once a unit is selected, and the saved value
            // below is 2.0.
            Assert.Contains("\"2\"", app.Line("txtQuantity"));
            app.Do("type txtDescription Sand", "tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            var load = Loads(app).Single();
            // Freight arrives as a JSON integer and Quantity as a double, hence the long and
            // double casts.
            Assert.Equal(("WP009", "T-100", 12L, 2.0, 1, "Sand"), ((string)load["WorkplaceNumber"], (string)load["TicketNumber"], (long)load["Freight"], (double)load["Quantity"], (int)load["QuantityType"], (string)load["Description"]));
            // The stored position is the one given by the location command.
            Assert.Equal((51.05, 3.73), ((double)load["Latitude"], (double)load["Longitude"]));
        }

        [Fact]
        public void ThePickerListsWorkplacesNearestFirstPagesSearchesAndHandsTheCodeToTheForm()
        {
            // 130 workplaces, the last one of the seed nearest to the device.
            using var app = new AppOnDevice(seed: s => s["Workplaces"] = new JArray(Enumerable.Range(0, 130).Select(i =>
                new JObject { ["Name"] = $"Site {i:000}", ["Code"] = $"S{i:000}", ["AddressLine"] = "Road", ["Latitude"] = 51.05 + (129 - i) * 0.001, ["Longitude"] = 3.73 })));
            Registrations(app, "StartDay");
            app.SignIn("DRIVER1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 0", "select scOptions 1", "tap btnWorkplace");
            // The count label reads "100+ results" for 130 entries, and the farthest site, Site
            // 000, is not yet on screen.
            var screen = app.Wait("100+ results");
            // Site 129 lies nearest to 51.05, 3.73, so it must appear, and before Site 128.
            Assert.InRange(screen.IndexOf("Site 129"), 0, screen.IndexOf("Site 128"));
            Assert.DoesNotContain("Site 000", screen);
            // Scrolling the list brings in the rest, including Site 000.
            app.Do("scroll lstItems");
            app.Wait("Site 000");
            // Searching on the code leaves one entry.
            app.Do("type txtSearch S007");
            app.Wait("1 results");
            app.Do("item lstItems 0");
            // Picking the entry fills the load form's workplace field with its code, not its name.
            Assert.Contains("\"S007\"", app.Wait("#txtWorkplaceNumber"));
        }

        [Fact]
        public void AnUnloadOfAnOpenLoadTakesItsDataAndLeavesTheRest()
        {
            using var app = new AppOnDevice();
            Registrations(app, "StartDay", "LoadRegistration");
            app.SignIn("DRIVER1");
            app.Wait("End day");
            // Tile 1 opens the unload form, which lists the open loads by ticket number.
            app.Do("location 51.05 3.73", "item gridList 1");
            app.Wait("T-100");
            // Choosing T-100 copies the load's workplace, freight, unit and open quantity of 5
            // into the form.
            app.Do("select ddl_ticket_number 0");
            Assert.Contains("\"WP009\"", app.Line("txt_workplace_number"));
            Assert.Contains("\"12\"", app.Line("txt_freight"));
            Assert.Contains("\"Units\"", app.Line("txt_unit"));
            Assert.Contains("\"5\"", app.Line("txt_quantity"));
            app.Do("type txt_quantity 2", "tap btn_confirm_registration");
            app.Wait("== HomeActivity");
            // 5.5 loaded minus 2 unloaded leaves 3.5 open on the load.
            Assert.Equal(3.5, (double)Loads(app).Single()["RemainingQuantity"]);
        }

        [Fact]
        public void WithoutAPositionAFormAsksForLocationAndSavesNothing()
        {
            using var app = new AppOnDevice();
            app.SignIn("DRIVER1");
            app.Wait("Defect");
            // No location command is sent here, so the form has no position.
            app.Do("item gridList 0");
            app.Wait("txt_start_hour");
            app.Do("tap btn_confirm_registration");
            app.Wait("-- dialog \"Location required\"");
            // Nothing reached the server: the ticket exists but is still not started.
            Assert.False((bool)Ticket(app)["IsStarted"]);
        }

        [Fact]
        public void ALoadWithoutTicketNumberShowsTheServersMessageAndIsNotSaved()
        {
            using var app = new AppOnDevice();
            Registrations(app, "StartDay");
            app.SignIn("DRIVER1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 0", "select scOptions 1");
            // Everything but the ticket number is filled, so the only message is the server's
            // message for that field.
            app.Do("type txtWorkplaceNumber WP009", "type txtFreight 12", "type txtQuantity 3", "tap btn_confirm_registration");
            app.Wait("[error: Enter the ticket number.]");
            Assert.Contains("Enter the ticket number.", app.Line("txtTicketNumber"));
            // The refused load is not stored.
            Assert.Empty(Loads(app));
        }

        [Fact]
        public void AnUnloadWithNoOpenLoadsSaysSo()
        {
            using var app = new AppOnDevice();
            Registrations(app, "StartDay");
            app.SignIn("DRIVER1");
            app.Wait("End day");
            app.Do("location 51.05 3.73", "item gridList 1");
            app.Wait("No open loads");
            Assert.Contains("[error: No open loads]", app.Line("ddl_ticket_number"));
            // With no open loads the quantity field is not shown at all.
            Assert.DoesNotContain("#txt_quantity", app.Screen);
        }

        [Fact]
        public void TheCompetitionCompanyStartsTheDayWithMileage()
        {
            using var app = new AppOnDevice();
            // MULTI1 signs in with userType 1 and gets a Start day tile whose form asks for
            // mileage.
            app.SignIn("MULTI1", userType: 1);
            app.Wait("Start day");
            app.Do("location 51.05 3.73", "item gridList 0");
            app.Wait("#txt_mileage");
            Assert.Contains("\"Already loaded\"", app.Line("cb_loaded"));
            // Checking Already loaded without a mileage is refused with the mileage message, and
            // typing the mileage lets the day start.
            app.Do("check cb_loaded", "tap btn_confirm_registration");
            app.Wait("[error: Enter the mileage.]");
            Assert.Contains("Enter the mileage.", app.Line("txt_mileage"));
            app.Do("type txt_mileage 1234", "tap btn_confirm_registration");
            Assert.Contains("\"Start job\"", app.Wait("== HomeActivity"));
        }

        /// <summary>Today's ticket of DRIVER1 at Noordveld as a driver (null when there is none).</summary>
        private static JToken Ticket(AppOnDevice app) =>
            app.Api("DRIVER1", HttpMethod.Get, $"api/mobile/transportticket?date={DateTime.Today:yyyy-MM-dd}&companyId={Noordveld}&userType=0");

        /// <summary>
        /// Goes through Ticket, so it needs today's ticket to exist, and then fetches the loads by
        /// that ticket's Id.
        /// </summary>
        private static JArray Loads(AppOnDevice app) => (JArray)app.Api("DRIVER1", HttpMethod.Get, "api/mobile/transportticketregistration/loads/" + Ticket(app)["Id"]);

        /// <summary>Today's ticket with the given registrations (a load of 5.5 pieces, T-100 from WP009), through the server's API.</summary>
        private static void Registrations(AppOnDevice app, params string[] types)
        {
            // The date is sent as midnight today, so the ticket matches the date that Ticket
            // queries.
            var ticket = app.Api("DRIVER1", HttpMethod.Post, "api/mobile/transportticket", new { Date = DateTime.Today.ToString("yyyy-MM-dd'T'00:00:00"), TransportTicketCompanyId = Noordveld, TransportTicketUserType = 0 });
            // Each type becomes the last path segment of a PUT, in the order given and all with
            // the same load body, so StartDay is stored before LoadRegistration.
            foreach (var type in types)
                app.Api("DRIVER1", HttpMethod.Put, "api/mobile/transportticketregistration/" + type,
                    new { TransportTicketId = ticket["Id"], TicketNumber = "T-100", WorkplaceNumber = "WP009", Freight = 12, Quantity = 5.5, QuantityType = 1 });
        }
    }
}
