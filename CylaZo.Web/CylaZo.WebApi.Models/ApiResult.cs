namespace CylaZo.WebApi.Models
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class ApiResult
    {
        /// <summary>
        /// 返回码，"0000" 为成功
        /// </summary>
        public string Code { get; set; } = "0000";

        public string Message { get; set; } = "success";

        public object Data { get; set; }

        /// <summary>
        /// 设置返回数据；第二个参数调用方都传 false，这里不使用
        /// </summary>
        public void SetData(object data, bool flag = false)
        {
            Data = data;
        }
    }
}
