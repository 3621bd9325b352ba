/*
 * Checks the order delivery method against a real database, using a fresh business core for each
 * test instance. The helpers insert raw rows with SQL and return the new identity, so each test
 * builds its own order and delivery-method rows and shares nothing with other tests. Log checks
 * read the order's delivery-state-change entries. They show which changes were logged, whether the
 * method's save or the order's save wrote them, and in what order. Texts that depend on culture
 * are checked under a UI culture that is swapped in only for the duration of one action.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;
using DeliveryState = Quaretix.InShop.MicroCore.BaseElements.EnumDeliveryState;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// xUnit creates one StandInFixture for the whole class and passes it to every test instance,
    /// so only state created through the fixture is shared.
    /// </summary>
    public class OrderDeliveryMethodTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public OrderDeliveryMethodTests(StandInFixture fixture)
        {
            // xUnit builds a new instance for each test, so each test gets its own core from the
            // shared fixture.
            _Core = fixture.NewCore();
        }

        private int Insert(string sql, params SqlParameter[] pars)
        {
            // Adding SELECT SCOPE_IDENTITY() to the same batch returns the identity generated by
            // this insert in this scope, not one from a trigger. It arrives as a decimal, which
            // Convert.ToInt32 turns into the id.
            return Convert.ToInt32(_Core.DBEngineMod.ExecuteScalar(CommandType.Text, sql + "; SELECT SCOPE_IDENTITY()", pars));
        }

        private Order AddOrder()
        {
            // An order needs its ISObject row first, typed ORDER and given a new GUID as unique
            // id. The Orders row then points at it, and the Order is loaded by the new order id.
            int isObject = Insert("INSERT INTO ISObject (intIDISObjectType, strUniqueID) VALUES (@t, @u)",
                new SqlParameter("@t", (int)ISObjectTypeEnum.ORDER), new SqlParameter("@u", Guid.NewGuid().ToString()));
            return new Order(_Core, Insert("INSERT INTO Orders (intIDISObject) VALUES (@i)", new SqlParameter("@i", isObject)));
        }

        private int AddDeliveryMethod(Order order, short state, string shippingCode, bool confirmed)
        {
            // Writes the row directly and bypasses the business object. Creating it therefore logs
            // nothing, and the stored state and code become the "old" values for later changes.
            return Insert("INSERT INTO OrderDeliveryMethod (intIDOrder, intDeliveryState, strShippingCode, bitOriginallyConfirmedByCustomer) VALUES (@o, @s, @c, @b)",
                new SqlParameter("@o", order.IDOrder), new SqlParameter("@s", state), new SqlParameter("@c", shippingCode), new SqlParameter("@b", confirmed));
        }

        /// <summary>
        /// Template key, addInfo and detail of the stored log entries of the order.
        /// </summary>
        private string[] Logs(Order order)
        {
            // Reaches the log through the order ISObject's log holder and keeps only
            // delivery-state-change records. Ordering by log id returns entries in the order they
            // were written.
            using (SqlDataReader r = _Core.DBEngineMod.ExecuteReader(CommandType.Text,
                "SELECT l.strTemplateKey, l.strAddInfo, l.strDetail FROM ObjectLog l JOIN ISObject i ON i.intIDLogHolder = l.intIDLogHolder WHERE i.intIDISObject = @i AND l.intRecordType = @t ORDER BY l.intIDObjectLog",
                new SqlParameter("@i", order.IDISObject), new SqlParameter("@t", (short)EnumLogRecordType.DELIVERYSTATECHANGE)))
            {
                var res = new System.Collections.Generic.List<string>();
                while (r.Read())
                    res.Add(r.GetString(0) + "|" + r.GetString(1) + "|" + (r.IsDBNull(2) ? "" : r.GetString(2)));
                return res.ToArray();
            }
        }

        private static void WithUICulture(string name, Action action)
        {
            // The previous culture is put back in the finally block even when an assertion inside
            // the action throws, so the culture does not leak into later work on the same thread.
            CultureInfo prev = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            try { action(); }
            finally { Thread.CurrentThread.CurrentUICulture = prev; }
        }

        [Fact]
        public void DeliveryMethodIsAttachedToAnOrderAndItsSaveSavesTheOrder()
        {
            Order order = AddOrder();
            DeliveryMethod method = new DeliveryMethod(_Core, Insert("INSERT INTO DeliveryMethod (intIDISObject) VALUES (NULL)"));
            // Creating a method without an order must fail at once with this exact message.
            OrderMissingException e = Assert.Throws<OrderMissingException>(() => new OrderDeliveryMethod(_Core, null, method));
            Assert.Equal("OrderDeliveryMethod: Order cannot be empty!", e.Message);

            OrderDeliveryMethod odm = new OrderDeliveryMethod(_Core, order, method);
            odm.ShippingCode = "NEW1";
            odm.DeliveryState = 1;
            // Changing the delivery method marks the owning order's ISObject as UPDATED. Once
            // odm.Save has run, the order reads UNCHANGED, which shows the method's save also
            // saved the order.
            Assert.Equal(EnumSaveState.UPDATED, order.ISObject.SaveState);
            odm.Save();

            OrderDeliveryMethod loaded = new OrderDeliveryMethod(_Core, odm.IDOrderDeliveryMethod);
            Assert.Equal(order.IDOrder, loaded.IDOrder);
            Assert.Equal(method.IDDeliveryMethod, loaded.DeliveryMethod.IDDeliveryMethod);
            Assert.Equal("NEW1", loaded.ShippingCode);
            // The save created an ISObject of the delivery-method type for the new row.
            Assert.Equal((int)ISObjectTypeEnum.ORDERDELIVERYMETHOD, loaded.ISObject.IDISObjectType);
            Assert.Equal(EnumSaveState.UNCHANGED, order.ISObject.SaveState);
            // a new delivery method logs its state but not its first tracking code
            Assert.StartsWith("DeliveryStateUpdated|0;1|", Logs(order).Single());
        }

        [Fact]
        public void DeliveryMethodSavedWithinTheOrdersSaveLeavesTheLogToTheOrder()
        {
            Order order = AddOrder();
            OrderDeliveryMethod odm = new OrderDeliveryMethod(_Core, AddDeliveryMethod(order, 1, "", false));
            odm.DeliveryState = 2;
            // While the order is the core's main saving object, the method's save still stores its
            // row, but no log entry is written. The order's own save then writes exactly one
            // entry. The finally block clears MainSavingObject so a failed save does not leave the
            // core in that mode.
            _Core.MainSavingObject = order;
            try { odm.Save(); }
            finally { _Core.MainSavingObject = null; }

            Assert.Equal(2, new OrderDeliveryMethod(_Core, odm.IDOrderDeliveryMethod).DeliveryState);
            Assert.Empty(Logs(order));
            odm.Order.Save();
            Assert.Single(Logs(order));
        }

        [Fact]
        public void ChangesOfTwoDeliveryMethodsReachTheOneLogOfTheOrder()
        {
            Order order = AddOrder();
            AddDeliveryMethod(order, 0, "", false);
            AddDeliveryMethod(order, 0, "", false);
            // Loads both rows of the order. Changing both and calling SaveCollection gives two
            // entries in the single log of the order.
            OrderDeliveryMethodCollection methods = new OrderDeliveryMethodCollection(_Core, "OrderDeliveryMethods", order);
            methods[0].DeliveryState = 1;
            methods[1].DeliveryState = 2;
            methods.SaveCollection();
            Assert.Equal(2, Logs(order).Length);
        }

        [Fact]
        public void TrackingCodeStateAndCancellationChangesAreLoggedToTheOrder()
        {
            Order order = AddOrder();
            OrderDeliveryMethod odm = new OrderDeliveryMethod(_Core, AddDeliveryMethod(order, 2, "A", false));
            // en-US is needed because the log detail holds state names in the UI culture, as in
            // "Expedited —> Delivered".
            WithUICulture("en-US", () =>
            {
                odm.ShippingCode = "B";
                odm.DeliveryState = 4;
                odm.DeliveryCancelled = true;
                // Setting the same three values a second time logs nothing more, so exactly three
                // entries are expected, one for each kind of change.
                odm.ShippingCode = "B";
                odm.DeliveryState = 4;
                odm.DeliveryCancelled = true;
            });
            // Moving to state 4 and cancelling stamp DeliveredOn and CancelledOn with the current
            // time. The check allows up to one minute.
            Assert.True((DateTime.Now - odm.DeliveredOn).TotalMinutes < 1);
            Assert.True((DateTime.Now - odm.CancelledOn).TotalMinutes < 1);
            odm.Save();

            // Entries follow the order of the setters: shipping code, then state, then
            // cancellation. addInfo holds "old;new", so the code change from A to B reads "A;B".
            Assert.Equal(new[] { "DeliveryShippingCodeUpdated|A;B|A —> B", "DeliveryStateUpdated|2;4|Expedited —> Delivered", "DeliveryCancelled|True|" }, Logs(order));
            OrderDeliveryMethod loaded = new OrderDeliveryMethod(_Core, odm.IDOrderDeliveryMethod);
            Assert.True(loaded.DeliveryCancelled);
            // The delivery time was stored, rather than the DBEngine.DATETIME_NULL_VALUE marker.
            Assert.NotEqual(DBEngine.DATETIME_NULL_VALUE, loaded.DeliveredOn);
        }

        [Fact]
        public void DeliveryStateNamesFollowTheUICulture()
        {
            // The name is looked up in the current UI culture. For the value 7 the name is null
            // rather than an exception.
            WithUICulture("cs-CZ", () => Assert.Equal("Doručeno", _Core.getDeliveryStateName(DeliveryState.DELIVERED)));
            WithUICulture("en-US", () =>
            {
                Assert.Equal("Not defined", _Core.getDeliveryStateName(DeliveryState.NoTDEFINED));
                Assert.Null(_Core.getDeliveryStateName((DeliveryState)7));
            });
        }

        [Fact]
        public void OnlyLaterDeliveryStatesAreAvailable()
        {
            Order order = AddOrder();
            // Only states after the current one are offered. A new method gets the four listed
            // states, a stored state of 2 gives ONTHEROAD and DELIVERED, and a stored state of 4
            // gives none.
            Assert.Equal(new[] { DeliveryState.WAITINGFOREXPEDITION, DeliveryState.EXPEDITED, DeliveryState.ONTHEROAD, DeliveryState.DELIVERED },
                new OrderDeliveryMethod(_Core).AvalaibleDeliveryStates());
            Assert.Equal(new[] { DeliveryState.ONTHEROAD, DeliveryState.DELIVERED },
                new OrderDeliveryMethod(_Core, AddDeliveryMethod(order, 2, "", false)).AvalaibleDeliveryStates());
            Assert.Empty(new OrderDeliveryMethod(_Core, AddDeliveryMethod(order, 4, "", false)).AvalaibleDeliveryStates());
        }

        [Fact]
        public void PricesAreConvertedAndRoundedToTheTargetCurrency()
        {
            Currency currency = new Currency(_Core, Insert("INSERT INTO Currency (intDecimals) VALUES (2)"));
            OrderDeliveryMethod odm = new OrderDeliveryMethod(_Core);
            odm.PackingPrice = 125;
            odm.PackingPriceWithVAT = 151.25;
            odm.PostagePrice = 12.3;
            odm.PostagePriceWithVAT = 99.9;
            odm.SumPrice = 137.3;
            odm.SumPriceWithVAT = 251.15;

            // Each price is multiplied by 0.04 and rounded to the currency's 2 decimals on its
            // own. For example 125 becomes 5, 12.3 becomes 0.492 and then 0.49, 99.9 becomes 3.996
            // and then 4, and 251.15 becomes 10.046 and then 10.05.
            odm.MultiplyPricesWithRate(0.04, currency);

            Assert.Equal(new[] { 5, 6.05, 0.49, 4, 5.49, 10.05 },
                new[] { odm.PackingPrice, odm.PackingPriceWithVAT, odm.PostagePrice, odm.PostagePriceWithVAT, odm.SumPrice, odm.SumPriceWithVAT });
        }

        [Fact]
        public void DeliveryOptionIsReadByName()
        {
            OrderDeliveryMethod odm = new OrderDeliveryMethod(_Core);
            Assert.Null(odm.getDeliveryOption("Branch"));
            // Options are separated by semicolons as name=value. Names match without regard to
            // case, a name with no '=' yields an empty string, and an unknown name or no options
            // at all yields null.
            odm.DeliveryOption = "Branch=123;COD=1;Note";
            Assert.Equal("123", odm.getDeliveryOption("BRANCH"));
            Assert.Equal("", odm.getDeliveryOption("note"));
            Assert.Null(odm.getDeliveryOption("x"));
        }

        [Fact]
        public void FirstOriginallyConfirmedDeliveryMethodOfTheOrderIsFound()
        {
            Order order = AddOrder(), other = AddOrder();
            // The other order's confirmed method must not count. Of the order's three methods, the
            // first confirmed one in id order is the second row inserted.
            AddDeliveryMethod(other, 0, "", true);
            AddDeliveryMethod(order, 0, "", false);
            int second = AddDeliveryMethod(order, 0, "", true);
            AddDeliveryMethod(order, 0, "", true);

            OrderDeliveryMethodCollection methods = new OrderDeliveryMethodCollection(_Core, "OrderDeliveryMethods", order);
            Assert.Equal(3, methods.Count);
            Assert.Equal(second, methods.GetFirstOriginallyConfirmed().IDOrderDeliveryMethod);

            Order none = AddOrder();
            AddDeliveryMethod(none, 0, "", false);
            // When no method of the order was confirmed by the customer, the result is null.
            Assert.Null(new OrderDeliveryMethodCollection(_Core, "OrderDeliveryMethods", none).GetFirstOriginallyConfirmed());
        }
    }
}
