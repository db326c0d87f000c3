/*
 * Tests the ResKuai100 endpoints end to end. Each test writes shipments for the local courier
 * stub, creates an order that carries a tracking number, and then calls the API through TestSite,
 * checking both the answer and the stored trace. Courier has to run before the API is asked, so
 * that the stub is running and holds the right shipments.
 */
using System;
using System.Linq;
using CylaZo.OrderProcess.Models;
using Xunit;

namespace CylaZo.Tests
{
    public class LogisticsTests
    {
        /// <summary>
        /// Builds one stub shipment. ischeck becomes "1" only for state "3". Event i is timestamped
        /// i hours after a fixed start, so with two events the later one is one hour after the
        /// first.
        /// </summary>
        private static object Shipment(string nu, string state, params string[] events)
        {
            return new
            {
                com = "yuantong", nu, state, ischeck = state == "3" ? "1" : "0",
                data = events.Select((context, i) => new { time = new DateTime(2026, 12, 1).AddHours(i).ToString("yyyy-MM-dd HH:mm:ss"), context })
            };
        }

        /// <summary>
        /// Wraps the shipments with a customers entry and replaces the whole data file, so
        /// shipments from earlier calls are gone.
        /// </summary>
        private static void Courier(params object[] shipments)
        {
            TestSite.Courier(new { customers = new { YOUR_CUSTOMER_KEY = "YOUR_SECRET" }, shipments });
        }

        /// <summary>
        /// Inserts an order that has a courier code and a tracking number but no member or amount.
        /// It returns the order's Id for the orderId query parameter.
        /// </summary>
        private static Guid NewOrder(string shippingNo)
        {
            var order = new Order { Id = Guid.NewGuid(), ShippingName = "圆通速递", ShippingCode = "yuantong", ShippingNo = shippingNo, CreateTime = DateTime.Now };
            TestSite.Data.Create(order);
            return order.Id;
        }

        [Fact]
        public void ResKuai_asks_the_courier_and_stores_the_trace()
        {
            Courier(Shipment("R1", "0", "揽收", "到达转运中心"));
            var orderId = NewOrder("R1");

            var data = TestSite.Get("ResKuai100/ResKuai?orderId=" + orderId)["Data"];

            Assert.Equal("R1", (string)data["ShippingNo"]);
            Assert.Equal("圆通速递", (string)data["ShippingName"]);
            // Events come back newest first: the stub lists pickup then transfer, and the API
            // returns transfer then pickup.
            Assert.Equal(new[] { "到达转运中心", "揽收" }, data["OrderLogisticsDetailModels"].Select(d => (string)d["Context"]));
            var stored = TestSite.Data.GetSingleByCondition<OrderLogistics>(o => o.OrderId == orderId);
            // Both events are also stored as detail rows under the one logistics record for the
            // order.
            Assert.Equal(2, TestSite.Data.GetList<OrderLogisticsDetail>(d => d.OrderLogisticsId == stored.Id).Count);
        }

        [Fact]
        public void NewResKuai_answers_the_newest_event()
        {
            Courier(Shipment("N1", "0", "揽收", "派件中"));
            var data = TestSite.Get("ResKuai100/NewResKuai?orderId=" + NewOrder("N1"))["Data"];

            Assert.Equal("派件中", (string)data["StateContext"]);
            // The newest event is the second one, so its time is the start plus one hour.
            Assert.Equal(new DateTime(2026, 12, 1, 1, 0, 0), (DateTime)data["StateAddTime"]);
        }

        [Fact]
        public void The_trace_follows_the_courier_until_signed_then_stays_stored()
        {
            Courier(Shipment("S1", "0", "揽收"));
            var url = "ResKuai100/ResKuai?orderId=" + NewOrder("S1");
            TestSite.Get(url);

            Courier(Shipment("S1", "3", "揽收", "已签收"));
            // Once the signed state "3" is reported, the refreshed trace holds both events.
            Assert.Equal(2, TestSite.Get(url)["Data"]["OrderLogisticsDetailModels"].Count());

            Courier(Shipment("S1", "4", "揽收", "已签收", "退签"));
            var details = TestSite.Get(url)["Data"]["OrderLogisticsDetailModels"];
            // After signing, the stored trace is no longer refreshed, so the third event from the
            // stub is not returned. Sorting both sides means only the set of contexts is compared.
            Assert.Equal(new[] { "揽收", "已签收" }.OrderBy(c => c), details.Select(d => (string)d["Context"]).OrderBy(c => c));
        }

        [Fact]
        public void Errors_answer_as_ApiResults()
        {
            Courier();
            // An empty order id is refused with HTTP 400 and code "400". This is how
            // ApiExceptionFilterAttribute answers an ArgumentException.
            Assert.Equal("400", (string)TestSite.Get("ResKuai100/ResKuai?orderId=" + Guid.Empty, status: 400)["Code"]);
            // An id that matches no order gives business code "0001" with HTTP 200, the status the
            // filter uses for WebApiInnerException.
            Assert.Equal("0001", (string)TestSite.Get("ResKuai100/NewResKuai?orderId=" + Guid.NewGuid())["Code"]);

            var unknown = TestSite.Get("ResKuai100/ResKuai?orderId=" + NewOrder("X404"));
            // A tracking number the stub does not know gives code "0002" together with the
            // courier's failure message.
            Assert.Equal("0002", (string)unknown["Code"]);
            Assert.Equal("物流查询失败:查询无结果，请隔段时间再查", (string)unknown["Message"]);
        }
    }
}
