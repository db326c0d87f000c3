/*
 * Serves a GET action that looks up the member whose id is AuthorizedUser.Id and returns its
 * Simplified form inside an ApiResult.
 */
using CylaZo.WebApi.Filters;
using CylaZo.WebApi.Models;
using CylaZo.MemberBase.Services;
using System.Web.Http;

namespace CylaZo.MemberCenter.ApiControllers
{
    public class MemberInfoController : BaseApiController
    {

        private readonly IMemberService _memberService;

        public MemberInfoController(IMemberService memberService)
        {
            this._memberService = memberService;
        }

        [HttpGet]
        [BasicAuthentication]
        public ApiResult MyMemberInfo()
        {
            ApiResult ret = new ApiResult();
            // The action takes no id from the request, so the record returned is always the one
            // matching the authorized user's id.
            ret.SetData(_memberService.FindMemberById(AuthorizedUser.Id).Simplified());
            return ret;
        }

    }
}
