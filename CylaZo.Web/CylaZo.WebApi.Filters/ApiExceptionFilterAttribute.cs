/*
 * Turns any exception that escapes a Web API action into an ApiResult JSON body carrying the
 * exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http.Filters;
using CylaZo.WebApi.Models;

namespace CylaZo.WebApi.Filters
{
    /// <summary>
    /// 全局异常：以 ApiResult 返回，不含堆栈
    /// </summary>
    public class ApiExceptionFilterAttribute : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            var exception = actionExecutedContext.Exception;
            var inner = exception as WebApiInnerException;
            // WebApiInnerException answers HTTP 200 with its own code. ArgumentException and its
            // subclasses answer 400 with code "400". Anything else answers 500 with code "500".
            var status = inner != null ? HttpStatusCode.OK : exception is ArgumentException ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError;
            var result = new ApiResult { Code = inner?.Code ?? ((int)status).ToString(), Message = exception.Message };
            actionExecutedContext.Response = actionExecutedContext.Request.CreateResponse(status, result);
        }
    }
}
