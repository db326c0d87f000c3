/*
 * Models a member with credentials, and MemberExtension, the same profile without the password
 * hash. Simplified copies a Member into that form so profile data can be answered without the
 * hash. MemberType separates customers from sales persons.
 */
namespace CylaZo.MemberBase.Models
{
    /// <summary>
    /// 会员
    /// </summary>
    public class Member
    {
        /// <summary>
        /// A string key, which the tests fill with a Guid in 32-digit form. It is also placed in
        /// front of the password before hashing.
        /// </summary>
        public string Id { get; set; }

        public string NickName { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// 上级会员Id（销售）
        /// </summary>
        public string ParentIds { get; set; }

        public MemberType MemberType { get; set; }

        /// <summary>
        /// 密码哈希，见 BasicAuthenticationAttribute
        /// </summary>
        public string PasswordHash { get; set; }

        /// <summary>
        /// 不含密码哈希的会员资料
        /// </summary>
        public MemberExtension Simplified()
        {
            return new MemberExtension { Id = Id, NickName = NickName, PhoneNumber = PhoneNumber, ParentIds = ParentIds, MemberType = MemberType };
        }
    }

    /// <summary>
    /// 会员资料（不含凭据），数据库中为 Member 表的视图
    /// </summary>
    public class MemberExtension
    {
        public string Id { get; set; }

        public string NickName { get; set; }

        public string PhoneNumber { get; set; }

        public string ParentIds { get; set; }

        public MemberType MemberType { get; set; }
    }

    public enum MemberType
    {
        Customer = 0,
        SalesPerson = 1
    }
}
