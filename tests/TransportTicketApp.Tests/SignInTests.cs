/*
 * Drives the sign-in flow: checking a login code against the server, choosing the user, company
 * and user type, and the home tiles and dialogs that follow. Tests that need a ticket create it
 * first through AddTicket and then use app.SignIn. The others type codes into txtLoginCode and
 * confirm each step in order, and some inspect the stored codes with LoginCodeDa afterwards.
 */
using System;
using System.Linq;
using System.Net.Http;
using TransportTicketApp.Domain;
using Xunit;

namespace TransportTicketApp.Tests
{
    /// <summary>Jobs 3-6: the login code, the user, the company and user type, and the home tiles.</summary>
    public class SignInTests
    {
        /// <summary>
        /// Company id used for every ticket that AddTicket creates.
        /// </summary>
        private const string Heathland = "c0000000-0000-4000-8000-000000000003";

        [Fact]
        public void AGoodCodeIsStoredAndLeadsToTheUserChoice()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode driver1", "tap btnCheckLoginCode");
            app.Wait("btnConfirmUser");
            Assert.Contains("{*\"Peeters Transport\"}", app.Line("ddlUsers"));
            // The code was typed as "driver1" but is stored as "DRIVER1", so codes are stored in
            // upper case.
            Assert.Equal(new[] { "DRIVER1" }, new LoginCodeDa().Get().Select(c => c.Code));
        }

        [Fact]
        public void AnUnknownCodeShowsTheServersMessageOnTheField()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode NOBODY", "tap btnCheckLoginCode");
            Assert.Contains("[error: This login code is unknown.]", app.Line("txtLoginCode"));
            // A rejected code must not reach the storage.
            Assert.Empty(new LoginCodeDa().Get());
        }

        [Fact]
        public void ALaunchLinkFillsInTheCode()
        {
            // The LoginCode query value of the launch link must end up in the code field.
            using var app = new AppOnDevice(launchUri: "transportticketapp://login?LoginCode=MULTI1");
            app.Wait("txtLoginCode");
            Assert.Contains("\"MULTI1\"", app.Line("txtLoginCode"));
        }

        [Fact]
        public void TheUserIsChosenFromAllStoredCodesAndSignsInWithItsCode()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode DRIVER1", "tap btnCheckLoginCode");
            app.Wait("btnRescan");
            app.Do("tap btnRescan", "type txtLoginCode MULTI1", "tap btnCheckLoginCode");
            app.Wait("btnConfirmUser");
            // After a rescan, the user list offers one entry for each stored code, not only the
            // last one.
            Assert.Contains("{\"Peeters Transport\" | *\"Claes Earthworks\"}", app.Line("ddlUsers"));
            app.Do("tap btnConfirmUser");
            app.Wait("btnConfirmCompany");
            // Confirming the user opens the company choice for that user.
            Assert.Contains("{*\"Riverside Infra\" | \"Heathland Concrete\"}", app.Line("ddlCompanies"));
        }

        [Fact]
        public void AStoredCodeIsNotStoredTwice()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode DRIVER1", "tap btnCheckLoginCode");
            app.Wait("btnRescan");
            // The lower-case rescan of a stored code is matched against it, so the list keeps a
            // single user and the storage a single code.
            app.Do("tap btnRescan", "type txtLoginCode driver1", "tap btnCheckLoginCode");
            app.Wait("btnConfirmUser");
            Assert.Contains("{*\"Peeters Transport\"}", app.Line("ddlUsers"));
            Assert.Single(new LoginCodeDa().Get());
        }

        [Fact]
        public void CompanyAndTranslatedUserTypeLeadHome()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode MULTI1", "tap btnCheckLoginCode");
            app.Wait("btnConfirmUser");
            app.Do("tap btnConfirmUser");
            app.Wait("btnConfirmCompany");
            app.Do("select ddlCompanies 1", "tap btnConfirmCompany");
            app.Wait("btnConfirmUserType");
            // The user types are shown translated, and the second one (index 1) is taken.
            Assert.Contains("{*\"Standard\" | \"Competition company\"}", app.Line("ddlUserTypes"));
            app.Do("select ddlUserTypes 1", "tap btnConfirmUserType");
            var screen = app.Wait("Start day");
            Assert.Contains("== HomeActivity", screen);
            // Choosing the second user type must lead to a home screen without the options button.
            Assert.DoesNotContain("#btnOptions", screen);
        }

        [Fact]
        public void AUserWithNoCompaniesCannotConfirm()
        {
            using var app = new AppOnDevice();
            app.Wait("txtLoginCode");
            app.Do("type txtLoginCode NOCOMP1", "tap btnCheckLoginCode");
            app.Wait("btnConfirmUser");
            app.Do("tap btnConfirmUser");
            app.Wait("[error: No company is linked to this user.]");
            // With no company to choose, the confirm button must stay disabled.
            Assert.Contains("[disabled]", app.Line("btnConfirmCompany"));
        }

        [Fact]
        public void ADriverWithoutATicketGetsStartDayAndDefectAndCanCallTheOffice()
        {
            using var app = new AppOnDevice();
            app.SignIn("DRIVER1");
            var screen = app.Wait("Defect");
            Assert.Contains("\"Start day\"", screen);
            app.Do("tap btnOptions", "menu call_office");
            // The options menu's call entry must hand the office's number to a dial intent outside
            // the app.
            Assert.Contains("started outside: android.intent.action.DIAL tel:+32 50 00 00 01", app.Screen);
        }

        [Fact]
        public void AStartedDayOfANonDriverShowsTheJobTiles()
        {
            using var app = new AppOnDevice();
            AddTicket(app, "MACHINE1", "StartDay");
            app.SignIn("MACHINE1");
            var screen = app.Wait("End day");
            Assert.Contains("\"Start job\"", screen);
            Assert.Contains("\"Stop job\"", screen);
            // Once the day is started, the job tiles replace the Start day and Defect tiles.
            Assert.DoesNotContain("Start day", screen);
            Assert.DoesNotContain("Defect", screen);
        }

        [Fact]
        public void AFinishedDayOfANonDriverShowsTheDayFinishedDialog()
        {
            using var app = new AppOnDevice();
            AddTicket(app, "MACHINE1", "StartDay", "LastRegistration");
            app.SignIn("MACHINE1");
            app.Wait("-- dialog \"Day finished\"");
            // StartDay followed by LastRegistration finishes the day; dismissing the dialog
            // returns to the company choice.
            Assert.Contains("#btnConfirmCompany", app.Do("dialog OK"));
        }

        /// <summary>Today's ticket of the user at Heathland Concrete, with the given registrations, through the server's API.</summary>
        private static void AddTicket(AppOnDevice app, string loginCode, params string[] registrations)
        {
            // The date is written with a literal midnight time, the same shape as the "s" format
            // of DateTime.Today.
            var ticket = app.Api(loginCode, HttpMethod.Post, "api/mobile/transportticket", new { Date = DateTime.Today.ToString("yyyy-MM-dd'T'00:00:00"), TransportTicketCompanyId = Heathland, TransportTicketUserType = 1 });
            // Each registration goes out in the given order with the same body; the pause fields
            // are sent with every type, StartDay included.
            foreach (var type in registrations)
                app.Api(loginCode, HttpMethod.Put, "api/mobile/transportticketregistration/" + type, new { TransportTicketId = ticket["Id"], PauseEnabled = true, Pause = "00:30:00" });
        }
    }
}
