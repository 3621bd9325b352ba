/*
 * Exercises document storage against the class fixture's database. Documents are added to a
 * DocumentHolder with code, name, usage, MIME type, a flag and content. The holder is then saved,
 * synchronously or through SaveAsync, and its documents are read back by GUID, by numeric ID or as
 * the holder's collection. The tests also pin the content hash, the download URL built from the
 * holder's owner and the core's UrlPath, and the clearing of content.
 */
using System;
using System.Data.Linq;
using System.Text;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Communication;
using Xunit;

namespace BusinessLayer.Tests
{
    public class DocumentTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public DocumentTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// ASCII gives one byte per character, so DataLength equals the string length, 3 for abc.
        /// </summary>
        private static Binary Bytes(string text)
        {
            return new Binary(Encoding.ASCII.GetBytes(text));
        }

        [Fact]
        public void DocumentsWithContentAreSavedLoadedByGuidOrIDAndFoundByCodeOrGuid()
        {
            DocumentHolder holder = new DocumentHolder(_Core);
            Document invoice = holder.AddDocument("Inv", "invoice.pdf", 2, "application/pdf", false, Bytes("abc"));
            // This code differs from the first only in letter case, and its usage is 1 against 2;
            // the lookups below rely on both.
            Document copy = holder.AddDocument("INV", "copy.pdf", 1, "application/pdf", true, Bytes("hello"));
            Assert.Equal(3, invoice.DataLength);
            Assert.True(invoice.IsDataChanged);
            Assert.NotEqual(Guid.Empty, invoice.Guid);
            // Saving the holder writes its documents and clears their IsDataChanged flag.
            holder.Save();
            Assert.False(invoice.IsDataChanged);

            Document byGuid = new Document(_Core, invoice.Guid);
            Assert.Equal("abc", Encoding.ASCII.GetString(byGuid.Data.ToArray()));
            Assert.Equal(Document.evalHashCode(Encoding.ASCII.GetBytes("abc")), byGuid.DataHash);
            Assert.Equal("hello", Encoding.ASCII.GetString(new Document(_Core, copy.IDDocument).Data.ToArray()));

            DocumentHolder loaded = new DocumentHolder(_Core, holder.IDDocumentHolder);
            Assert.Equal(2, loaded.Documents.Count);
            // Code lookup ignores case; both codes match inv, and the expected hit is invoice.pdf.
            Assert.Equal("invoice.pdf", loaded.Documents.FindByCode("inv").Name);
            Assert.Equal("copy.pdf", loaded.Documents.FindByGuid(copy.Guid).Name);
            Assert.Null(loaded.Documents.FindByCode("x"));
            Assert.Null(loaded.Documents.FindByGuid(Guid.NewGuid()));
            // The key string usage:2 selects only the document added with usage 2.
            Assert.Equal(1, loaded.Documents.SelectForKeys(new JSKeys("usage:2")).Count);
        }

        [Fact]
        public void ContentHashFoldsTheMD5AndMarksEmptyContent()
        {
            // The expected numbers are fixed results of folding the content's MD5 digest into one
            // long value.
            Assert.Equal(-4454003866627762362L, Document.evalHashCode(Encoding.ASCII.GetBytes("abc")));
            Assert.Equal(-1950238216672169756L, Document.evalHashCode(Encoding.ASCII.GetBytes("hello")));
            // Empty and null content share the Int64.MinValue marker, so DataHash alone can't tell
            // them apart.
            Assert.Equal(Int64.MinValue, Document.evalHashCode(new byte[0]));
            Assert.Equal(Int64.MinValue, Document.evalHashCode(null));
        }

        [Fact]
        public void UrlOfADocumentNamesItsShopObjectOwner()
        {
            _Core.UrlPath = new UrlPath("https://shop.test");
            CommService service = new CommService(_Core) { Code = "DOCS" };
            service.Save();
            DocumentHolder holder = new DocumentHolder(_Core);
            Document doc = holder.AddDocument("A", "a.txt", 1, "text/plain", false, Bytes("a"));
            // A holder without an owner gives its documents no URL.
            Assert.Null(doc.Url);

            holder.Owner = service;
            doc = holder.AddDocument("B", "b.txt", 1, "text/plain", false, Bytes("b"));
            // The URL is made when a document is added after the owner is set: UrlPath, the
            // GetObjectDocument.aspx script, the document GUID, the owner's UniqueID and its
            // object type in capitals.
            Assert.Equal("https://shop.test/scripts/GetObjectDocument.aspx?docid=" + doc.Guid + "&objectuid=" + service.UniqueID + "&objecttype=COMMSERVICE", doc.Url);

            UserRequest request = new UserRequest(_Core) { VerificationCode = "K7" };
            request.Save();
            holder.Owner = request;
            doc = holder.AddDocument("C", "c.txt", 1, "text/plain", false, Bytes("c"));
            // A UserRequest owner adds a check parameter that carries its VerificationCode.
            Assert.EndsWith("&objectuid=" + request.UniqueID + "&objecttype=USERREQUEST&check=K7", doc.Url);
        }

        [Fact]
        public async Task ContentIsSavedAsynchronously()
        {
            DocumentHolder holder = new DocumentHolder(_Core);
            Document doc = holder.AddDocument("A", "a.txt", 1, "text/plain", false, Bytes("async"));
            await holder.SaveAsync();

            Assert.Equal("async", Encoding.ASCII.GetString(new Document(_Core, doc.Guid).Data.ToArray()));
        }

        [Fact]
        public void ContentCanBeCleared()
        {
            DocumentHolder holder = new DocumentHolder(_Core);
            Document doc = holder.AddDocument("A", "a.txt", 1, "text/plain", false, Bytes("abc"));
            holder.Save();
            // Setting Data to null zeroes DataLength and resets DataHash to the empty marker;
            // after the save, a reload returns empty but non-null Data.
            doc.Data = null;
            Assert.Equal(0, doc.DataLength);
            Assert.Equal(Int64.MinValue, doc.DataHash);
            holder.Save();

            Document loaded = new Document(_Core, doc.Guid);
            Assert.Equal(0, loaded.DataLength);
            Assert.Equal(0, loaded.Data.Length);
        }
    }
}
