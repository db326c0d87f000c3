/*
 * Business error whose code and message ApiExceptionFilterAttribute returns with HTTP 200.
 */
using System;

namespace CylaZo.WebApi.Models
{
    /// <summary>
    /// 业务异常，以 ApiResult 的返回码和信息返回给调用方
    /// </summary>
    public class WebApiInnerException : Exception
    {
        public string Code { get; }

        public WebApiInnerException(string code, string message) : base(message)
        {
            Code = code;
        }
    }
}
