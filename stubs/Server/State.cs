// Stands in for the app's backend: the in-memory state of the stand-in server (users, tokens, tasks,
// role registrations, uploads) and the seed it starts from. Field names follow the app's
// Models/Server/*ServerModel classes; they go out camelCase.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZENTETOR.Server
{
    public class User
    {
        public long Id { get; set; }
        public string Account { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        [JsonIgnore] public string Password { get; set; }
        public string Photo { get; set; } = "";
        public string ServiceArea { get; set; }
        public string ServiceAreaCode { get; set; }
        public int MemberType { get; set; }
        public string MemberTypeName { get; set; }
        public int FixedRole { get; set; }
        public string RoleName { get; set; }
    }

    public class TaskItem
    {
        public long Id { get; set; }
        public string TaskNo { get; set; }
        public int TaskType { get; set; }
        public int Status { get; set; }
        public int Role { get; set; }
        public long UserId { get; set; }
        public string Area { get; set; }
        public string AreaCode { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public bool Owner { get; set; }
        public string Images { get; set; } = "";
        public string ServiceScope { get; set; }
        public string ServiceScopeText { get; set; }
        public string InstallScope { get; set; }
        public string InstallScopeText { get; set; }
        public string ManufacturerContent { get; set; }
        public string Requirement { get; set; }
        public DateTime? RequiredTime { get; set; }
        public DateTime PublishDate { get; set; }
        public DateTime? LastModufyDate { get; set; }
        public long? ReceivedUserId { get; set; }
        public string ReceivedPhone { get; set; }
        public DateTime? ReceivedDate { get; set; }
    }

    /// <summary>One role registration (加工厂 / 施工队 / 厂家): the union of the three forms' fields.</summary>
    public class Registration
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public int AuditStatus { get; set; }
        public string Name { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        public string IdCard { get; set; }
        public string IdCardImage { get; set; } = "";
        public string Certificate { get; set; } = "";
        public string Address { get; set; }
        public string ServiceArea { get; set; }
        public string ServiceAreaCode { get; set; }
        public string ServiceScope { get; set; }
        public string InstallScope { get; set; }
        public int Type { get; set; }
        public string Photos { get; set; } = "";
        public string Products { get; set; }
        public string ProductImage { get; set; } = "";
    }

    public record Option(string Id, string Text);
    public record Area(string Code, string Name);
    public record City(string Code, string Name, List<Area> AreaList);
    public record Province(string Code, string Name, List<City> CityList);
    public record Seed(List<Province> Provinces, List<Option> ServiceScope, List<Option> ImplementTeamServiceScope,
        List<Option> InstallScope, List<string> Adverts);

    /// <summary>Everything the server knows; tests may read it. Lock <see cref="Sync"/> around changes.</summary>
    public static class State
    {
        public static readonly object Sync = new object();
        public static readonly List<User> Users = new List<User>();
        public static readonly Dictionary<string, long> Tokens = new Dictionary<string, long>();
        /// <summary>The last password-reset code texted to each phone, until a reset uses it.</summary>
        public static readonly Dictionary<string, string> ResetCodes = new Dictionary<string, string>();
        public static readonly List<TaskItem> Tasks = new List<TaskItem>();
        /// <summary>Role registrations by role: 20 加工厂, 30 施工队, 40 厂家.</summary>
        public static readonly Dictionary<int, List<Registration>> Registrations = new Dictionary<int, List<Registration>>
        { [20] = new List<Registration>(), [30] = new List<Registration>(), [40] = new List<Registration>() };
        public static readonly string UploadDir = Directory.CreateTempSubdirectory("zentetor-uploads-").FullName;
        public static long NextId = 1;

        public static readonly Seed Seed = JsonSerializer.Deserialize<Seed>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "server-seed.json")), new JsonSerializerOptions(JsonSerializerDefaults.Web));

        public static readonly Dictionary<int, string> RoleNames = new Dictionary<int, string>
        { [10] = "仅注册账号", [20] = "加工厂", [30] = "施工队", [40] = "厂家" };

        /// <summary>The texts of comma-joined option ids, comma-joined (ids are unique across the three lists).</summary>
        public static string OptionTexts(string ids) => string.Join(",", (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(id => Seed.ServiceScope.Concat(Seed.ImplementTeamServiceScope).Concat(Seed.InstallScope).FirstOrDefault(o => o.Id == id.Trim())?.Text)
            .Where(t => t != null));
    }
}
