/*
 * Drives UserRequest and its related objects against the database: objects are saved through the
 * business layer and then loaded again by ID, so the asserts see what was stored and what was
 * filled in on save or load. The session user is always a fresh account, which becomes the author
 * of the requests and reactions created. Timestamps, document rows and cleared holders are forced
 * in by SQL so derived values, such as the last change or assignment times, can be checked against
 * known days.
 */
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
        /// <summary>
        /// A new core for each test; rows stay in the class's shared database.
        /// </summary>
        private readonly BusinessCore _Core;

        public UserRequestTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
            // The session account is taken as the author, as the loaded Account and the close
            // reason's AuthorAccount show.
            _Core.UserSession.UserAccount = NewAccount();
        }

        /// <summary>
        /// Appending SCOPE_IDENTITY() makes the same batch return the new row's identity.
        /// </summary>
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
            // An account row whose only value is a NULL company ID is enough to get an identity.
            return new Account(_Core, Insert("INSERT INTO Account (strCompanyID) VALUES (NULL)"));
        }

        private Order NewOrder(string externalID)
        {
            Order order = new Order(_Core, externalID, 0, false);
            // Saved first so that the order exists before a request links to it.
            order.Save();
            return order;
        }

        /// <summary>
        /// A titled, saved request used as the starting point in several tests.
        /// </summary>
        private UserRequest NewRequest()
        {
            UserRequest r = new UserRequest(_Core);
            r.Title = "Vadné zboží";
            r.Save();
            return r;
        }

        /// <summary>
        /// Fixed times at 10:00 on day n of one month, so that derived times compare exactly; for
        /// example Day(5) is later than Day(4).
        /// </summary>
        private static DateTime Day(int day)
        {
            return new DateTime(2024, 3, day, 10, 0, 0);
        }

        [Fact]
        public void RequestIsSavedWithItsHoldersAndLoadedBackWithReferencesAndLanguage()
        {
            // Creates the cs language so that GetLanguage can find it.
            ShopRows.Language(_Core, "cs");
            Account manager = NewAccount();
            AccountGroup department = new AccountGroup(_Core, Insert("INSERT INTO AccountGroup DEFAULT VALUES"));
            Order order = NewOrder("ORD-J1");

            UserRequest r = new UserRequest(_Core, manager);
            r.Title = "Vadné zboží";
            r.RequestType = UserRequest.EnumRequestType.COMPLAINT;
            r.Priority = UserRequest.EnumRequestPriority.HIGH;
            r.Language = _Core.GetLanguage("cs");
            r.AssignedAccountGroup = department;
            // The unsaved group is stored with the request, since the loaded Group has the same
            // ID.
            r.Group = new GenericGroup(_Core);
            r.Order = order;
            r.AddAssignation(manager, Assignation.CURRENT_MANAGER);
            r.Save();

            // Loading fills in a personal data holder of the request type, an address, the
            // language code, the ISObject type and a recent creation time.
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
            // A new request without a language reads Language as null.
            Assert.Null(new UserRequest(_Core).Language);
        }

        [Fact]
        public void UserEmailIsTheEmailOfTheRequestAddress()
        {
            UserRequest r = new UserRequest(_Core);
            // The email is kept on the request's Address and read back from there.
            r.UserEmail = "jan@shop.cz";
            r.Save();

            Address address = new UserRequest(_Core, r.IDUserRequest).Address;
            Assert.Equal("jan@shop.cz", address.Email);
        }

        [Fact]
        public void WorkflowChangesWriteOneLogEntryEach()
        {
            Currency czk = new Currency(_Core, Insert("INSERT INTO Currency (strCode) VALUES (N'CZK')"));
            UserRequest r = NewRequest();
            // Moving from the inserted state to PROCESSING writes the first entry,
            // "INSERTED;PROCESSING".
            r.RequestState = UserRequest.EnumRequestState.PROCESSING;
            r.Save();

            r = new UserRequest(_Core, r.IDUserRequest);
            r.Currency = czk;
            // A final term five days and an hour ahead supplies the 5 in the out-of-term entry.
            r.FinalTerm = DateTime.Now.AddDays(5).AddHours(1);
            r.PostponedTo = new DateTime(2024, 5, 10);
            r.RequestState = UserRequest.EnumRequestState.POSTPONED;
            r.SolutionMethod = UserRequest.EnumSolutionMethod.REPAIR;
            r.ApprovalStatus = UserRequest.EnumApprovalStatus.APPROVED;
            r.InTermStatus = UserRequest.EnumIntermStatus.OUTOFTERM1;
            r.RefundSum = 100;
            r.IsClosed = true;
            r.Confirmed = true;
            // This one save writes seven entries in the order asserted below. Setting the state to
            // POSTPONED logs RequestPostponed rather than a plain state update, and the currency
            // and final term get no entry of their own.
            r.Save();

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.Equal(UserRequest.EnumRequestState.POSTPONED, loaded.RequestState);
            Assert.Equal(100, loaded.RefundSum);
            Assert.True(loaded.IsClosed && loaded.Confirmed && loaded.WasClosed);
            Assert.True(loaded.ClosedOn > DateTime.Now.AddMinutes(-5));
            Assert.True(loaded.ConfirmedOn > DateTime.Now.AddMinutes(-5));
            // The refund entry holds the amount formatted in the request's currency. Seven of the
            // eight entries fall in the state log, and the content log stays empty.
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

            // Declining after approval logs "old;new" as entry 8, and reopening logs RequestOpened
            // as entry 9. WasClosed stays true after reopening.
            loaded.ApprovalStatus = UserRequest.EnumApprovalStatus.DECLINED;
            loaded.IsClosed = false;
            Assert.True(loaded.WasClosed);
            loaded.Save();
            log = new UserRequest(_Core, r.IDUserRequest).AllChangeLog;
            Assert.Equal("RequestApprovalStatusUpdated", log[8].TemplateKey);
            Assert.Equal("APPROVED;DECLINED", log[8].AddInfo);
            Assert.Equal("RequestOpened", log[9].TemplateKey);

            loaded = new UserRequest(_Core, r.IDUserRequest);
            // A mail log entry added by hand must not be read back, at index 10, with the to-admin
            // record type.
            loaded.ISObject.LogHolder.AddNewObjectLog(EnumLogType.MAILLOG, EnumLogRecordType.ADDREACTION_TOUSER, _Core.LogSourceType, "ReactionSent", null, null, null, null, true);
            loaded.ISObject.Save();
            Assert.NotEqual(EnumLogRecordType.ADDREACTION_TOADMIN, new UserRequest(_Core, r.IDUserRequest).AllChangeLog[10].RecordType);
        }

        [Fact]
        public void ANewRequestLogsOnlyClosingAndTheRefundSum()
        {
            // The request has no currency of its own, so the refund entry uses the active currency
            // and ends in EUR.
            _Core.PriceModule.ActiveCurrency = new Currency(_Core, Insert("INSERT INTO Currency (strCode) VALUES (N'EUR')"));
            UserRequest r = new UserRequest(_Core);
            r.RequestState = UserRequest.EnumRequestState.PROCESSING;
            r.ApprovalStatus = UserRequest.EnumApprovalStatus.APPROVED;
            r.RefundSum = 5;
            r.IsClosed = true;
            // When the request is first inserted, only the refund sum and closing are logged; the
            // PROCESSING state and APPROVED status add no entries.
            r.Save();

            ObjectLogCollection log = new UserRequest(_Core, r.IDUserRequest).AllChangeLog;
            Assert.Equal(2, log.Count);
            Assert.Equal("RefundSumSet", log[0].TemplateKey);
            Assert.EndsWith("EUR", log[0].AddInfo);
            Assert.Equal("RequestClosed", log[1].TemplateKey);
            // A request with nothing logged has no change log at all: it is null, not empty.
            Assert.Null(NewRequest().AllChangeLog);
        }
        [Fact]
        public void ManagersAreAssignedOnceAndTheirAssignmentTimesRead()
        {
            Account handler = NewAccount(), main = NewAccount();
            UserRequest r = NewRequest();
            UserRequestAssignation first = r.AddAssignation(handler, Assignation.CURRENT_MANAGER);
            // Adding the same manager with the same type returns the existing assignation instead
            // of a second one.
            Assert.Same(first, r.AddAssignation(handler, Assignation.CURRENT_MANAGER));
            r.AddAssignation(main, Assignation.MAIN_MANAGER);
            r.Save();
            Assert.True(first.AssignedOn > DateTime.Now.AddMinutes(-5));

            // The assignment times are overwritten with known days: day 2 for the handler and day
            // 4 for the main manager.
            Exec("UPDATE UserRequestAssignation SET datAssignedOn = @d WHERE intIDManagerAccount = @m", new SqlParameter("@d", Day(2)), new SqlParameter("@m", handler.IDAccount));
            Exec("UPDATE UserRequestAssignation SET datAssignedOn = @d WHERE intIDManagerAccount = @m", new SqlParameter("@d", Day(4)), new SqlParameter("@m", main.IDAccount));
            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.Equal(2, loaded.Assignations.Count);
            // AssignedToAccountOn and AssignedOn read the current manager's time (day 2), and
            // MainAccountAssignedOn reads the main manager's time (day 4).
            Assert.Equal(Day(2), loaded.AssignedToAccountOn);
            Assert.Equal(Day(2), loaded.AssignedOn);
            Assert.Equal(Day(4), loaded.MainAccountAssignedOn);
            // With no assignation, the time reads as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, NewRequest().AssignedToAccountOn);
        }

        [Fact]
        public void AssignationLookupNeedsBothSidesAndStoredRowsToLoad()
        {
            Account manager = NewAccount();
            UserRequest saved = NewRequest();
            // A null request throws ENullObject, and an unsaved one with the false flag throws
            // EObjectNotInserted. With a saved request, the true flag gives an inserted
            // assignation, while the false flag finds no stored row and leaves IDManagerAccount at
            // int.MinValue.
            Assert.Throws<ENullObject>(() => new UserRequestAssignation(_Core, null, manager, true, 0));
            Assert.Throws<EObjectNotInserted>(() => new UserRequestAssignation(_Core, new UserRequest(_Core), manager, false, 0));
            Assert.True(new UserRequestAssignation(_Core, saved, manager, true, 1).IsInserted);
            Assert.Equal(int.MinValue, new UserRequestAssignation(_Core, saved, manager, false, 1).IDManagerAccount);
        }

        [Fact]
        public void RequestsAreLinkedToOrdersAndTheLinkedObjectsResolved()
        {
            Order order = NewOrder("ORD-J4"), other = NewOrder("ORD-J4B");
            UserRequest r = NewRequest();
            r.Order = order;
            // Setting the same order twice adds no second link, so with the associated bind there
            // are two links in total.
            r.Order = order;
            r.AddISObjectBind(other, UserRequestToISObject.EnumBindType.ASSOCIATED);
            Assert.Equal(order.IDOrder, r.IDOrder);
            Assert.Equal(2, r.ForISObjects.Count);
            r.Save();

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            // The order link is read back as DIRECT and resolves through ISObjectBase to the Order
            // itself.
            Assert.Equal((short)UserRequestToISObject.EnumBindType.DIRECT, loaded.ForISObjects[0].BindType);
            Assert.Equal(order.IDOrder, ((Order)loaded.ForISObjects[0].ISObjectBase).IDOrder);
            Assert.Equal(other.IDISObject, loaded.ForISObjects[1].ISObject.IDISObject);
            // The request is found from the links of the associated order and from the requests of
            // the direct order.
            Assert.Equal(r.IDUserRequest, new UserRequestToISObjectCollectionForOrder(_Core, "RequestLinksForOrder", other)[0].IDUserRequest);
            Assert.Equal(r.IDUserRequest, new UserRequestCollectionForOrder(_Core, "UserRequestsForOrder", order)[0].IDUserRequest);
        }

        private UserRequestReaction AddReaction(UserRequest r, Reaction type, bool byAuthor, DateTime createdOn)
        {
            // Each reaction is titled with its type and day, for example "NORMAL_RESPONSE 3", so
            // later asserts can tell reactions apart.
            UserRequestReaction reaction = new UserRequestReaction(_Core, r);
            reaction.ReactionType = type;
            reaction.AnswerByAuthor = byAuthor;
            reaction.Title = type + " " + createdOn.Day;
            reaction.CreatedOn = createdOn;
            reaction.Save();
            return reaction;
        }

        [Fact]
        public void ReactionsAreAddedAndClassified()
        {
            UserRequest r = NewRequest();
            AddReaction(r, Reaction.NORMAL_RESPONSE, false, Day(2));
            AddReaction(r, Reaction.NORMAL_RESPONSE, true, Day(3));
            AddReaction(r, Reaction.PRIVATE_COMMENT, false, Day(4));
            // AddReason writes a fourth reaction, which is read back as CloseReason with the first
            // and third arguments as its title and details.
            r.AddReason("Vyřešeno", "Výměna kusu", "interní");

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.True(loaded.HasReactions);
            Assert.Equal(4, loaded.Reactions.Count);
            // Only the two normal responses are public. The latest by creation time wins, so day 3
            // beats day 2, and the day-3 response by the author is also the last user reaction.
            Assert.Equal(2, loaded.PublicReactions.Count);
            Assert.Equal("NORMAL_RESPONSE 3", loaded.LastPublicReaction.Title);
            Assert.Equal("NORMAL_RESPONSE 3", loaded.LastUserReaction.Title);
            Assert.Equal("PRIVATE_COMMENT 4", loaded.LastInternalReaction.Title);
            UserRequestReaction reason = loaded.CloseReason;
            Assert.Equal("Vyřešeno", reason.Title);
            Assert.Equal("interní", reason.Details);
            Assert.Equal(_Core.UserSession.IDAccount, reason.AuthorAccount.IDAccount);
            Assert.Equal(EnumPersonalDataHolderType.USERREQUESTREACTION, reason.PersonalDataHolder.HolderType);
            Assert.NotEqual(Guid.Empty, reason.guid);
            Assert.Equal(r.IDUserRequest, reason.UserRequest.IDUserRequest);
            Assert.Null(NewRequest().CloseReason);

            // The request is saved before its reaction, so the reaction is stored with the
            // request's ID.
            UserRequest early = new UserRequest(_Core);
            UserRequestReaction first = new UserRequestReaction(_Core, early);
            early.Save();
            first.Save();
            Assert.Equal(early.IDUserRequest, new UserRequestReaction(_Core, first.IDReaction).IDUserRequest);
        }

        [Fact]
        public void AReactionWhoseOnlyChangeIsANewPersonalDataHolderIsSaved()
        {
            UserRequestReaction reaction = AddReaction(NewRequest(), Reaction.NORMAL_RESPONSE, false, Day(2));
            // With the holder column cleared by SQL, EnsurePersonalDataHolder creates a new
            // holder, and the save must write it even though nothing else changed.
            Exec("UPDATE UserRequestReaction SET intIDPersonalDataHolder = NULL WHERE intIDReaction = @r", new SqlParameter("@r", reaction.IDReaction));
            UserRequestReaction loaded = new UserRequestReaction(_Core, reaction.IDReaction);
            loaded.EnsurePersonalDataHolder();
            loaded.Save();
            Assert.NotEqual(int.MinValue, new UserRequestReaction(_Core, reaction.IDReaction).IDPersonalDataHolder);
        }

        [Fact]
        public async Task NotificationSendsAndReadFlagsAreRecorded()
        {
            UserRequest r = NewRequest();
            UserRequestReaction reaction = AddReaction(r, Reaction.NORMAL_RESPONSE, false, Day(2));
            // The true flag records a send to the user and the false flag a send to the admin, as
            // the reads below show.
            await r.SetLastSentToAsync(Day(5), true);
            await reaction.SetLastSentToAsync(Day(6), false);
            // A later ordinary save keeps the recorded send time.
            r.Title = "Reklamace";
            r.Save();
            Assert.Equal(Day(5), r.LastSentToUserOn);
            reaction.Title = "Odpověď";
            reaction.Save();
            // These flags and the read time are set after the last Save yet are found on load, so
            // their setters write them without a Save.
            reaction.WasReadByUser = true;
            r.WasReadByAdmin = true;
            r.LastReadByMainAccount = Day(7);

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.Equal(Day(5), loaded.LastSentToUserOn);
            Assert.Equal(DateTime.MinValue, loaded.LastSentToAdminOn);
            Assert.True(loaded.WasSentToUser && loaded.WasReadByAdmin);
            Assert.False(loaded.WasSentToAdmin);
            Assert.Equal(Day(7), loaded.LastReadByMainAccount);
            Assert.Equal(DateTime.MinValue, loaded.LastReadByAssignedAccount);
            UserRequestReaction loadedReaction = new UserRequestReaction(_Core, reaction.IDReaction);
            Assert.Equal(Day(6), loadedReaction.LastSentToAdminOn);
            // The reaction was sent only to the admin, so every user-side flag reads false.
            Assert.True(loadedReaction.IsSentToAdmin && loadedReaction.WasSentToAdmin && loadedReaction.WasReadByUser);
            Assert.False(loadedReaction.IsSentToUser || loadedReaction.WasSentToUser || loadedReaction.WasReadByAdmin);
        }

        [Fact]
        public void TheDatabaseStampsStateApprovalAndSolutionMethodChanges()
        {
            UserRequest r = NewRequest();
            r.RequestState = UserRequest.EnumRequestState.PROCESSING;
            r.Save();
            r.RequestState = UserRequest.EnumRequestState.FINISHED;
            r.Save();
            // The second save puts the change time and the previous state on the same object
            // without a reload. The approval status has not changed, so its time is MinValue.
            Assert.True(r.StateChangedOn > DateTime.Now.AddMinutes(-5));
            Assert.Equal(UserRequest.EnumRequestState.PROCESSING, r.PrevRequestState);
            Assert.Equal(UserRequest.EnumRequestChange.STATE, r.LastAdminChange);
            Assert.Equal(DateTime.MinValue, r.ApprovalStatusChangedOn);

            r.ApprovalStatus = UserRequest.EnumApprovalStatus.APPROVED;
            r.SolutionMethod = UserRequest.EnumSolutionMethod.REPAIR;
            r.Save();
            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            // The approval and solution method times come from this later save, and the state
            // change time stays as it was.
            Assert.True(loaded.ApprovalStatusChangedOn >= r.StateChangedOn);
            Assert.True(loaded.SolutionMethodChangedOn >= r.StateChangedOn);
            Assert.Equal(r.StateChangedOn, loaded.StateChangedOn);
        }

        [Fact]
        public void TheLastChangeAndTheDocumentsByUsageAreFound()
        {
            Account handler = NewAccount();
            UserRequest r = NewRequest();
            r.AddAssignation(handler, Assignation.CURRENT_MANAGER);
            r.Save();
            AddReaction(r, Reaction.PRIVATE_COMMENT, false, Day(5));
            AddReaction(r, Reaction.NORMAL_RESPONSE, true, Day(4));
            // The known times are: created day 1, state change day 3, reactions day 5 (private)
            // and day 4 (by the author), assignment day 6.
            Exec("UPDATE UserRequest SET datCreatedOn = @c, datStateChangedOn = @s WHERE intIDUserRequest = @r",
                new SqlParameter("@c", Day(1)), new SqlParameter("@s", Day(3)), new SqlParameter("@r", r.IDUserRequest));
            Exec("UPDATE UserRequestAssignation SET datAssignedOn = @d WHERE intIDUserRequest = @r", new SqlParameter("@d", Day(6)), new SqlParameter("@r", r.IDUserRequest));

            UserRequest loaded = new UserRequest(_Core, r.IDUserRequest);
            // The private comment of day 5 is the latest change, and the day-6 assignment counts
            // only in LastAdminChangeOrAssign. The author's day-4 reaction is the last user
            // change.
            Assert.Equal(UserRequest.EnumRequestChange.INTERNALCOMMENT, loaded.LastChange);
            Assert.Equal(Day(5), loaded.LastChangeOn);
            Assert.Equal(UserRequest.EnumRequestChange.INTERNALCOMMENT, loaded.LastAdminChange);
            Assert.Equal(UserRequest.EnumRequestChange.ASSIGNED, loaded.LastAdminChangeOrAssign);
            Assert.Equal(Day(6), loaded.LastAdminChangeOrAssignOn);
            Assert.Equal(UserRequest.EnumRequestChange.USERREACTION, loaded.LastUserChange);
            Assert.Equal(Day(4), loaded.LastUserChangeOn);
            Assert.False(loaded.HasDocuments);
            Assert.Null(loaded.AdminDocuments);

            // Documents are attached through a new holder on the request's ISObject: usage 1 on
            // days 7 and 8, and usage 2 on day 2.
            int holder = Insert("INSERT INTO DocumentHolder DEFAULT VALUES");
            Exec("UPDATE ISObject SET intIDDocumentHolder = @h WHERE intIDISObject = @o", new SqlParameter("@h", holder), new SqlParameter("@o", r.IDISObject));
            foreach (var doc in new[] { Tuple.Create(1, 7), Tuple.Create(2, 2), Tuple.Create(1, 8) })
                Insert("INSERT INTO Document (intIDDocumentHolder, uidGuid, intUsage, datInsertedOn, bitExchangeEnabled, bitDeleteDisabled, bitSign1, bitSign2, bitSign3) VALUES (@h, NEWID(), @u, @d, 0, 0, 0, 0, 0)",
                    new SqlParameter("@h", holder), new SqlParameter("@u", doc.Item1), new SqlParameter("@d", Day(doc.Item2)));
            // Usage 1 documents are the user's, two of them with the latest on day 8, and usage 2
            // is the admin's. The day-8 document becomes the last change, while the admin side
            // keeps the day-5 comment because its document is older.
            loaded = new UserRequest(_Core, r.IDUserRequest);
            Assert.True(loaded.HasDocuments);
            Assert.Equal(2, loaded.UserDocuments.Count);
            Assert.Equal(Day(8), loaded.LastUserDocument.InsertedOn);
            Assert.Equal(Day(2), loaded.LastAdminDocument.InsertedOn);
            // Owner is the loaded request instance itself.
            Assert.Same(loaded, loaded.LastUserDocument.Owner);
            Assert.Equal(UserRequest.EnumRequestChange.USERADDDOCUMENT, loaded.LastChange);
            Assert.Equal(UserRequest.EnumRequestChange.USERADDDOCUMENT, loaded.LastUserChange);
            Assert.Equal(Day(5), loaded.LastAdminChangeOn);
        }

        [Fact]
        public void TypedCollectionsListTheRequestsOfTheirOwnerAndFilter()
        {
            Account author = NewAccount(), manager = NewAccount(), main = NewAccount();
            // The session account is the author, manager is the assignee, and main is the main
            // account.
            _Core.UserSession.UserAccount = author;
            UserRequest open = new UserRequest(_Core, manager);
            open.RequestType = UserRequest.EnumRequestType.CUSTOM3;
            open.MainAccount = main;
            open.AddAssignation(manager, Assignation.CURRENT_MANAGER);
            open.Save();
            UserRequest closed = new UserRequest(_Core);
            closed.RequestType = UserRequest.EnumRequestType.CUSTOM3;
            closed.IsClosed = true;
            closed.Save();
            AddReaction(open, Reaction.NORMAL_RESPONSE, false, Day(2));

            UserRequestCollection all = new UserRequestCollection(_Core, "UserRequests");
            // Setting a filter makes Count read again: CUSTOM3 gives this test's two requests,
            // Closed = false leaves only the open one, and null removes that filter.
            all.RequestType = UserRequest.EnumRequestType.CUSTOM3;
            Assert.Equal(2, all.Count);
            all.Closed = false;
            Assert.Equal(open.IDUserRequest, all[0].IDUserRequest);
            Assert.Equal(1, all.Count);
            all.Closed = null;
            Assert.Equal(2, all.Count);
            NewRequest();
            // Without the type filter, requests from other tests are counted too, so the assert
            // only requires more than two.
            all.RequestType = null;
            Assert.True(all.Count > 2);
            // The author has three requests: open, closed and the one made by NewRequest.
            Assert.Equal(3, new UserRequestCollectionForAuthor(_Core, "UserRequestsForAuthor", author).Count);
            Assert.Equal(open.IDUserRequest, new UserRequestCollectionAssignedToManager(_Core, "UserRequestsAssignedToManager", manager)[0].IDUserRequest);
            Assert.Equal(open.IDUserRequest, new UserRequestCollectionAssignedToMainManager(_Core, "UserRequestsAssignedToMainManager", main)[0].IDUserRequest);
            Assert.Equal(1, new UserRequestReactionCollectionForRequest(_Core, "ReactionsForRequest", open).Count);
            Assert.Equal(open.IDUserRequest, new UserRequestAssignationCollectionForAccount(_Core, "AssignationsOfAccount", manager)[0].IDUserRequest);
            Assert.Equal(1, new UserRequestAssignationCollectionForRequest(_Core, "AssignationsOfRequest", open).Count);
        }
    }
}
