using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;
using Assignation = Quaretix.InShop.BusinessLayer.UserRequestAssignation.EnumAssignationType;
using Reaction = Quaretix.InShop.BusinessLayer.UserRequestReaction.EnumReactionType;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// User requests on the stand-in: saving and loading, workflow with its change log, assignations, links,
    /// reactions, notification records, last changes and the typed collections.
    /// </summary>
    public class UserRequestTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public UserRequestTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
            _Core.UserSession.UserAccount = NewAccount();
        }

        private int Insert(string sql, params SqlParameter[] pars)
        {
            return Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text, sql + "; SELECT SCOPE_IDENTITY()", pars));
        }

        private void Exec(string sql, params SqlParameter[] pars)
        {
            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql, pars);
        }

        private Account NewAccount()
        {
            return new Account(_Core, Insert("INSERT INTO Account (strCompanyID) VALUES (NULL)"));
        }

        private Order NewOrder(string externalID)
        {
            Order order = new Order(_Core, externalID, 0, false);
            order.Save();
            return order;
        }

        private UserRequest NewRequest()
        {
            UserRequest r = new UserRequest(_Core);
            r.Title = "Vadné zboží";
            r.Save();
            return r;
        }

        private static DateTime Day(int day)
        {
            return new DateTime(2024, 3, day, 10, 0, 0);
        }

        [Fact]
        public void RequestIsSavedWithItsHoldersAndLoadedBackWithReferencesAndLanguage()
        {
            Insert("INSERT INTO Language (strCode) VALUES (N'cs')");
            Account manager = NewAccount();
            AccountGroup department = new AccountGroup(_Core, Insert("INSERT INTO AccountGroup DEFAULT VALUES"));
            Order order = NewOrder("ORD-J1");

            UserRequest r = new UserRequest(_Core, manager);
            r.Title = "Vadné zboží";
            r.RequestType = UserRequest.EnumRequestType.COMPLAINT;
            r.Priority = UserRequest.EnumRequestPriority.HIGH;
            r.Language = _Core.GetLanguage("cs");
            r.AssignedAccountGroup = department;
            r.Group = new GenericGroup(_Core);
            r.Order = order;
            r.AddAssignation(manager, Assignation.CURRENT_MANAGER);
            r.Save();

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.Equal("Vadné zboží", loaded.Title);
            Assert.Equal(UserRequest.EnumRequestType.COMPLAINT, loaded.RequestType);
            Assert.Equal(UserRequest.EnumRequestPriority.HIGH, loaded.Priority);
            Assert.Equal(_Core.UserSession.IDAccount, loaded.Account.IDAccount);
            Assert.Equal(manager.IDAccount, loaded.AssignedToAccount.IDAccount);
            Assert.Equal(department.IDAccountGroup, loaded.AssignedAccountGroup.IDAccountGroup);
            Assert.Equal(r.Group.IDGenericGroup, loaded.Group.IDGenericGroup);
            Assert.Equal(order.IDOrder, loaded.Order.IDOrder);
            Assert.Equal(EnumPersonalDataHolderType.USERREQUEST, loaded.PersonalDataHolder.HolderType);
            Assert.NotNull(loaded.Address);
            Assert.Equal("cs", loaded.LangCode);
            Assert.Equal("cs", loaded.Language.Code);
            Assert.Equal(ISObjectTypeEnum.USERREQUEST, (ISObjectTypeEnum)loaded.ISObject.IDISObjectType);
            Assert.True(loaded.CreatedOn > DateTime.Now.AddMinutes(-5));
            Assert.Single(loaded.ForISObjects.GetItems());
            Assert.Single(loaded.Assignations.GetItems());
            Assert.Null(new UserRequest(_Core).Language);
        }

        [Fact]
        public void UserEmailIsTheEmailOfTheRequestAddress()
        {
            UserRequest r = new UserRequest(_Core);
            r.UserEmail = "jan@shop.cz";
            r.Save();

            Address address = new UserRequest(_Core, r.IDUserRequest).Address;
            Assert.Equal("jan@shop.cz", address.Email);
        }

        [Fact]
        public void WorkflowChangesWriteOneLogEntryEach()
        {
            Currency czk = new Currency(_Core, Insert("INSERT INTO Currencies (strCode) VALUES (N'CZK')"));
            UserRequest r = NewRequest();
            r.RequestState = UserRequest.EnumRequestState.PROCESSING;
            r.Save();

            r = new UserRequest(_Core, r.IDUserRequest);
            r.Currency = czk;
            r.FinalTerm = DateTime.Now.AddDays(5).AddHours(1);
            r.PostponedTo = new DateTime(2024, 5, 10);
            r.RequestState = UserRequest.EnumRequestState.POSTPONED;
            r.SolutionMethod = UserRequest.EnumSolutionMethod.REPAIR;
            r.ApprovalStatus = UserRequest.EnumApprovalStatus.APPROVED;
            r.InTermStatus = UserRequest.EnumIntermStatus.OUTOFTERM1;
            r.RefundSum = 100;
            r.IsClosed = true;
            r.Confirmed = true;
            r.Save();

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.Equal(UserRequest.EnumRequestState.POSTPONED, loaded.RequestState);
            Assert.Equal(100, loaded.RefundSum);
            Assert.True(loaded.IsClosed && loaded.Confirmed && loaded.WasClosed);
            Assert.True(loaded.ClosedOn > DateTime.Now.AddMinutes(-5));
            Assert.True(loaded.ConfirmedOn > DateTime.Now.AddMinutes(-5));
            ObjectLogCollection log = loaded.AllChangeLog;
            Assert.Equal(new[] { "RequestStateUpdated", "RequestPostponed", "SolutionMethodSet", "RequestApproved", "RequestOutOfTerm1", "RefundSumSet", "RequestClosed", "RequestConfirmed" },
                Enumerable.Range(0, log.Count).Select(i => log[i].TemplateKey));
            Assert.Equal("INSERTED;PROCESSING", log[0].AddInfo);
            Assert.Equal("10.05.2024", log[1].AddInfo);
            Assert.Equal("OUTOFTERM1;5", log[4].AddInfo);
            Assert.Equal(czk.FormatPrice(100), log[5].AddInfo);
            Assert.Equal(EnumLogRecordType.REFUNDSUMCHANGE, log[5].RecordType);
            Assert.Equal(7, loaded.StateChangeLog.Count);
            Assert.Equal(0, loaded.ContentChangeLog.Count);

            loaded.ApprovalStatus = UserRequest.EnumApprovalStatus.DECLINED;
            loaded.IsClosed = false;
            Assert.True(loaded.WasClosed);
            loaded.Save();
            log = new UserRequest(_Core, r.IDUserRequest).AllChangeLog;
            Assert.Equal("RequestApprovalStatusUpdated", log[8].TemplateKey);
            Assert.Equal("APPROVED;DECLINED", log[8].AddInfo);
            Assert.Equal("RequestOpened", log[9].TemplateKey);
        }

        [Fact]
        public void ANewRequestLogsOnlyClosingAndTheRefundSum()
        {
            _Core.PriceModule.ActiveCurrency = new Currency(_Core, Insert("INSERT INTO Currencies (strCode) VALUES (N'EUR')"));
            UserRequest r = new UserRequest(_Core);
            r.RequestState = UserRequest.EnumRequestState.PROCESSING;
            r.ApprovalStatus = UserRequest.EnumApprovalStatus.APPROVED;
            r.RefundSum = 5;
            r.IsClosed = true;
            r.Save();

            ObjectLogCollection log = new UserRequest(_Core, r.IDUserRequest).AllChangeLog;
            Assert.Equal(2, log.Count);
            Assert.Equal("RefundSumSet", log[0].TemplateKey);
            Assert.EndsWith("EUR", log[0].AddInfo);
            Assert.Equal("RequestClosed", log[1].TemplateKey);
            Assert.Null(NewRequest().AllChangeLog);
        }
    }
}
