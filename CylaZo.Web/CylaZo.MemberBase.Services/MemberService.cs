/*
 * Looks members up by key, delegating to the generic data service.
 */
using CylaZo.Data.Services;
using CylaZo.MemberBase.Models;

namespace CylaZo.MemberBase.Services
{
    public interface IMemberService : IDependency
    {
        Member FindMemberById(string id);
    }

    public class MemberService : IMemberService
    {
        private readonly ICurrencyService _currencyService;

        public MemberService(ICurrencyService currencyService)
        {
            _currencyService = currencyService;
        }

        public Member FindMemberById(string id)
        {
            // Returns null when no member has this Id.
            return _currencyService.GetSingleById<Member>(id);
        }
    }
}
