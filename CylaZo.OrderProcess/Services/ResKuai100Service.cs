/*
 * Implements the logistics service: storing tracking headers and detail rows, and querying the
 * remote tracking service over HTTP. Header insert and update go through the shared
 * ICurrencyService. Bulk insert, delete and the newest-node read each open and dispose their own
 * OrderProcessDbContext. Query builds a JSON parameter and signs it with an MD5 digest. It then
 * posts the form through CreatePostHttpResponse and deserializes the JSON reply into
 * ResKuai100Model.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CylaZo.Data.Services;
using CylaZo.OrderProcess.Models;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text;
using System.Net.Security;
using System.Configuration;

namespace CylaZo.OrderProcess.Services
{
    /// <summary>
    /// 物流接口方法实现类
    /// </summary>
    public class ResKuai100Service : IResKuai100Service
    {
        private readonly ICurrencyService _currencyService;

        public ResKuai100Service(ICurrencyService currencyService)
        {
            _currencyService = currencyService;
        }

        /// <summary>
        /// 添加物流信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Guid SaveOrderLogistics(OrderLogistics model)
        {
            // The key is written onto the caller's model, so the returned Id and model.Id are the
            // same value after the call.
            model.Id = Data.KeyGenerator.GetGuidKey();
            _currencyService.Create(model);
            return model.Id;
        }
        /// <summary>
        ///批量添加物流详情
        /// </summary>
        /// <param name="modellist"></param>
        /// <returns></returns>
        public bool Createlist(List<OrderLogisticsDetail> modellist)
        {
            // A short-lived context serves one SaveChanges; with an empty list nothing is saved
            // and the result is false.
            using (var dbContext = new OrderProcessDbContext())
            {
                dbContext.OrderLogisticsDetail.AddRange(modellist);
                return dbContext.SaveChanges() > 0;
            }
           
        }
        /// <summary>
        /// 更新物流信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateOrderLogistics(OrderLogistics model)
        {

            return _currencyService.Update(model);

        }
        /// <summary>
        /// 删除物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        public int DeleteOrderLogisticsDetail(Guid orderLogisticsId)
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                // One SQL statement removes every detail row of the header, with the Guid bound as
                // @p0; the number of deleted rows is returned, 0 when none existed.
                return dbContext.Database.ExecuteSqlCommand("delete from bnt_Order_Logistics_detail where OrderLogisticsId=@p0", orderLogisticsId);

            }
        }
        /// <summary>
        /// 查询物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        public List<OrderLogisticsDetail> GetOrderLogisticsDetail(Guid orderLogisticsId)
        {
            return _currencyService.GetList<OrderLogisticsDetail>(o => o.OrderLogisticsId == orderLogisticsId);
        }
        /// <summary>
        /// 获取最新物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        public OrderLogisticsDetail GetNewOrderLogisticsDetail(Guid orderLogisticsId)
        {

            using (var dbContext = new OrderProcessDbContext())
            {
                // Newest node by Time; FirstOrDefault runs the query before the context is
                // disposed and gives null when the header has no rows.
                return dbContext.OrderLogisticsDetail.Where(o => o.OrderLogisticsId == orderLogisticsId).OrderByDescending(o => o.Time).FirstOrDefault();
            }
        }

        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
        /// <summary>
        /// 验证服务器证书回调
        /// </summary>
        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // Any SSL policy error, such as a name mismatch or a broken chain, makes the handshake
            // fail.
            return errors == SslPolicyErrors.None; //仅接受有效证书
        }

        /// <summary>
        /// 建立Http POST连接
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="parameters">请求参数</param>
        /// <param name="charset">编码</param>
        /// <returns>HttpWebResponse.</returns>
        public static HttpWebResponse CreatePostHttpResponse(string url, IDictionary<string, string> parameters, Encoding charset)
        {
            //HTTPS请求
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            // The validation callback set just above lives on ServicePointManager, which is
            // process-wide, so it applies to every later HTTPS request in the application.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = DefaultUserAgent;
            //如果需要POST数据  
            if (!(parameters == null || parameters.Count == 0))
            {
                StringBuilder buffer = new StringBuilder();
                int i = 0;
                // Pairs are joined as key=value with & between them in the dictionary's
                // enumeration order, e.g. a=1 and b=2 give a=1&b=2; keys and values are written as
                // given.
                foreach (string key in parameters.Keys)
                {
                    if (i > 0)
                    {
                        buffer.AppendFormat("&{0}={1}", key, parameters[key]);
                    }
                    else
                    {
                        buffer.AppendFormat("{0}={1}", key, parameters[key]);
                    }
                    i++;
                }
                // The body is encoded with the given charset and written before GetResponse; with
                // no parameters the POST goes out without a body.
                byte[] data = charset.GetBytes(buffer.ToString());
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }

            //确保 header 的 Content-Type 属性，必须为 "application/x-www-form-urlencoded"
            return request.GetResponse() as HttpWebResponse;

        }
        /// <summary>
        /// 物流请求接口方法
        /// </summary>
        /// <param name="typeCom">快递公司编码</param>
        /// <param name="nu">物流单号</param>
        /// <returns></returns>
        public ApiModels.ResKuai100Model Query(string typeCom, string nu)
        {
            //查询地址
            const string url = "http://poll.kuaidi100.com/poll/query.do";

            Encoding coding = Encoding.GetEncoding("utf-8");

            //入参
            string param = "{\"com\":\"" + typeCom + "\",\"num\":\"" + nu + "\",\"from\":\"\",\"to\":\"\"}";
            string key = "YOUR_CUSTOMER_KEY";
            string secret = "YOUR_SECRET";
            var md5 = new MD5CryptoServiceProvider();
            // The digest input is param, then secret, then key. Its 16 bytes become 32 hex
            // characters, two lowercase digits per byte (e.g. 0x0A gives 0a), and the whole string
            // is uppercased.
            var bytes = coding.GetBytes(param + secret + key);
            var hash = md5.ComputeHash(bytes);
            String signs = "";
            for (int i = 0; i < hash.Length; i++)
            {
                signs += hash[i].ToString("x2");

            }
            string sign = signs.ToUpper();

            //请求构造
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            // Three form fields are sent: the JSON param, the customer key and the uppercase sign.
            // They are posted to the Kuaidi100QueryUrl app setting when it is set, otherwise to
            // the built-in address.
            parameters.Add("param", param);
            parameters.Add("customer", key);
            parameters.Add("sign", sign);

            //发送POST请求
            HttpWebResponse wr = CreatePostHttpResponse(ConfigurationManager.AppSettings["Kuaidi100QueryUrl"] ?? url, parameters, coding);

            // The reply is read fully as text before the response is closed; Json.NET matches
            // names such as com and nu to the model's properties without regard to case.
            var res = new StreamReader(wr.GetResponseStream()).ReadToEnd();
            wr.Close();
            // Fields missing from the reply stay null, and a null State is what the controller
            // treats as a failed query.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiModels.ResKuai100Model>(res);

        }

    }
}
