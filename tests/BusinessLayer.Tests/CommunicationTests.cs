/*
 * Checks that communication holders are saved together with their requests, that request log
 * entries are stored and found again by GUID, and that services are saved and reloaded by code.
 * Each test builds objects on a core taken from the shared class fixture, saves them, reloads them
 * through another constructor and compares the stored fields.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Communication;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    public class CommunicationTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        /// <summary>
        /// xUnit builds a new instance of this class for every test, so each test gets its own core
        /// from NewCore while the fixture object is shared by the whole class.
        /// </summary>
        public CommunicationTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        [Fact]
        public void AHolderIsSavedWithItsRequests()
        {
            CommHolder holder = new CommHolder(_Core, EnumCommHolderType.ISOBJECT);
            holder.CommRequests.Add(new CommRequest(_Core));
            holder.CommRequests.Add(new CommRequest(_Core));
            // Only the holder is saved here; the later assertions show that this also writes the
            // requests in CommRequests and gives each one the holder's ID.
            holder.Save();

            CommHolder loaded = new CommHolder(_Core, holder.IDCommHolder);
            Assert.Equal(EnumCommHolderType.ISOBJECT, loaded.HolderType);
            Assert.Equal(2, loaded.CommRequests.Count);
            Assert.Equal(holder.IDCommHolder, ((CommRequest)loaded.CommRequests[1]).IDCommHolder);
        }

        [Fact]
        public void LogEntriesOfARequestAreWrittenAndFound()
        {
            CommHolder holder = new CommHolder(_Core, EnumCommHolderType.UNKNOWN);
            CommRequest request = new CommRequest(_Core);
            holder.CommRequests.Add(request);
            Guid guid = Guid.NewGuid();
            CommRequestLog log = new CommRequestLog(_Core, request, (short)EnumCommRequestLog.SENDING) { Message = "sent", Details = "to x", Guid = guid };
            // The holder, and with it the request, is saved before the log entry that refers to
            // that request.
            holder.Save();
            log.Save();

            CommRequestLog found = new CommRequestLog(_Core, request, guid, false);
            Assert.Equal(log.IDCommRequestLog, found.IDCommRequestLog);
            Assert.Equal("sent", found.Message);
            Assert.Equal(request.IDCommRequest, found.CommRequest.IDCommRequest);
            Assert.Equal(1, new CommRequestLogCollectionForCommRequest(_Core, "CommRequestLogs", request).Count);
            // With true, an unknown GUID still gives an object whose IsInserted is true; an empty
            // GUID throws ENullObject, and false with an unsaved request throws
            // EObjectNotInserted.
            Assert.True(new CommRequestLog(_Core, request, Guid.NewGuid(), true).IsInserted);

            Assert.Throws<ENullObject>(() => new CommRequestLog(_Core, request, Guid.Empty, true));
            Assert.Throws<EObjectNotInserted>(() => new CommRequestLog(_Core, new CommRequest(_Core), Guid.NewGuid(), false));
        }

        [Fact]
        public void AServiceIsDefinedAndLoadedByCode()
        {
            CommService service = new CommService(_Core) { Code = "SMTP", Name = "Mail", ClassName = "X.Mailer", Assembly = "X.dll" };
            service.Save();

            CommService loaded = new CommService(_Core, "SMTP");
            Assert.Equal("X.Mailer", loaded.ClassName);
            Assert.Equal(service.IDCommService, loaded.IDCommService);
            // Loading by numeric ID exposes the linked ISObject, whose type ID equals the
            // COMMSERVICE enum value.
            Assert.Equal((int)ISObjectTypeEnum.COMMSERVICE, new CommService(_Core, service.IDCommService).ISObject.IDISObjectType);
            Assert.Throws<EdbItmNotExists>(() => new CommService(_Core, "NONE"));

            // Counting ISObject rows before and after the second save checks that updating a
            // service adds no ISObject row.
            int records = ShopRows.Count(_Core, "SELECT COUNT(*) FROM ISObject");
            loaded.Name = "Mail 2";
            loaded.Save();
            Assert.Equal(records, ShopRows.Count(_Core, "SELECT COUNT(*) FROM ISObject"));
        }
    }
}
