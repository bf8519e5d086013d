using System.Collections.Generic;
using System.Linq;
using Elnerex.Wildcat.RestClient.Cohuman;
using Elnerex.Wildcat.RestClient.Mft;
using Elnerex.Wildcat.RestClient.WildcatRest;
using Xunit;

namespace Elnerex.Tests.P017
{
    [Collection("P017")]
    public class CohumanMftTests
    {
        private readonly RestClientFixture _f;
        private readonly CohumanRestClient _cohuman = CohumanRestClient.GetRestClient();

        public CohumanMftTests(RestClientFixture fixture)
        {
            _f = fixture;
            var session = _f.SignIn();
            _f.OnUi(() =>
            {
                _cohuman.Initialize(_f.Server.BaseUrl);
                _cohuman.AddCustomHeader("mjSessionId", session.MjSessionId);
                return true;
            });
        }

        [Fact]
        public void CohumanUserProjectsAndTasksAreReadCreatedUpdatedCommentedAndInvited()
        {
            var me = _f.Send(_cohuman, cb => new GetCurrentUserRequest(cb)).Get<GetCurrentUserResponseData>();
            Assert.Equal(UserRole.Pro, me.CurrentUser.Role);
            Assert.Equal("Ann", me.Others.Single().Name);
            var project = _f.Send(_cohuman, cb => new GetProjectsRequest(cb)).Get<GetProjectsRequestResults>().OtherProjects.First();

            var task = _f.Send(_cohuman, cb =>
            {
                var create = new CreateTaskRequest("Draft", cb);
                create.AddProjectId(project.Id);
                return create;
            }).Get<CohumanTaskExtendedData>();
            Assert.Equal("Launch", task.Project.Name);

            var updated = _f.Send(_cohuman, cb =>
            {
                var update = new UpdateTaskRequest(task.Id, cb);
                update.AddName("Final draft");
                update.AddProgress(50);
                return update;
            }).Get<CohumanTaskExtendedData>();
            Assert.Equal(50, updated.Progress);
            Assert.Equal("a b", _f.Send(_cohuman, cb => new CreateTaskCommentRequest(task.Id, "a b", cb)).Get<CohumanTaskCommentData>().Text);

            var active = _f.Send(_cohuman, cb =>
            {
                var query = new GetTasksRequest(cb);
                query.AddStates(TaskState.Active, TaskState.Proposed);
                return query;
            }).Get<List<CohumanTaskData>>();
            Assert.Equal("Final draft", active.Single(t => t.Id == task.Id).Name);

            var invited = _f.Send(_cohuman, cb => new CreateInvitationsRequest(new[] { "bob@example.org", "nobody" }, "Welcome", cb)).Get<CohumanInvitationResults>();
            Assert.Equal("bob@example.org", invited.Invitees.Single().Email);
            Assert.Equal(new[] { "nobody" }, invited.InvalidEmails);
        }

        [Fact]
        public void MissingCohumanTaskGivesTheServiceError()
        {
            var missing = _f.Send(_cohuman, cb => new GetTaskRequest(999, cb));
            Assert.Equal("COHUMAN_ERROR", missing.Error.ErrorType);
            Assert.Equal(404, missing.Error.RestErrorCode);
        }

        [Fact]
        public void MftCatalogueListsCategoriesAndTheirMaps()
        {
            var mft = MftClient.GetRestClient();
            _f.OnUi(() => { mft.Initialize(_f.Server.BaseUrl); return true; });
            var top = _f.Send(mft, cb => new GetMftItemsRequest(null, "en", cb)).Get<GetMftItemsResuls>();
            var category = top.Categories.Single();
            Assert.Equal("icons/business.png", category.IconUrl);
            var map = _f.Send(mft, cb => new GetMftItemsRequest(category.ItemRef, "en", cb)).Get<GetMftItemsResuls>().Maps.Single();
            Assert.Equal("4.5", map.Rating);
            Assert.Equal("thumbs/swot.png", map.IconUrl);
        }
    }
}
