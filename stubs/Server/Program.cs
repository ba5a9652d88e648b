// Stands in for the app's backend, which is not available here: an ASP.NET Core minimal API serving every
// endpoint the app calls (plus login, sign-up code and register), with in-memory state (State.cs), uploads,
// the agreement files and advert images. It also does the back office's part: it prints each SMS it would
// send and approves a role registration at once.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.StaticFiles;

namespace ZENTETOR.Server
{
    public record Reply(bool Success, string Message, object Data);
    public record Pager<T>(long Total, List<T> Data);

    /// <summary>One request as the handlers see it: its parameters (query, form or JSON body), uploads and user.</summary>
    public class Req
    {
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Uploaded file name and its URL, in the order the app sent them.</summary>
        public readonly List<(string Name, string Url)> Uploads = new List<(string Name, string Url)>();
        public IFormFileCollection Files;
        public User User;
        public string BaseUrl;

        public string this[string key] => Fields.TryGetValue(key, out var v) && !string.IsNullOrEmpty(v) ? v : null;
        public long Long(string key) => long.TryParse(this[key], out var v) ? v : 0;
        public int Int(string key) => int.TryParse(this[key], out var v) ? v : 0;
        public bool Bool(string key) => bool.TryParse(this[key], out var v) && v;
        public DateTime? Date(string key) => DateTime.TryParse(this[key], CultureInfo.InvariantCulture, DateTimeStyles.None, out var v) ? v : null;

        /// <summary>A comma-joined image field: URLs stay, a device path becomes the URL of the next upload of that name.</summary>
        public string Images(string key) => string.Join(",", (this[key] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(e => e.StartsWith("http://") || e.StartsWith("https://") ? e : Take(FileName(e)))
            .Where(e => e != null));

        // Same-named uploads are matched in the order they came, each once.
        string Take(string name)
        {
            var i = Uploads.FindIndex(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) return null;
            var url = Uploads[i].Url;
            Uploads.RemoveAt(i);
            return url;
        }

        public static string FileName(string path) => Path.GetFileName(path.Replace('\\', '/'));
    }

    public static class ServerApp
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, Converters = { new DateConverter() } };
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        static long uploads;

        static Reply Ok(string message, object data = null) => new Reply(true, message, data);
        static Reply Fail(string message) => new Reply(false, message, null);
        static User FindUser(string phone) => State.Users.FirstOrDefault(u => u.Phone == phone);
        static TaskItem FindTask(long id) => State.Tasks.FirstOrDefault(t => t.Id == id);

        public static WebApplication Create(string url)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();

            void Api(string verb, string path, bool auth, Func<Req, Reply> handler) =>
                app.MapMethods(path, new[] { verb }, async (HttpContext ctx) =>
                {
                    try
                    {
                        var req = await Read(ctx.Request);
                        if (auth && req.User == null)
                            return Results.Content(JsonSerializer.Serialize(Fail("用户授权信息已失效，请重新登录"), Json), "application/json", Encoding.UTF8, 401);
                        await SaveUploads(req);
                        lock (State.Sync)
                            return Results.Content(JsonSerializer.Serialize(handler(req), Json), "application/json", Encoding.UTF8);
                    }
                    catch (Exception e)
                    {
                        return Results.Content(JsonSerializer.Serialize(Fail(e.Message), Json), "application/json", Encoding.UTF8);
                    }
                });

            // Account
            Api("POST", "/api/auth/login", false, r =>
            {
                var user = FindUser(r["phone"]);
                if (user == null || user.Password != r["password"])
                    return Fail("手机号或密码错误");
                var token = Guid.NewGuid().ToString("N");
                State.Tokens[token] = user.Id;
                var data = JsonSerializer.SerializeToNode(user, Json).AsObject();
                data["authorization"] = token;
                return Ok("登录成功", data);
            });
            Api("POST", "/api/auth/sendRegisterCode", false, r =>
                FindUser(r["phone"]) != null ? Fail("该手机号已注册") : SendSms(r["phone"], r["code"]));
            Api("POST", "/api/auth/register", false, r =>
            {
                if (FindUser(r["phone"]) != null)
                    return Fail("该手机号已注册");
                State.Users.Add(new User
                {
                    Id = State.NextId++, Account = r["phone"], Name = r["phone"], Phone = r["phone"], Password = r["password"],
                    ServiceArea = r["serviceArea"], ServiceAreaCode = r["serviceAreaCode"], Photo = r.Uploads.FirstOrDefault().Url ?? "",
                    FixedRole = 10, RoleName = State.RoleNames[10], MemberType = 0, MemberTypeName = "普通会员"
                });
                return Ok("注册成功，请登录");
            });
            Api("POST", "/api/auth/checkPhone", false, r =>
                FindUser(r["phone"]) == null ? Fail("该手机号尚未注册") : Ok("手机号验证通过"));
            // The server makes the reset code and texts it; a reset needs that code back.
            Api("POST", "/api/auth/sendResetPasswordCode", false, r =>
                FindUser(r["phone"]) == null ? Fail("该手机号尚未注册")
                    : SendSms(r["phone"], State.ResetCodes[r["phone"]] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString()));
            Api("POST", "/api/auth/resetPassword", false, r =>
            {
                var user = FindUser(r["phone"]);
                if (user == null)
                    return Fail("该手机号尚未注册");
                if (!State.ResetCodes.TryGetValue(user.Phone, out var code) || code != r["code"])
                    return Fail("短信验证码错误");
                State.ResetCodes.Remove(user.Phone);
                user.Password = r["password"];
                return Ok("密码重置成功，请使用新密码登录");
            });
            Api("GET", "/api/auth/getUserInfo", true, r => Ok("获取成功", r.User));

            // Home, options and regions
            Api("GET", "/api/webapp/getAdvert", false, r => Ok("获取成功", State.Seed.Adverts.Select(a => r.BaseUrl + "adverts/" + a).ToList()));
            Api("GET", "/api/webapp/getServiceScope", true, r => Ok("获取成功", State.Seed.ServiceScope));
            Api("GET", "/api/webapp/getImplementTeamServiceScope", true, r => Ok("获取成功", State.Seed.ImplementTeamServiceScope));
            Api("GET", "/api/webapp/getInstallScope", true, r => Ok("获取成功", State.Seed.InstallScope));
            Api("GET", "/api/webapp/getChinaProvince", false, r => Ok("获取成功", State.Seed.Provinces));

            // Task pool
            Api("POST", "/api/webapp/getTaskPool", false, r => Page(r, State.Tasks.Where(t => t.Status == 2)));
            Api("GET", "/api/webapp/getTaskPool", true, r =>
                FindTask(r.Long("id")) is TaskItem t ? Ok("获取成功", t) : Fail("任务不存在"));
            Api("POST", "/api/webapp/getMyTaskPool", true, r => Page(r, State.Tasks.Where(t => t.UserId == r.User.Id)));
            Api("POST", "/api/webapp/getReceivedTaskPool", true, r => Page(r, State.Tasks.Where(t => t.ReceivedUserId == r.User.Id)));
            Api("POST", "/api/webapp/getDontTaskPool", true, r => Page(r, State.Tasks.Where(t => t.Status == 2 && t.ReceivedUserId == null)));
            Api("POST", "/api/webapp/saveTaskPool", true, r =>
            {
                var now = DateTime.Now;
                var t = FindTask(r.Long("Id"));
                if (r.Long("Id") == 0)
                    t = new TaskItem { Id = State.NextId++, Status = 2, UserId = r.User.Id, Role = r.User.FixedRole, PublishDate = now };
                else if (t == null)
                    return Fail("任务不存在");
                else if (t.UserId != r.User.Id)
                    return Fail("只能修改自己发布的任务");
                else if (t.Status != 2)
                    return Fail("任务已被接单或已关闭，不能修改");
                t.TaskNo ??= $"RW{now:yyyyMMdd}{t.Id:D5}";
                t.TaskType = r.Int("TaskType");
                t.ServiceScope = r["ServiceScope"];
                t.ServiceScopeText = State.OptionTexts(t.ServiceScope);
                t.InstallScope = r["InstallScope"];
                t.InstallScopeText = State.OptionTexts(t.InstallScope);
                t.AreaCode = r["AreaCode"];
                t.Area = r["Area"];
                t.RequiredTime = r.Date("RequiredTime");
                t.Requirement = r["Requirement"];
                t.Images = r.Images("Images");
                t.Contact = r["Contact"];
                t.Owner = r.Bool("Owner");
                t.Phone = r["Phone"];
                t.ManufacturerContent = r["ManufacturerContent"];
                t.LastModufyDate = now;
                if (r.Long("Id") == 0)
                {
                    State.Tasks.Add(t);
                    return Ok("发布成功");
                }
                return Ok("修改成功");
            });
            Api("GET", "/api/webapp/receiveTask", true, r =>
            {
                var t = FindTask(r.Long("id"));
                if (t == null)
                    return Fail("任务不存在");
                if (t.UserId == r.User.Id)
                    return Fail("不能接自己发布的任务");
                if (t.Status != 2 || t.ReceivedUserId != null)
                    return Fail("该任务已被接单或已关闭");
                t.ReceivedUserId = r.User.Id;
                t.ReceivedPhone = r.User.Phone;
                t.ReceivedDate = t.LastModufyDate = DateTime.Now;
                t.Status = 3;
                return Ok("接单成功");
            });
            Api("GET", "/api/webapp/closeTask", true, r =>
            {
                var t = FindTask(r.Long("id"));
                if (t == null)
                    return Fail("任务不存在");
                if (t.UserId != r.User.Id)
                    return Fail("只能关闭自己发布的任务");
                if (t.Status == 4)
                    return Fail("该任务已关闭");
                t.Status = 4;
                t.LastModufyDate = DateTime.Now;
                return Ok("任务已关闭");
            });
            Api("GET", "/api/webapp/resetTask", true, r =>
            {
                var t = FindTask(r.Long("id"));
                if (t == null)
                    return Fail("任务不存在");
                if (t.UserId != r.User.Id)
                    return Fail("只能撤销自己发布的任务");
                if (t.Status != 3)
                    return Fail("该任务未被接单，无需撤销");
                t.ReceivedUserId = null;
                t.ReceivedPhone = null;
                t.ReceivedDate = null;
                t.Status = 2;
                t.LastModufyDate = DateTime.Now;
                return Ok("已撤销接单，任务重新开放");
            });

            // Role registrations: 20 加工厂, 30 施工队, 40 厂家
            foreach (var (name, role) in new[] { ("ProcessingPlant", 20), ("ImplementTeam", 30), ("Manufacturer", 40) })
            {
                Api("GET", "/api/webapp/get" + name, true, r =>
                {
                    var reg = State.Registrations[role].FirstOrDefault(g => g.UserId == r.Long("userId"));
                    return Ok(reg == null ? "暂无资料" : "获取成功", reg);
                });
                Api("POST", "/api/webapp/save" + name, true, r => SaveRegistration(r, role));
            }

            // Files
            app.MapGet("/files/{n:long}/{name}", (long n, string name) =>
            {
                var path = Path.Combine(State.UploadDir, n.ToString(), Req.FileName(name));
                new FileExtensionContentTypeProvider().TryGetContentType(path, out var type);
                return File.Exists(path) ? Results.File(path, type ?? "application/octet-stream") : Results.NotFound();
            });
            app.MapGet("/adverts/{name}", (string name) => State.Seed.Adverts.Contains(name) ? Results.File(Png, "image/png") : Results.NotFound());
            app.MapGet("/app-services.pdf", () => Results.File(BlankPdf(), "application/pdf"));
            app.MapGet("/AppAgency/{name}", (string name) => name is "Agreement.html" or "Privacy.html"
                ? Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{(name == "Agreement.html" ? "用户协议" : "隐私政策")}</title></head><body></body></html>", "text/html", Encoding.UTF8)
                : Results.NotFound());
            return app;
        }

        static Reply SendSms(string phone, string code)
        {
            Console.WriteLine($"SMS to {phone}: {code}");
            return Ok("验证码已发送");
        }

        /// <summary>Open tasks and lists: newest first, pageIndex 0-based, pageSize 0 = all; total counts every match.</summary>
        static Reply Page(Req r, IEnumerable<TaskItem> tasks)
        {
            var all = tasks.OrderByDescending(t => t.PublishDate).ThenByDescending(t => t.Id).ToList();
            var size = r.Int("pageSize");
            return Ok("获取成功", new Pager<TaskItem>(all.Count, size <= 0 ? all : all.Skip(r.Int("pageIndex") * size).Take(size).ToList()));
        }

        /// <summary>Upsert of the caller's registration; the stand-in approves it at once in the back office's place.</summary>
        static Reply SaveRegistration(Req r, int role)
        {
            var user = r.User;
            if (user.FixedRole != 10 && user.FixedRole != role)
                return Fail("角色一旦确定后将不可变更");
            var reg = State.Registrations[role].FirstOrDefault(g => g.UserId == user.Id);
            if (reg == null)
                State.Registrations[role].Add(reg = new Registration { Id = State.NextId++, UserId = user.Id });
            reg.Name = r["Name"];
            reg.Contact = r["Contact"];
            reg.Phone = r["Phone"];
            reg.IdCard = r["IdCard"];
            reg.Certificate = r.Images("Certificate");
            reg.Address = r["Address"];
            reg.ServiceArea = r["ServiceArea"];
            reg.ServiceAreaCode = r["ServiceAreaCode"];
            reg.ServiceScope = r["ServiceScope"];
            reg.InstallScope = r["InstallScope"];
            reg.Type = r.Int("Type");
            reg.Photos = r.Images("Photos");
            reg.IdCardImage = r.Images("IdCardImage"); // after Certificate and Photos: the order the apps send the uploads in
            reg.Products = r["Products"];
            reg.ProductImage = r.Images("ProductImage");
            reg.AuditStatus = 1;
            user.FixedRole = role;
            user.RoleName = State.RoleNames[role];
            user.MemberType = 1;
            user.MemberTypeName = "VIP会员";
            user.Name = reg.Name ?? user.Name;
            return Ok("提交成功，审核已通过");
        }

        static async Task<Req> Read(HttpRequest request)
        {
            var req = new Req { BaseUrl = $"{request.Scheme}://{request.Host}/" };
            foreach (var q in request.Query)
                req.Fields[q.Key] = q.Value.ToString();
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                foreach (var f in form)
                    req.Fields[f.Key] = f.Value.ToString();
                req.Files = form.Files;
            }
            else
            {
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                if (body.TrimStart().StartsWith("{"))
                    foreach (var p in JsonDocument.Parse(body).RootElement.EnumerateObject())
                        req.Fields[p.Name] = p.Value.ValueKind switch
                        {
                            JsonValueKind.String => p.Value.GetString(),
                            JsonValueKind.Null => null,
                            _ => p.Value.GetRawText()
                        };
            }
            var token = request.Headers.Authorization.ToString();
            lock (State.Sync)
                req.User = State.Tokens.TryGetValue(token, out var id) ? State.Users.FirstOrDefault(u => u.Id == id) : null;
            return req;
        }

        static async Task SaveUploads(Req req)
        {
            foreach (var file in req.Files ?? Enumerable.Empty<IFormFile>())
            {
                var n = Interlocked.Increment(ref uploads);
                var name = Req.FileName(file.FileName ?? "") is { Length: > 0 } f ? f : "file";
                Directory.CreateDirectory(Path.Combine(State.UploadDir, n.ToString()));
                await using (var stream = File.Create(Path.Combine(State.UploadDir, n.ToString(), name)))
                    await file.CopyToAsync(stream);
                req.Uploads.Add((name, $"{req.BaseUrl}files/{n}/{Uri.EscapeDataString(name)}"));
            }
        }

        /// <summary>A valid blank one-page PDF (A4) with its cross-reference table.</summary>
        static byte[] BlankPdf()
        {
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << >> >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }

    /// <summary>Dates go out as "yyyy-MM-dd HH:mm:ss", the format the app sends.</summary>
    public class DateConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) =>
            DateTime.Parse(reader.GetString(), CultureInfo.InvariantCulture);
        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--urls");
            var url = i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080";
            var app = ServerApp.Create(url);
            app.Start();
            Console.WriteLine($"ZENTETOR stand-in server listening on {string.Join(", ", app.Urls)}");
            app.WaitForShutdown();
        }
    }
}
