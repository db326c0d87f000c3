/*
 * Base controller that lets BasicAuthenticationAttribute hand the authenticated member to the
 * action.
 */
using System.Web.Http;
using CylaZo.MemberBase.Models;

namespace CylaZo.WebApi.Models
{
    public class BaseApiController : ApiController
    {
        /// <summary>
        /// [BasicAuthentication] 验证通过的会员
        /// </summary>
        public Member AuthorizedUser { get; set; }
    }
}
