/*
 * EF6 context over the CylaZo connection string that exposes orders, their logistics traces and
 * details, and members. CurrencyService opens and disposes its own instance for each call.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using CylaZo.MemberBase.Models;
using CylaZo.OrderProcess.Models;

namespace CylaZo.OrderProcess
{
    /// <summary>
    /// 数据库上下文（连接字符串 CylaZo），表见 App_Data/Schema.sql
    /// </summary>
    public class OrderProcessDbContext : DbContext
    {
        public OrderProcessDbContext() : base("name=CylaZo")
        {
        }

        public DbSet<Order> Order { get; set; }

        public DbSet<OrderLogistics> OrderLogistics { get; set; }

        public DbSet<OrderLogisticsDetail> OrderLogisticsDetail { get; set; }

        public DbSet<Member> Member { get; set; }

        public DbSet<MemberExtension> MemberExtension { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without pluralization each set maps to a table named exactly like its class, so
            // Order rather than Orders.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
