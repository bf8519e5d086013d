using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DraraVan.Connectors;
using DraraVan.Utilities;
using SharePointStub;
using Xunit;

namespace Elnerex.Tests.P025
{
    /// <summary>The connector library's jobs, each against a fresh SharePoint stand-in on 127.0.0.1.</summary>
    public class SharePointJobTests : IDisposable
    {
        class Reporter : IActivityReporter { public string Message { get; set; } public void AddStep(string message) { } }

        readonly SharePointServer _server;
        readonly Site _site;

        public SharePointJobTests()
        {
            _server = new SharePointServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml"), 0);
            _server.Start();
            _site = new Site(new Reporter(), new Uri(_server.Url));
        }

        public void Dispose() { _server.Dispose(); }

        /// <summary>Starts an asynchronous call and waits for the completed event it hooks.</summary>
        static void Run(Action<BaseConnector.DraraVanSharePointCallback> hook, Func<bool> start)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            hook(sender => done.Set());
            Assert.True(start());
            Assert.True(done.WaitOne(20000), "the call did not complete");
        }

        List ReadList(string title, bool recursive = false)
        {
            Run(h => _site.GetListsCompleted += h, () => _site.GetLists());
            List list = _site.Lists.Single(l => l.DisplayName == title);
            Run(h => list.ReadCompleted += h, () => list.Read(recursive));
            Assert.True(list.Success, list.Message);
            return list;
        }

        [Fact]
        public void ConnectToSite_ReadsTitleAndLists()
        {
            Run(h => _site.TestConnectionCompleted += h, () => _site.TestConnection(null));
            Assert.True(_site.Success && _site.IsAuthorized);
            Assert.Equal("Team Site", _site.DisplayName);

            Run(h => _site.GetListsCompleted += h, () => _site.GetLists());
            Assert.Equal(List.ListTypes.Tasks, _site.Lists.Single(l => l.DisplayName == "Tasks").ListType);
            Assert.Equal(List.ListTypes.Images, _site.Lists.Single(l => l.DisplayName == "Pictures").ListType);
        }

        [Fact]
        public void ConnectToWrongAddress_Fails()
        {
            Site wrong = new Site(new Reporter(), new Uri("http://127.0.0.1:1/"));
            Run(h => wrong.TestConnectionCompleted += h, () => wrong.TestConnection(null));
            Assert.False(wrong.Success);
            Assert.NotEqual("", wrong.Message);
        }

        [Fact]
        public void ReadList_GivesItemsSchemaAndViews()
        {
            List tasks = ReadList("Tasks");
            Assert.Equal(new[] { "Write the report", "Book the venue", "Send invitations" }, tasks.Items.Select(i => i.DisplayName));
            Assert.Equal("All Tasks", tasks.DefaultView.DisplayName);
            Assert.Equal(2, tasks.Views.Count);
            Assert.Contains("Completed", ((DraraVan.Columns.Choice)tasks.Schema["Status"]).Choices);
            Assert.Equal("Jane Doe", tasks.Items[0].CreatedBy);
        }

        [Fact]
        public void RunQuery_FiltersItemsOnTheServer()
        {
            List tasks = ReadList("Tasks");
            Query query = new Query();
            query.AddPredicate(Query.Conjunctions.Begin, new Predicate(tasks.Schema["AssignedTo"], Predicate.Comparisons.Equals, "Jane Doe"));
            query.AddPredicate(Query.Conjunctions.And, new Predicate(tasks.Schema["Status"], Predicate.Comparisons.NotEquals, "Completed"));
            Run(h => tasks.ReadCompleted += h, () => tasks.Read(query));
            Assert.Equal("Write the report", Assert.Single(tasks.Items).DisplayName);
        }

        [Fact]
        public void RunQueryBeforeTheViewsAreRead_ReadsTheItems()
        {
            Run(h => _site.GetListsCompleted += h, () => _site.GetLists());
            List tasks = _site.Lists.Single(l => l.DisplayName == "Tasks");
            Query query = new Query();
            query.AddPredicate(Query.Conjunctions.Begin, new Predicate("Status", "Choice", Predicate.Comparisons.Equals, "Completed"));
            Run(h => tasks.ReadCompleted += h, () => tasks.Read(query));
            Assert.True(tasks.Success, tasks.Message);
            Assert.Equal("Send invitations", Assert.Single(tasks.Items).DisplayName);
        }

        [Fact]
        public void TaskItem_BecomesTaskData()
        {
            Assert.IsType<DraraVan.Data.TaskData>(DraraVan.Data.Factory.ToClass(ReadList("Tasks").Items[0]));
        }

        [Fact]
        public void AmalgamOfTwoSitesOnOneHost_GetsTheListsOfEach()
        {
            Site projects = new Site(new Reporter(), new Uri(_server.Url + "projects/"));
            Amalgam amalgam = new Amalgam();
            amalgam.Add(_site);
            amalgam.Add(projects);
            Run(h => amalgam.TestConnectionsCompleted += h, () => amalgam.TestConnections());
            Run(h => amalgam.GetListsCompleted += h, () => amalgam.GetLists());
            Assert.Equal("Milestones", Assert.Single(projects.Lists).DisplayName);
        }

        [Fact]
        public void Search_FindsItemsByKeyword()
        {
            Search search = new Search(new Reporter(), BaseConnector.LoginTypes.Unknown, new Uri(_server.Url));
            Run(h => search.GetSearchMetaDataCompleted += h, () => search.GetSearchMetaData());
            Query query = new Query();
            query.AddKeywords("venue");
            Run(h => search.QueryCompleted += h, () => search.Query(query));
            QueryResultItem hit = Assert.Single(search.QueryResultItems);
            Assert.Equal("Book the venue", hit.DisplayName);
            Assert.Equal(Query.ContentTypes.Task, hit.ContentType);
        }

        [Fact]
        public void SearchTwice_GivesOnlyTheLatestResults()
        {
            Search search = new Search(new Reporter(), BaseConnector.LoginTypes.Unknown, new Uri(_server.Url));
            Run(h => search.GetSearchMetaDataCompleted += h, () => search.GetSearchMetaData());
            Query first = new Query();
            first.AddKeywords("venue");
            Run(h => search.QueryCompleted += h, () => search.Query(first));
            Query second = new Query();
            second.AddKeywords("report");
            Run(h => search.QueryCompleted += h, () => search.Query(second));
            Assert.Equal("Write the report", Assert.Single(search.QueryResultItems).DisplayName);
        }

        [Fact]
        public void ReadSubItemsTwice_GivesTheFolderFilesOnce()
        {
            List documents = ReadList("Shared Documents");
            Item plans = documents.Items.Single(i => i.DisplayName == "Plans");
            Run(h => plans.ReadSubItemsCompleted += h, () => plans.ReadSubItems());
            Run(h => plans.ReadSubItemsCompleted += h, () => plans.ReadSubItems());
            Assert.Equal("budget.txt", Assert.Single(plans.SubItems).FileName);
        }

        [Fact]
        public void AddAndUpdateItem_ChangesTheServer()
        {
            List tasks = ReadList("Tasks");
            ManualResetEvent created = new ManualResetEvent(false);
            tasks.CreateItemCompleted += (sender, item) => created.Set();
            tasks.CreateItem(false, null, new SortedList<string, object> { { "Title", "Order chairs & tables" }, { "Status", "Not Started" } });
            Assert.True(created.WaitOne(20000));

            Item first = tasks.Items[0];
            Run(h => first.UpdateItemCompleted += h, () => first.Write(null, new SortedList<string, object> { { "Status", "Completed" } }));

            Run(h => tasks.ReadCompleted += h, () => tasks.Read(false));
            Assert.Equal("Completed", tasks.Items[0].GetAttributeValue("Status"));
            Assert.Equal("Not Started", tasks.Items.Single(i => i.DisplayName == "Order chairs & tables").GetAttributeValue("Status"));
        }

        [Fact]
        public void UpdateItemWithMarkupCharacters_KeepsTheText()
        {
            List tasks = ReadList("Tasks");
            Item first = tasks.Items[0];
            Run(h => first.UpdateItemCompleted += h, () => first.Write(null, new SortedList<string, object> { { "Title", "Report <draft> & notes" } }));
            Assert.Equal("Report <draft> & notes", ReadList("Tasks").Items[0].DisplayName);
        }

        [Fact]
        public void ReadImagesAndDocument_DownloadsTheFiles()
        {
            List pictures = ReadList("Pictures", true);
            string dir = Path.Combine(Path.GetTempPath(), "p025_" + Guid.NewGuid().ToString("N"));
            Imaging imaging = new Imaging(new Reporter(), pictures);
            Run(h => imaging.DownloadCompleted += h, () => imaging.DownloadImages(dir));
            // the library writes Windows paths; with MONO_IOMAP=all they are real folders
            Assert.True(File.Exists(dir + @"\Pictures\Trip\beach.png") && File.Exists(dir + @"\Pictures\Trip\hills.png"));

            List documents = ReadList("Shared Documents", true);
            Item agenda = documents.Items.Single(i => i.FileName == "agenda.txt");
            Assert.StartsWith("1. Welcome", new WebClient().DownloadString(agenda.FileUri));
        }

        [Fact]
        public void DownloadImagesWithFilters_SkipsOtherFilesInFolders()
        {
            List pictures = ReadList("Pictures", true);
            string dir = Path.Combine(Path.GetTempPath(), "p025_" + Guid.NewGuid().ToString("N"));
            Imaging imaging = new Imaging(new Reporter(), pictures);
            imaging.Filters = new List<string> { ".jpg" };
            Run(h => imaging.DownloadCompleted += h, () => imaging.DownloadImages(dir));
            Assert.False(File.Exists(dir + @"\Pictures\Trip\beach.png"));
        }
    }
}
