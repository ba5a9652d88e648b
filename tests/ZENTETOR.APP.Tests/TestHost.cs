// Test helper: the real Server in-process on a free loopback port, the real App on the Host's platform part, and the
// user's hands (commands, dialog answers, what was printed).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZENTETOR.APP.DataService;
using ZENTETOR.Host;
using ZENTETOR.Server;
using ZENTETOR.APP.Models.Enums;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENTETOR.APP.Tests
{
    public static class TestHost
    {
        static readonly StringBuilder output = new StringBuilder();
        static readonly TextWriter writer = TextWriter.Synchronized(new StringWriter(output));
        static readonly HostInput input = new HostInput();
        static readonly HttpClient http = new HttpClient();
        static int phones, requests;

        /// <summary>The in-process server's base address, ending with '/'.</summary>
        public static readonly string Server = StartServer();

        /// <summary>Set when the app called IPlatformImplement.CloseApp.</summary>
        public static bool Closed;

        static string StartServer()
        {
            Console.SetOut(writer);
            Console.SetIn(input);
            var server = ServerApp.Create("http://127.0.0.1:0");
            server.Use(async (context, next) =>
            {
                Interlocked.Increment(ref requests);
                try { await next(); }
                finally { Interlocked.Decrement(ref requests); }
            });
            server.StartAsync().Wait();
            return server.Urls.First().TrimEnd('/') + "/";
        }

        /// <summary>Starts a new App; a fresh data folder (no login) unless keepData (a restart).</summary>
        public static App StartApp(bool keepData = false)
        {
            Platform.Init();
            if (Application.Current != null) Settle();
            if (!keepData)
            {
                var data = Path.Combine(Path.GetTempPath(), "zentetor-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(data);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            }
            WebApiClient.BaseUrl = App.FileHost = Server;
            Closed = false;
            Platform.OnCloseApp = () => Closed = true;
            while (input.ReadLine() != null) { }
            lock (writer) output.Clear();
            var app = Platform.Invoke(() => new App());
            Platform.Start(app);
            Settle();
            return app;
        }

        // Waits until screen and output stay the same, with no request at the server, for 250 ms (at most 3 s): the
        // app's later requests read the token from Settings, so an app finishes its work before the next one starts.
        static void Settle()
        {
            string last = null;
            for (int stable = 0, tries = 0; stable < 5 && tries < 60; tries++, Thread.Sleep(50))
            {
                var now = ScreenText + Output;
                stable = now == last && Volatile.Read(ref requests) == 0 ? stable + 1 : 0;
                last = now;
            }
        }

        /// <summary>Runs a host command; a target not on the screen yet (still loading) is waited for up to 10 s.</summary>
        public static void Run(string command)
        {
            for (var end = DateTime.Now.AddSeconds(10); ; Thread.Sleep(50))
            {
                try { Screen.Run(command); return; }
                catch (NotOnScreenException) when (DateTime.Now < end) { }
            }
        }

        public static string ScreenText => Screen.Render();

        public static Page Top => Screen.Top();

        public static string Output { get { lock (writer) return output.ToString(); } }

        public static void Answer(params string[] lines) { foreach (var line in lines) input.Add(line); }

        public static T Ui<T>(Func<T> f) => Platform.Invoke(f);

        public static void Ui(Action a) => Platform.Invoke(a);

        public static string WaitFor(string text) => Poll(() => ScreenText, s => s.Contains(text), $"'{text}' on the screen");

        public static string WaitGone(string text) => Poll(() => ScreenText, s => !s.Contains(text), $"'{text}' gone from the screen");

        public static string WaitOutput(string text) => Poll(() => Output, s => s.Contains(text), $"'{text}' printed");

        public static void Wait(Func<bool> condition, string what = "the condition") =>
            Poll(() => Ui(condition).ToString(), s => s == bool.TrueString, what);

        static string Poll(Func<string> read, Func<string, bool> ok, string what)
        {
            for (var end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(50))
                if (ok(read())) return read();
            Assert.Fail($"no {what} within 10 s. Screen:\n{ScreenText}\nOutput:\n{Output}");
            return null;
        }

        /// <summary>A tiny JPEG file on this machine, for the photo pickers.</summary>
        public static string NewFile(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "zentetor-photos", Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            return path;
        }

        public static string NewPhone() => $"139{Interlocked.Increment(ref phones):D8}";

        /// <summary>Registers (if new) and logs in over the server's HTTP API and stores Settings.LoginUser;
        /// role 加工厂 / 施工队 / 厂家 also saves that registration (approved at once: VIP会员).</summary>
        public static LoginUser LoginAs(string phone, string password, FixedRole role = FixedRole.仅注册账号)
        {
            Send("api/auth/register", null, Form(("phone", phone), ("password", password), ("serviceArea", "北京市,北京市,东城区"), ("serviceAreaCode", "110101")));
            var login = new StringContent(JsonConvert.SerializeObject(new { phone, password, securityCode = "" }), Encoding.UTF8, "application/json");
            var user = Send("api/auth/login", null, login)["data"].ToObject<LoginUser>();
            if (role != FixedRole.仅注册账号)
            {
                var form = role == FixedRole.加工厂 ? "ProcessingPlant" : role == FixedRole.施工队 ? "ImplementTeam" : "Manufacturer";
                Send("api/webapp/save" + form, user.Authorization, Form(("Name", "测试" + phone), ("Contact", "测试"), ("Phone", phone)));
                user = Send("api/auth/login", null, new StringContent(JsonConvert.SerializeObject(new { phone, password }), Encoding.UTF8, "application/json"))["data"].ToObject<LoginUser>();
            }
            Settings.LoginUser = user;
            return user;
        }

        static MultipartFormDataContent Form(params (string Name, string Value)[] fields)
        {
            var form = new MultipartFormDataContent();
            foreach (var (name, value) in fields) form.Add(new StringContent(value), name);
            return form;
        }

        static JObject Send(string path, string token, HttpContent content)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Server + path) { Content = content };
            if (token != null) request.Headers.TryAddWithoutValidation("Authorization", token);
            return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
        }
    }
}
