/*
 * Checks how the domain classes send requests and route answers into Callback handlers, against a
 * LocalServer that records every request and answers with the status and body a test sets. The
 * constructor points the static API address at that server and signs in with a fixed uid, so every
 * test starts from the same AccessContext. Dispose resets the no-connection handler and stops the
 * server. Each test starts a call, blocks through Wait on a TaskCompletionSource that a handler
 * fills, and then checks the handler results and the recorded requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BrireZo.Mobile.Domain;
using Xunit;

namespace TransportTicketApp.Tests
{
    public class DomainBaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and request
        /// log, and Dispose stops it.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();
        /// <summary>
        /// A fresh id per test, so the request assertions show the value came from this test's
        /// model.
        /// </summary>
        private readonly Guid _companyId = Guid.NewGuid();

        public DomainBaseTests()
        {
            // This address is static, so every domain call goes to this server until a test
            // changes it, as the no-connection test does.
            AldeVia.Api.BrireZo = _server.Url;
            // The uid method sends AccessContext.UId with each request, and the tests read it back
            // as request.UId and expect "ABC".
            AccessContext.AuthMethod = new UidAuthMethod();
            AccessContext.UId = "ABC";
            // The app sets its JSON deserializer at start; RestSharp's own stands in for it here.
            NServiceKitDeserializer.Instance = new RestSharp.Serialization.Json.JsonSerializer();
        }

        [Fact]
        public void Ok_hands_the_answer_to_done()
        {
            var id = Guid.NewGuid();
            // The Guid is built into the answer so the test can check that it survives
            // deserialization into Id.
            _server.Body = "{\"Id\":\"" + id + "\",\"IsStarted\":true}";
            var done = new TaskCompletionSource<TransportTicket>();

            // Only Done is set, so a failing call would leave done unset, and Wait would fail
            // after 10 seconds.
            new TransportTicketDomain().Add(new TransportTicket { TransportTicketCompanyId = _companyId }, new Callback<TransportTicket>().Done(done.SetResult));

            var ticket = Wait(done);
            Assert.Equal(id, ticket.Id);
            Assert.True(ticket.IsStarted);
            var request = _server.Requests.Single();
            // A single tuple comparison checks method, path and uid together, so a failure shows
            // all three.
            Assert.Equal(("POST", "/api/mobile/transportticket", "ABC"), (request.Method, request.PathAndQuery, request.UId));
            Assert.Contains("\"TransportTicketCompanyId\":\"" + _companyId + "\"", request.Body);
        }

        [Fact]
        public void Ok_with_null_gives_done_null_for_the_day_without_a_ticket()
        {
            var done = new TaskCompletionSource<TransportTicket>();

            new TransportTicketDomain().GetByDateAndCompanyId(new DateTime(2025, 5, 1), _companyId, TransportTicketUserType.Standard, new Callback<TransportTicket>().Done(done.SetResult));

            // No body is set, so there is no ticket for that day, and Done must still run, with
            // null.
            Assert.Null(Wait(done));
            // The query expects the date written as yyyy-MM-dd and
            // TransportTicketUserType.Standard sent as 4.
            Assert.Equal($"/api/mobile/transportticket?date=2025-05-01&companyId={_companyId}&userType=4", _server.Requests.Single().PathAndQuery);
        }

        [Fact]
        public void Bad_request_hands_the_validation_result_to_fail_for_post_and_get()
        {
            _server.Status = HttpStatusCode.BadRequest;
            // Two messages for the same member let the test check both the order of
            // ValidationResult and the first-wins rule of FlattenErrors.
            _server.Body = "{\"ValidationResult\":[{\"Message\":\"Unknown code\",\"SourceMemberNames\":[\"LoginCode\"]},{\"Message\":\"Too short\",\"SourceMemberNames\":[\"LoginCode\"]}]}";
            var post = new TaskCompletionSource<ODataResult<TransportTicketUser>>();
            var get = new TaskCompletionSource<ODataResult<TransportTicket>>();

            // The same 400 answer serves this POST and the GET below, to show that both paths hand
            // the parsed ODataResult to Fail.
            new TransportTicketUserDomain().ValidateLoginCode(new UidLoginVm { LoginCode = "X" }, new Callback<TransportTicketUser>().Fail((status, result) => post.SetResult(result)));
            new TransportTicketDomain().GetByDateAndCompanyId(DateTime.Today, _companyId, TransportTicketUserType.Driver, new Callback<TransportTicket>().Fail((status, result) => get.SetResult(result)));

            foreach (var result in new[] { Wait(post).ValidationResult, Wait(get).ValidationResult })
            {
                Assert.Equal(new[] { "Unknown code", "Too short" }, result.Select(r => r.Message));
                Assert.Equal("LoginCode", result.First().SourceMemberNames.Single());
                // Of two messages for one field, the first is kept.
                Assert.Equal(new Dictionary<string, string> { ["LoginCode"] = "Unknown code" }, result.FlattenErrors());
            }
        }

        [Fact]
        public void Calls_for_the_worker_answer_null_once_and_send_nothing_while_no_one_is_signed_in()
        {
            // With no UserId, each static call below is expected to answer at once without a
            // request. The two lookups give null and SaveClocking gives false.
            AccessContext.UserId = null;
            var answers = new List<object>();

            MobileClockingMenuDomain.GetById(folder => answers.Add(folder), Guid.NewGuid());
            MobileClocking.Domain.MobileClockingDeviceDomain.GetConfirmationInfo(info => answers.Add(info), Guid.NewGuid(), null, new List<Guid>(), null, null);
            MobileClocking.Domain.MobileClockingDeviceDomain.SaveClocking(saved => answers.Add(saved), new MobileClocking.Domain.MobileClockingContainer());

            // These calls answer through callbacks and not tasks, so a fixed pause gives a late
            // extra answer or request time to show up before the checks.
            Thread.Sleep(1000);
            Assert.Equal(new object[] { null, null, false }, answers);
            Assert.Empty(_server.Requests);
        }

        [Fact]
        public void Reauthentication_needs_no_listener_and_a_filter_takes_over_the_sort_column()
        {
            // Nothing is subscribed, so the test passes as long as this does not throw.
            AccessContext.ReAuthenticated();

            var filter = new AldeVia.Mobile.Domain.PagingFilter { SortString = "Name" };
            // UpdateFilter takes the sort from the other filter, and SortAscending false adds
            // DESC, giving "Distance DESC".
            filter.UpdateFilter(new AldeVia.Mobile.Domain.PagingFilter { SortString = "Distance", SortAscending = false });
            Assert.Equal("Distance DESC", filter.SortColumn);
        }

        [Fact]
        public void Other_status_goes_to_error_then_finally()
        {
            // A 500 is neither a success, a 400 nor a 404, so only Error should run, followed by
            // Finally.
            _server.Status = HttpStatusCode.InternalServerError;
            var calls = new List<string>();
            var ended = new TaskCompletionSource<bool>();

            // Finally signals the end, so once Wait returns, calls holds every handler that ran.
            new TransportTicketCompanyDomain().GetCompanies(new Callback<List<TransportTicketCompany>>()
                .Done(companies => calls.Add("done"))
                .Fail((status, result) => calls.Add("fail"))
                .Error((status, actionId) => calls.Add("error " + (int)status))
                .Finally(() => ended.SetResult(true)));

            Wait(ended);
            Assert.Equal(new[] { "error 500" }, calls);
        }

        [Fact]
        public void Not_found_is_sent_once_more_by_the_default_error_handler()
        {
            // On a 404 the default error handler sends the request once more, and Error runs for
            // each answer, so the second run completes the source.
            _server.Status = HttpStatusCode.NotFound;
            var errors = 0;
            var second = new TaskCompletionSource<bool>();

            new TransportTicketUserDomain().Ping(new Callback<string>().Error((status, actionId) =>
            {
                // Interlocked, because the two answers may arrive on different threads.
                if (Interlocked.Increment(ref errors) == 2) second.SetResult(true);
            }));

            Wait(second);
            // A short pause, so a third send, if there were one, would show in the request count.
            Thread.Sleep(300);
            Assert.Equal(2, _server.Requests.Count);
        }

        [Fact]
        public void No_answer_goes_to_the_no_connection_handler_alone()
        {
            // Nothing listens on this port, so the request gets no answer at all.
            AldeVia.Api.BrireZo = $"http://127.0.0.1:{LocalServer.FreePort()}/";
            var noConnection = new TaskCompletionSource<bool>();
            // Set on the static context; Dispose puts back an empty handler so later tests are not
            // affected.
            AccessContext.NoConnectionHandler = () => noConnection.TrySetResult(true);
            var called = false;

            // Every handler sets the flag, so if it stays false the no-connection handler was the
            // only one called.
            new TransportTicketUserDomain().Ping(new Callback<string>().Done(s => called = true).Error((s, i) => called = true).Finally(() => called = true));

            Wait(noConnection);
            Assert.False(called);
        }

        private static T Wait<T>(TaskCompletionSource<T> source)
        {
            // The ten-second cap keeps a missing handler call from hanging the run, and the
            // message names the cause.
            Assert.True(source.Task.Wait(10000), "no answer within 10 s");
            return source.Task.Result;
        }

        public void Dispose()
        {
            AccessContext.NoConnectionHandler = () => { };
            _server.Dispose();
        }
    }
}
