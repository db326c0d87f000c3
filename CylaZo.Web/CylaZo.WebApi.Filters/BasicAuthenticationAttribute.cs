/*
 * Guards actions with HTTP Basic credentials. The phone number from the header finds the member,
 * and the password is hashed with that member's Id and compared with the stored hash. A match puts
 * the member on the controller's AuthorizedUser for the action to use; any failure short-circuits
 * with a 401 ApiResult.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using CylaZo.Data.Services;
using CylaZo.MemberBase.Models;
using CylaZo.WebApi.Models;

namespace CylaZo.WebApi.Filters
{
    /// <summary>
    /// Basic 认证：Authorization: Basic base64(手机号:密码)，密码哈希为 sha256(会员Id + 密码) 的十六进制小写
    /// </summary>
    public class BasicAuthenticationAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var member = FindMember(actionContext);
            if (member == null)
            {
                // Setting Response ends the pipeline here, so the action never runs.
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized, new ApiResult { Code = "401", Message = "未授权" });
                return;
            }
            ((BaseApiController)actionContext.ControllerContext.Controller).AuthorizedUser = member;
        }

        private static Member FindMember(HttpActionContext actionContext)
        {
            var header = actionContext.Request.Headers.Authorization;
            // A missing header, another scheme or an absent parameter all count as no credentials.
            if (header == null || header.Scheme != "Basic" || header.Parameter == null)
                return null;
            // Splits at the first colon only, so passwords may contain colons. A value without a
            // colon yields one part and is refused.
            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter)).Split(new[] { ':' }, 2);
            if (credentials.Length != 2)
                return null;
            var phoneNumber = credentials[0];
            // Resolved from the request's dependency scope, so it lives only as long as the
            // request.
            var currencyService = (ICurrencyService)actionContext.Request.GetDependencyScope().GetService(typeof(ICurrencyService));
            var member = currencyService.GetSingleByCondition<Member>(m => m.PhoneNumber == phoneNumber);
            // An unknown phone number, or a member whose hash is null, yields no member.
            return member != null && member.PasswordHash == HashPassword(member.Id, credentials[1]) ? member : null;
        }

        private static string HashPassword(string memberId, string password)
        {
            using (var sha256 = SHA256.Create())
            {
                return string.Concat(sha256.ComputeHash(Encoding.UTF8.GetBytes(memberId + password)).Select(b => b.ToString("x2")));
            }
        }
    }
}
