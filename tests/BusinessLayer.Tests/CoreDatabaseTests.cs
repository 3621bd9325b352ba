/*
 * Tests the business core against its database: account lookups, table checks and price-cache
 * clearing, the server nest and price lists, change-log reading, object state keys and holders,
 * property paths, delete marks, collection views and shop-object lookup. Rows are often inserted
 * directly through DBEngineMod with parameterized SQL, so the core's query methods can be checked
 * against known data. The state tests set values, save, reload by ID and compare. The collection
 * tests check that views made with SelectForKeys share adds, removes and changes with their source
 * collection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    public class CoreDatabaseTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public CoreDatabaseTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// Inserts one Account row and returns its identity from SCOPE_IDENTITY. Each null argument
        /// is sent as DBNull, so that column stays NULL, which the lookups below treat differently
        /// from false or from a value.
        /// </summary>
        private int AddAccount(string companyId, string invoiceCompanyId, string contactEmail, string invoiceEmail, bool? disabled)
        {
            return Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text,
                "INSERT INTO Account (strCompanyID, strInvoiceCompanyId, strContactEmail, strInvoiceEmail, bitIsDisabled) VALUES (@c, @i, @ce, @ie, @d); SELECT SCOPE_IDENTITY()",
                new SqlParameter("@c", (object)companyId ?? DBNull.Value), new SqlParameter("@i", (object)invoiceCompanyId ?? DBNull.Value),
                new SqlParameter("@ce", (object)contactEmail ?? DBNull.Value), new SqlParameter("@ie", (object)invoiceEmail ?? DBNull.Value),
                new SqlParameter("@d", (object)disabled ?? DBNull.Value)));
        }

        [Fact]
        public void AccountLookupsSkipDisabledAccountsAndTakeTheHighestForLast()
        {
            // a1 has the company ID and contact email, a2 has them only as invoice company ID and
            // invoice email, the third row is disabled, and a4 has the company ID, another email
            // and a NULL disabled flag.
            int a1 = AddAccount("CID-1", null, "a@b.cz", null, false);
            int a2 = AddAccount(null, "CID-1", null, "a@b.cz", null);
            AddAccount("CID-1", null, "a@b.cz", null, true);
            int a4 = AddAccount("CID-1", null, "other@b.cz", null, null);

            // Traced from the rows: the disabled row is never returned and a NULL flag counts as
            // enabled. First by company ID is a1 and last is a4. Email lookups also match the
            // invoice email, giving a1 first and a2 last. The combined lookup picks a2, which
            // matches through its invoice company ID, while its own CompanyID stays null.
            Assert.Equal(a1, _Core.GetFirstAccountByCompanyID("CID-1").IDAccount);
            Assert.Equal(a4, _Core.GetLastAccountWithCompanyID("CID-1").IDAccount);
            Assert.Equal(a1, _Core.GetFirstAccountByEmail("a@b.cz").IDAccount);
            Assert.Equal(a2, _Core.GetLastAccountWithEmail("a@b.cz").IDAccount);
            Assert.Equal(a2, _Core.GetLastAccountWithCompanyIDAndEmail("CID-1", "a@b.cz").IDAccount);
            Assert.Null(_Core.GetLastAccountWithCompanyIDAndEmail("CID-1", "a@b.cz").GetValue("CompanyID"));
            Assert.Null(_Core.GetFirstAccountByCompanyID("NONE"));
            Assert.Null(_Core.GetLastAccountWithEmail("none@b.cz"));

            AccountCollection any = new AccountCollection(_Core, "AccountsWithEmail");
            // The arguments are name, value pairs, and a row that matches any one pair is counted.
            any.setOrFilterCondition("CompanyID", "CID-1", "ContactEmail", "none@b.cz", "InvoiceEmail", "a@b.cz");
            Assert.Equal(4, any.Count);
        }

        [Fact]
        public async Task TablesAreFoundAndCachedPricesInvalidated()
        {
            Assert.True(_Core.ExistsTable("FinalProductPrices"));
            Assert.False(_Core.ExistsTable("NoSuchTable"));
            // A name with an apostrophe simply gives false rather than breaking the lookup.
            Assert.False(_Core.ExistsTable("O'Brien"));

            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO FinalProductPrices (intIDProduct, intIDPriceList) VALUES (1, 1)");
            // The synchronous call is checked by clearing FinalProductPrices and the asynchronous
            // one by clearing FinalProductPartPrices.
            _Core.InvalidateAllFinalProductPrices();
            Assert.Equal(0, Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM FinalProductPrices")));

            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO FinalProductPartPrices (intIDProduct, intIDPriceList) VALUES (1, 1)");
            await _Core.InvalidateAllFinalProductPricesAsync();
            Assert.Equal(0, Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM FinalProductPartPrices")));
        }

        [Fact]
        public void ServerNestPriceListsAndMainTextVariantsAreLoaded()
        {
            Nest nest = _Core.ServerNest;
            Assert.Equal("SERVER", nest.Code);
            // Assert.Same shows that ServerNest is cached, so reading it again returns the same
            // instance.
            Assert.Same(nest, _Core.ServerNest);
            Assert.Equal(1, _Core.MainProductTextVariant.IDProductTextVariant);
            Assert.Equal(1, _Core.MainLevelTextVariant.IDLevelTextVariant);

            // Once a price list carries this external ID, it takes index 0 of the seven entries
            // from GetPriceListsForXML; index 1 is null in this data.
            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO PriceList (strExternalID) VALUES (@e)", new SqlParameter("@e", "PRICELIST_ENDCUSTOMER"));
            PriceListCollection lists = _Core.GetPriceListsForXML();
            Assert.Equal(7, lists.Count);
            Assert.Equal("PRICELIST_ENDCUSTOMER", lists[0].ExternalID);
            Assert.Null(lists[1]);
        }

        [Fact]
        public async Task ChangeLogItemsAreReadFromTheReader()
        {
            // intSourceType 22 must map to EnumLogSourceType.MANAGER_ES, and bitInExchange 1 to
            // InExchange true, for the checks below to hold.
            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                "INSERT INTO ISObjectChangeLog (datChangedOn, intChangeType, intIDNest, intIDAccount, strMessage, strDetails, strUpdatedProperties, intSourceType, strPCName, strPCUser, bitInExchange) "
                + "VALUES (@d, 1, 3, 42, N'm', N'd', N'Name;Price', 22, N'PC1', N'jan', 1)", new SqlParameter("@d", new DateTime(2024, 1, 2, 10, 0, 0)));
            // One query feeds both the synchronous and the asynchronous reader, so the two loaded
            // items can be compared.
            const string sql = "SELECT intIDRow, datChangedOn, intChangeType, intIDNest, intIDAccount, strMessage, strDetails, strUpdatedProperties, intSourceType, strPCName, strPCUser, bitInExchange FROM ISObjectChangeLog";

            ISObjectChangeLogItem item = new ISObjectChangeLogItem();
            using (SqlDataReader reader = _Core.DBEngineMod.ExecuteReaderWithTimeout(CommandType.Text, sql, 10))
            {
                // The reader has to be moved onto the row before Load reads it; the using block
                // then disposes the reader.
                Assert.True(reader.Read());
                item.Load(reader);
            }
            Assert.Equal(new DateTime(2024, 1, 2, 10, 0, 0), item.ChangedOn);
            Assert.Equal(EnumLogSourceType.MANAGER_ES, item.SourceType);
            Assert.Equal(42, item.IDAccount);
            Assert.True(item.InExchange);
            Assert.True(item.HasDetails);

            ISObjectChangeLogItem itemAsync = new ISObjectChangeLogItem();
            using (SqlDataReader reader = await _Core.DBEngineMod.ExecuteReaderWithTimeoutAsync(CommandType.Text, sql, 10))
            {
                Assert.True(await reader.ReadAsync());
                await itemAsync.LoadAsync(reader);
            }
            Assert.Equal(item.ChangeType, itemAsync.ChangeType);
            Assert.Equal("Name;Price", itemAsync.UpdatedProperties);
        }

        [Fact]
        public void StateKeysAreCreatedOnceAndFound()
        {
            // With true, a missing key is created with the short type name (String) as DataType. A
            // second call returns the cached instance, false with an unknown code returns null,
            // and the COUNT shows one stored row.
            ObjectStateKey key = _Core.GetObjectStateKey("REQ_NEW", EnumObjectStateGroup.USERREQUESTS, typeof(string), true);
            Assert.Equal("String", key.DataType);
            Assert.Same(key, _Core.GetObjectStateKey("REQ_NEW", EnumObjectStateGroup.USERREQUESTS, typeof(string), true));
            Assert.Null(_Core.GetObjectStateKey("NO_KEY", EnumObjectStateGroup.USERREQUESTS, null, false));
            Assert.Equal(1, Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text, "SELECT COUNT(*) FROM ObjectStateKey WHERE strKeyCode = @c", new SqlParameter("@c", "REQ_NEW"))));
        }

        [Fact]
        public void StateHolderKeepsTypedValuesAcrossSaves()
        {
            var g = EnumObjectStateGroup.USERREQUESTS;
            DateTime when = new DateTime(2025, 5, 6, 7, 8, 9);
            // Each SetState overload stores a different CLR type, and Set3State stores a
            // three-state value. After saving and reloading by ID, GetState returns the stored
            // value, or the given default when the key is absent, as with S_MISSING.
            StateHolder holder = new StateHolder(_Core);
            holder.SetState(g, "S_STR", "text");
            holder.SetState(g, "S_BOOL", true);
            holder.SetState(g, "S_LONG", 1234567890123L);
            holder.SetState(g, "S_DBL", 2.5);
            holder.SetState(g, "S_DATE", when);
            holder.Set3State(g, "S_3", false);
            holder.Save();

            StateHolder loaded = new StateHolder(_Core, holder.IDStateHolder);
            Assert.Equal("text", loaded.GetState(g, "S_STR", "def"));
            Assert.True(loaded.GetState(g, "S_BOOL", false));
            Assert.Equal(1234567890123L, loaded.GetState(g, "S_LONG", 0L));
            Assert.Equal(2.5, loaded.GetState(g, "S_DBL", 0.0));
            Assert.Equal(when, loaded.GetState(g, "S_DATE", DateTime.MinValue));
            Assert.False(loaded.Get3State(g, "S_3"));
            Assert.Equal("def", loaded.GetState(g, "S_MISSING", "def"));

            // Saving a changed value again updates it rather than adding a second one, as the
            // fresh reload shows.
            loaded.SetState(g, "S_STR", "changed");
            loaded.Save();
            Assert.Equal("changed", new StateHolder(_Core, holder.IDStateHolder).GetState(g, "S_STR", "def"));

            ObjectStateKey key = _Core.GetObjectStateKey("S_STR", g, null, false);
            // Building an ObjectStateValue from the holder and key reads the saved value; the last
            // check shows that string and bool states use the same value class.
            ObjectStateValue value = new ObjectStateValue(_Core, loaded, key, false);
            Assert.Equal("changed", value.StringValue);
            Assert.Equal(g, value.StateGroup);
            Assert.Same(value.GetType(), loaded.AllObjectStates.FindByCode("S_BOOL").GetType());
        }

        [Fact]
        public void PropertyPathsAreReadAndWrittenOnLoadedObjects()
        {
            var g = EnumObjectStateGroup.USERREQUESTS;
            StateHolder holder = new StateHolder(_Core);
            holder.SetState(g, "P_ONE", "one");
            holder.Save();
            StateHolder loaded = new StateHolder(_Core, holder.IDStateHolder);

            // Paths use dots and [index]. An index out of range or an unknown name makes GetValue
            // return null rather than throw.
            Assert.Equal("P_ONE", loaded.GetValue("AllObjectStates[0].StateKey.KeyCode"));
            Assert.Null(loaded.GetValue("AllObjectStates[5]"));
            Assert.Null(loaded.GetValue("NoSuchProperty"));

            ObjectStateValue value = (ObjectStateValue)loaded.GetValue("AllObjectStates[0]");
            // SetValue follows the same paths. A null step in the middle throws EObjectIsNull, and
            // writing a direct property marks the object UPDATED.
            value.SetValue("StateKey.DataType", "Changed");
            Assert.Equal("Changed", value.StateKey.DataType);
            Assert.Throws<EObjectIsNull>(() => value.SetValue("StateKey.Nope.DataType", "Oops"));
            value.SetValue("StringValue", "two");
            Assert.Equal("two", value.StringValue);
            Assert.Equal(EnumSaveState.UPDATED, value.SaveState);

            // GetPropertyInfoEx accepts the space after the dot. For an unknown name, the static
            // GetPropertyType throws EPropertyNotFound, while GetPropertyTypeEx returns null.
            Assert.Equal(typeof(string), value.GetPropertyInfoEx("StateKey. KeyCode").PropertyType);
            Assert.Equal(typeof(string), BaseBusinessObject.GetPropertyType(typeof(ObjectStateValue), "StateKey.KeyCode"));
            Assert.Null(BaseBusinessObject.GetPropertyTypeEx(typeof(ObjectStateValue), "StateKey.Nope"));
            Assert.Throws<EPropertyNotFound>(() => BaseBusinessObject.GetPropertyType(typeof(ObjectStateValue), "Nope"));
        }

        [Fact]
        public void DeletedMarksAndComparisonFollowTheKey()
        {
            ObjectStateKey key = _Core.GetObjectStateKey("D_KEY", EnumObjectStateGroup.USERREQUESTS, typeof(bool), true);
            ObjectStateKey same = new ObjectStateKey(_Core, key.IDStateKey);
            // The same ID loaded twice compares equal, null compares unequal, and two unsaved keys
            // do not match each other.
            Assert.True(key.Compare(same));
            Assert.False(key.Compare(null));
            Assert.False(new ObjectStateKey(_Core, new LogHolder(_Core)).Compare(new ObjectStateKey(_Core, new LogHolder(_Core))));

            // SignedAsDeleted(false) only marks the key and ResetDeleted returns it to UNCHANGED.
            // Passing true sets FORCEDELETED, after which Save removes the row, so loading by that
            // ID throws.
            same.SignedAsDeleted(false);
            Assert.True(same.IsSignedAsDeleted);
            same.ResetDeleted();
            Assert.Equal(EnumSaveState.UNCHANGED, same.SaveState);
            same.SignedAsDeleted(true);
            Assert.Equal(EnumSaveState.FORCEDELETED, same.SaveState);
            same.Save();
            Assert.Throws<EdbItmNotExists>(() => new ObjectStateKey(_Core, key.IDStateKey));
        }

        [Fact]
        public void CollectionFiltersViewsAndChangesWork()
        {
            var g = EnumObjectStateGroup.USERREQUESTS;
            StateHolder holder = new StateHolder(_Core);
            holder.SetState(g, "C_A", 1L);
            holder.SetState(g, "C_B", 2L);
            holder.Save();

            var values = new ObjectStateValueCollectionForStateHolder(_Core, "ObjectStates", holder);
            values.setFilterConditionIn("StateGroup", new Enum[] { g });
            Assert.Equal(2, values.Count);
            // The constraint: prefix returns the raw stored short rather than the enum.
            Assert.Equal((short)g, values[0].GetValue("constraint:StateGroup"));
            var none = new ObjectStateValueCollectionForStateHolder(_Core, "ObjectStates", holder);
            none.setFilterConditionIn("StateGroup", new Enum[] { g });
            // A second filter on the same field narrows the set, and no state has group 101, so
            // the count drops to zero.
            none.setFilterConditionIn("StateGroup", new Enum[] { (EnumObjectStateGroup)101 });
            Assert.Equal(0, none.Count);

            var all = new ObjectStateValueCollectionForStateHolder(_Core, "ObjectStates", holder);
            // The view holds only the value whose IntValue is 2 and keeps the source's collection
            // type. Adding another IntValue 2 item to the source grows the view to two, so the
            // view follows later changes to its source.
            BasicCollection view = all.SelectForKeys(new JSKeys("IntValue:2"));
            Assert.IsType<ObjectStateValueCollectionForStateHolder>(view);
            Assert.Single(view.GetItems());
            ObjectStateValue added = new ObjectStateValue(_Core, holder, _Core.GetObjectStateKey("C_C", g, typeof(long), true));
            added.IntValue = 2;
            all.Add(added);
            Assert.Equal(2, view.Count);
            Assert.True(all.HasNewItems());

            // After a change and a removal, WriteToSaveInfos records the changed item under prefix
            // plus [IDStateValue:id].IntValue with previous value 1, and the removal as a DELETED
            // entry.
            all[0].IntValue = 10;
            all.Remove(all[1]);
            Assert.True(all.HasDeletedItems());
            SaveInfos infos = new SaveInfos();
            all.WriteToSaveInfos("States.", infos);
            Assert.Contains(infos, i => i.Path == "States[IDStateValue:" + all[0].IDStateValue + "].IntValue" && (long)i.PrevValue == 1);
            Assert.Contains(infos, i => i.State == EnumSaveState.DELETED);

            // The result begins with the view's first item and has as many items as the source.
            BasicCollection sorted = BasicCollection.GetSortedCollection(view, all);
            Assert.Same(view.GetItems()[0], sorted.GetItems()[0]);
            Assert.Equal(all.Count, sorted.Count);
        }

        [Fact]
        public void AViewPassesAddAndRemoveToItsSourceAndAStrangerIsLeftAlone()
        {
            var g = EnumObjectStateGroup.USERREQUESTS;
            StateHolder holder = new StateHolder(_Core), other = new StateHolder(_Core);
            holder.SetState(g, "V_A", 1L);
            holder.SetState(g, "V_B", 2L);
            holder.Save();
            other.SetState(g, "V_A", 1L);
            other.Save();

            var all = new ObjectStateValueCollectionForStateHolder(_Core, "ObjectStates", holder);
            // Worked count: the source starts with two items. Adding kept and dropped through the
            // view makes four, removing dropped makes three, and adding the existing V_B again
            // changes nothing, so three remain.
            BasicCollection view = all.SelectForKeys(new JSKeys("IntValue:1"));
            ObjectStateValue kept = new ObjectStateValue(_Core, holder, _Core.GetObjectStateKey("V_C", g, typeof(long), true));
            ObjectStateValue dropped = new ObjectStateValue(_Core, holder, _Core.GetObjectStateKey("V_D", g, typeof(long), true));
            view.Add(kept);
            view.Add(dropped);
            view.Remove(dropped);
            view.Add(all[1]);
            Assert.Equal(3, all.Count);
            // Removing an item taken from another holder's collection leaves both holders' saved
            // states unchanged, as the final assertions show.
            all.Remove(new ObjectStateValueCollectionForStateHolder(_Core, "ObjectStates", other)[0]);
            all.SaveCollection();

            Assert.Equal(new[] { "V_A", "V_B", "V_C" }, new StateHolder(_Core, holder.IDStateHolder).AllObjectStates.GetItems().Select(v => ((ObjectStateValue)v).StateKey.KeyCode));
            Assert.Equal(1L, new StateHolder(_Core, other.IDStateHolder).GetState(g, "V_A", 0L));
        }

        [Fact]
        public void ShopObjectsAreFoundByTypeExternalIDAndNest()
        {
            Order first = new Order(_Core), second = new Order(_Core);
            first.Save();
            second.Save();
            ISObjectType orders = _Core.GetISObjectType((int)ISObjectTypeEnum.ORDER);
            // Orders are found by their UniqueID, and an unknown external ID gives null for every
            // type in the enum.
            Assert.Equal(second.IDOrder, ((Order)_Core.GetISObjectByExternalID(orders, second.UniqueID)).IDOrder);
            foreach (ISObjectTypeEnum type in Enum.GetValues(typeof(ISObjectTypeEnum)))
                Assert.Null(_Core.GetISObjectByExternalID(_Core.GetISObjectType((int)type), "NONE"));

            int nest = _Core.ServerNest.IDNest;
            // This constructor takes an external ID, a nest ID and a flag. With false it creates
            // an order in that nest; with true, an ID and nest pair with no saved order throws
            // EdbItmNotExists.
            Order inNest = new Order(_Core, "NEST-1", nest, false);
            inNest.Save();
            // ShopRows.Count returns the query's scalar, which here is the nest ID rather than a
            // row count.
            Assert.Equal(nest, ShopRows.Count(_Core, "SELECT intIDNest FROM ISObject WHERE intIDISObject = @p0", inNest.IDISObject));
            Assert.Throws<EdbItmNotExists>(() => new Order(_Core, "NEST-1", nest + 1, true));
        }
    }
}
