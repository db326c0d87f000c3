/*
 * Tests the member endpoints through TestSite: reading the caller's own profile, refusing bad
 * credentials, paging sales persons, and summing the order amounts of a sales person's customers
 * over a date span. NewMember stores the password hash the same way BasicAuthenticationAttribute
 * checks it, so a request can log in with the phone number and password. NewOrder stores each
 * order on a chosen day of a single month.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CylaZo.MemberBase.Models;
using CylaZo.OrderProcess.Models;
using Xunit;

namespace CylaZo.Tests
{
    public class MemberTests
    {
        private static Member NewMember(MemberType type, string parentId = null, string password = null)
        {
            var id = Guid.NewGuid().ToString("N");
            // The hash is the lowercase hex SHA-256 of the member Id followed by the password.
            // Without a password it stays null, and such a member can never authenticate.
            var hash = password == null ? null : string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(id + password)).Select(b => b.ToString("x2")));
            var member = new Member { Id = id, NickName = "n" + id, PhoneNumber = "p" + id, ParentIds = parentId, MemberType = type, PasswordHash = hash };
            TestSite.Data.Create(member);
            return member;
        }

        private static void NewOrder(Member member, decimal amount, PayStatus pay, OrderStatus status = OrderStatus.Unfinished, int day = 10)
        {
            TestSite.Data.Create(new Order { Id = Guid.NewGuid(), MemberId = member.Id, GoodsAmount = amount, PayStatus = pay, OrderStatus = status, CreateTime = new DateTime(2026, 12, day) });
        }

        [Fact]
        public void MyMemberInfo_answers_the_callers_record_without_the_hash()
        {
            var member = NewMember(MemberType.Customer, password: "secret");
            var data = TestSite.Get("MemberInfo/MyMemberInfo", member.PhoneNumber + ":secret")["Data"];

            Assert.Equal(member.Id, (string)data["Id"]);
            Assert.Equal(member.NickName, (string)data["NickName"]);
            // The answer must carry no PasswordHash value.
            Assert.Null(data["PasswordHash"]);
        }

        [Fact]
        public void A_missing_header_or_a_wrong_password_is_refused()
        {
            var member = NewMember(MemberType.SalesPerson, password: "secret");
            // A missing Authorization header and a wrong password both end in HTTP 401 with code
            // "401", before the action runs.
            Assert.Equal("401", (string)TestSite.Get("MemberInfo/MyMemberInfo", status: 401)["Code"]);
            Assert.Equal("401", (string)TestSite.Get("SalesPerson/MyChildsFee?beginTime=2026-12-01&endTime=2026-12-31&isPay=false", member.PhoneNumber + ":wrong", 401)["Code"]);
        }

        [Fact]
        public void SalesPersonList_pages_the_sales_persons()
        {
            var salesPersons = Enumerable.Range(0, 3).Select(i => NewMember(MemberType.SalesPerson).Id).ToList();
            var customer = NewMember(MemberType.Customer);

            var all = TestSite.Get("SalesPerson/SalesPersonList?pageNo=1&limit=1000")["Data"].Select(m => (string)m["Id"]).ToList();
            // Other tests add sales persons to the same database, so this only checks that these
            // are included and that customers are left out.
            Assert.Subset(all.ToHashSet(), salesPersons.ToHashSet());
            Assert.DoesNotContain(customer.Id, all);

            var page2 = TestSite.Get("SalesPerson/SalesPersonList?pageNo=2&limit=2")["Data"].Select(m => (string)m["Id"]);
            // Pages follow the same Id order as the full list, so page 2 with limit 2 holds items
            // 3 and 4.
            Assert.Equal(all.Skip(2).Take(2), page2);
        }

        [Fact]
        public void MyChildsFee_sums_the_orders_of_the_callers_customers_in_the_span()
        {
            var salesPerson = NewMember(MemberType.SalesPerson, password: "secret");
            var child = NewMember(MemberType.Customer, salesPerson.Id);
            NewOrder(NewMember(MemberType.Customer, salesPerson.Id), 5, PayStatus.Success);
            NewOrder(NewMember(MemberType.Customer), 1000, PayStatus.Success);
            NewOrder(child, 100, PayStatus.Success);
            NewOrder(child, 50, PayStatus.Unpaid);
            NewOrder(child, 30, PayStatus.Success, day: 20);
            NewOrder(child, 70, PayStatus.Success, OrderStatus.Canceled);
            NewOrder(child, 20, PayStatus.Success, OrderStatus.Completed);

            var url = "SalesPerson/MyChildsFee?beginTime=2026-12-01&endTime=2026-12-15&isPay=";
            var all = TestSite.Get(url + "false", salesPerson.PhoneNumber + ":secret")["Data"];
            // Two customers of this sales person have orders in the span. The 1000 order belongs
            // to a customer with no parent and is not counted.
            Assert.Equal(2, (int)all["TotalCount"]);
            // 175 = 5 + 100 + 50 + 20. isPay=false also takes unpaid orders, the 30 order falls
            // outside the span, and the canceled 70 order is left out. The child's own share is
            // 100 + 50 + 20 = 170.
            Assert.Equal(175m, (decimal)all["TotalFee"]);
            Assert.Equal(170m, (decimal)all["MemberFee"].Single(m => (string)m["Id"] == child.Id)["TotalFee"]);

            var paidPage = TestSite.Get(url + "true&limit=1", salesPerson.PhoneNumber + ":secret")["Data"];
            Assert.Single(paidPage["MemberFee"]);
            // With isPay=true only paid orders count, giving 5 + 100 + 20 = 125. TotalFee covers
            // every customer even though limit=1 returns only one MemberFee entry.
            Assert.Equal(125m, (decimal)paidPage["TotalFee"]);
        }
    }
}
