using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RestSharp;
using ZENTETOR.APP.Common;
using ZENTETOR.APP.Models.Rest;

namespace ZENTETOR.APP.DataService
{
    /// <summary>
    /// 服务器接口: every reply is the envelope {"success", "message", "data"}. A transport error or
    /// an unreadable reply becomes a failed ResponseData; HTTP 401 sets Unauthorized.
    /// </summary>
    public static class WebApiClient
    {
        /// <summary>
        /// 服务器地址, ends with '/'
        /// </summary>
        public static string BaseUrl { get; set; } = "http://127.0.0.1:5080/";

        /// <summary>
        /// GET with the login token; the parameters go in the query string.
        /// </summary>
        public static Task<ResponseData<T>> GET<T>(string url, params JsonParameter[] parameters)
        {
            return Execute<T>(Query(url, parameters), true);
        }

        public static Task<ResponseData<T>> GetAllowAnonymous<T>(string url, params JsonParameter[] parameters)
        {
            return Execute<T>(Query(url, parameters), false);
        }

        /// <summary>
        /// POST with the login token as multipart/form-data: one field a parameter (null left out) and
        /// the files that exist on this device (paths from the server are skipped).
        /// </summary>
        public static Task<ResponseData<T>> POST<T>(string url, List<string> files, params JsonParameter[] parameters)
        {
            var request = new RestRequest(url.TrimStart('/'), Method.POST) { AlwaysMultipartFormData = true };

            foreach (var parameter in parameters.Where(p => p.Value != null))
            {
                request.AddParameter(parameter.Name, Text(parameter.Value));
            }

            foreach (var file in files.Where(File.Exists))
            {
                request.AddFile("files", file);
            }

            return Execute<T>(request, true);
        }

        /// <summary>
        /// POST without the login token; the parameters go as one JSON object.
        /// </summary>
        public static Task<ResponseData<T>> PostAllowAnonymous<T>(string url, params JsonParameter[] parameters)
        {
            return Execute<T>(Json(url, parameters.ToDictionary(p => p.Name, p => p.Value)), false);
        }

        /// <summary>
        /// 分页查询 (pageIndex from 0; pageSize 0 gets all)
        /// </summary>
        public static Task<ResponseData<PagerData<T>>> PostPager<T>(string url, int pageIndex, int pageSize)
        {
            return Execute<PagerData<T>>(Json(url, new Dictionary<string, object> { { "pageIndex", pageIndex }, { "pageSize", pageSize } }), true);
        }

        /// <summary>
        /// True when the server reported success. Otherwise the message is shown; on 401 the stored
        /// login is removed and the login page shown.
        /// </summary>
        public static async Task<bool> CheckResponse<T>(ResponseData<T> response)
        {
            if (response.Unauthorized)
            {
                await DialogUtil.Alert(response.Message);
                Settings.LoginUser?.Remove();
                PageUtil.RedirectLoginPage();
                return false;
            }

            if (!response.Success)
            {
                await DialogUtil.Alert(response.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 下载文件 from the file host; a failed download throws.
        /// </summary>
        public static async Task<byte[]> DownloadFile(string fileName)
        {
            var response = await new RestClient(App.FileHost).ExecuteAsync(new RestRequest(fileName, Method.GET));

            if (!response.IsSuccessful)
            {
                throw new Exception($"文件下载失败：{fileName}");
            }

            return response.RawBytes;
        }

        private static RestRequest Query(string url, JsonParameter[] parameters)
        {
            var request = new RestRequest(url.TrimStart('/'), Method.GET);

            foreach (var parameter in parameters.Where(p => p.Value != null))
            {
                request.AddQueryParameter(parameter.Name, Text(parameter.Value));
            }

            return request;
        }

        private static RestRequest Json(string url, Dictionary<string, object> body)
        {
            var request = new RestRequest(url.TrimStart('/'), Method.POST);
            request.AddParameter("application/json", JSON.Serialize(body), ParameterType.RequestBody);

            return request;
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss");
                case bool flag:
                    return flag ? "true" : "false";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static async Task<ResponseData<T>> Execute<T>(RestRequest request, bool authorize)
        {
            try
            {
                var token = authorize ? Settings.LoginUser?.Authorization : null;

                if (token != null)
                {
                    request.AddHeader("Authorization", token);
                }

                var response = await new RestClient(BaseUrl).ExecuteAsync(request);
                var data = string.IsNullOrEmpty(response.Content) ? null : JSON.Deserialize<ResponseData<T>>(response.Content);

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ResponseData<T> { Unauthorized = true, Message = data?.Message ?? "用户授权信息已失效，请重新登录" };
                }

                return data ?? new ResponseData<T> { Message = $"网络请求失败：{response.ErrorMessage ?? response.StatusCode.ToString()}" };
            }
            catch (Exception ex)
            {
                return new ResponseData<T> { Message = $"网络请求失败：{ex.Message}" };
            }
        }
    }
}
