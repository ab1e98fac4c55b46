/*
 * Calls the web project's SilverlightService, served on port 8082, over a BasicHttpBinding through
 * the generated async client. Completed turns each Async call and its Completed event into one
 * blocking call. Where clauses are built as the dialog builds them and sent as text to
 * GetUserList. The tests check which UserIDs come back, that GetUserModel finds a row by id, and
 * how a clause the server rejects is reported.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using SilverlightProject.SilverlightServiceReference;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The served SilverlightService.svc, called through the generated SilverlightServiceClient.
    /// </summary>
    public class SilverlightServiceTests
    {
        /// <summary>
        /// A new client per test, since xUnit builds one instance per test, so no handler
        /// subscriptions carry over between tests.
        /// </summary>
        private readonly SilverlightServiceClient client = new SilverlightServiceClient(new BasicHttpBinding(),
            new EndpointAddress(Served.Start("007_SilverlightProject/SilverlightProject.Web", 8082) + "SilverlightService.svc"));

        /// <summary>The where clause as UserInfoDialog.Button_Click builds it.</summary>
        private static string Clause(string name, string phone)
        {
            // Starting from 1=1 lets every filter be added with and; with both inputs empty the
            // clause matches all rows.
            string parameter = "1=1";
            // Single quotes are doubled, so O'x becomes '%O''x%' and stays inside the literal.
            if (name.Length > 0) parameter = parameter + " and XingM like '%" + name.Replace("'", "''") + "%'";
            if (phone.Length > 0) parameter = parameter + " and Phone like '%" + phone.Replace("'", "''") + "%'";
            return parameter;
        }

        /// <summary>Starts a call and waits (bounded) for its completed event.</summary>
        private static T Completed<T>(Action<EventHandler<T>> subscribe, Action call) where T : AsyncCompletedEventArgs
        {
            T result = null;
            var done = new ManualResetEvent(false);
            // Subscribed before the call so a quick completion is not missed. Handlers stay on the
            // client, and older ones run again on later completions but only touch their own
            // event, which is already set.
            subscribe((sender, e) => { result = e; done.Set(); });
            call();
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "no completed event");
            return result;
        }

        private int[] UserList(string clause)
        {
            var e = Completed<GetUserListCompletedEventArgs>(h => client.GetUserListCompleted += h, () => client.GetUserListAsync(clause));
            // Sorted, since the order of rows from the service is not asserted.
            return e.Result.Select(u => u.UserID).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void GetUserList_GivesTheRowsTheDialogsClauseMatches()
        {
            Assert.Equal(new[] { 1, 4 }, UserList(Clause("张", "")));
            Assert.Equal(new[] { 1, 3 }, UserList(Clause("", "1380013")));
            Assert.Equal(new[] { 1 }, UserList(Clause("张", "138")));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, UserList("1=1"));
            // Sex and age range, as the dialog adds them.
            Assert.Equal(new[] { 1, 3 }, UserList("1=1 and XingB = '男' and NianL >= '20' and NianL <= '100'"));
        }

        [Fact]
        public void GetUserModel_GivesThatUserAndNullForAnUnknownId()
        {
            var e = Completed<GetUserModelCompletedEventArgs>(h => client.GetUserModelCompleted += h, () => client.GetUserModelAsync("2"));
            Assert.Equal(2, e.Result.UserID);
            Assert.Equal("李四", e.Result.XingM);
            Assert.Equal("13912345678", e.Result.Phone);

            // The id goes in as a parameter: SQL in it is not run.
            foreach (string id in new[] { "99", "2 or 1=1" })
                Assert.Null(Completed<GetUserModelCompletedEventArgs>(h => client.GetUserModelCompleted += h, () => client.GetUserModelAsync(id)).Result);
        }

        [Fact]
        public void GetUserList_ReportsARejectedClauseInCompleted()
        {
            // The clause the dialog built before the space before "and" was put in.
            var e = Completed<GetUserListCompletedEventArgs>(h => client.GetUserListCompleted += h, () => client.GetUserListAsync("1=1and XingM like '%张%'"));
            Assert.IsAssignableFrom<FaultException>(e.Error);
            // The generated args throw on Result when Error is set, wrapping that error in a
            // TargetInvocationException.
            Assert.Throws<TargetInvocationException>(() => e.Result);
        }
    }
}
