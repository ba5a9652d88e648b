/*
 * Holds the form state for publishing a task: plain properties for ids, task type and the chosen
 * province, city and area, plus the ValidatableObject fields the form binds to.
 * InitializeProperties must run before AddValidationRules, because the rules are added to the
 * objects it creates. ValidationFields then checks the seven fields that received a rule.
 */
using System;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;

namespace ZENTETOR.APP.Models.Client
{
    /// <summary>
    /// 发布任务表单模型
    /// </summary>
    public class TaskPoolClientModel : BaseClientModel
    {
        private long _id;
        public long Id { get => _id; set => SetProperty(ref _id, value); }

        private long _userId;
        public long UserId { get => _userId; set => SetProperty(ref _userId, value); }

        /// <summary>
        /// 任务类型 1 厂家任务 2 施工任务 3 加工任务
        /// </summary>
        private int _taskType;
        public int TaskType { get => _taskType; set => SetProperty(ref _taskType, value); }

        private string _requiredTimeText;
        public string RequiredTimeText { get => _requiredTimeText; set => SetProperty(ref _requiredTimeText, value); }

        /// <summary>
        /// 省 (a new province drops the city, a new city drops the area)
        /// </summary>
        private ChinaProvince _chinaProvince;
        public ChinaProvince ChinaProvince
        {
            get => _chinaProvince;
            // When SetProperty reports a change, the city is cleared, and clearing the city in
            // turn clears the area through its own setter. Example: changing the province from A
            // to B, with city X and area Y chosen, leaves both city and area null.
            set
            {
                if (SetProperty(ref _chinaProvince, value))
                    ChinaProvinceCity = null;
            }
        }

        private ChinaProvinceCity _chinaProvinceCity;
        public ChinaProvinceCity ChinaProvinceCity
        {
            get => _chinaProvinceCity;
            set
            {
                // A new city clears only the area; the province is kept.
                if (SetProperty(ref _chinaProvinceCity, value))
                    ChinaProvinceCityArea = null;
            }
        }

        private ChinaProvinceCityArea _chinaProvinceCityArea;
        public ChinaProvinceCityArea ChinaProvinceCityArea { get => _chinaProvinceCityArea; set => SetProperty(ref _chinaProvinceCityArea, value); }

        /// <summary>
        /// Each field is null until InitializeProperties replaces it with a new ValidatableObject,
        /// so touching Validations before then throws a NullReferenceException.
        /// </summary>
        public ValidatableObject<string> ServiceScope { get; set; }
        public ValidatableObject<string> InstallScope { get; set; }
        public ValidatableObject<string> AreaCode { get; set; }
        public ValidatableObject<string> Area { get; set; }
        public ValidatableObject<DateTime?> RequiredTime { get; set; }
        public ValidatableObject<string> Requirement { get; set; }
        public ValidatableObject<string> Images { get; set; }
        public ValidatableObject<string> Contact { get; set; }
        public ValidatableObject<bool> Owner { get; set; }
        public ValidatableObject<string> Phone { get; set; }
        public ValidatableObject<int> Status { get; set; }
        public ValidatableObject<string> ManufacturerContent { get; set; }
        public ValidatableObject<DateTime> PublishDate { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeProperties()
        {
            ServiceScope = new ValidatableObject<string>();
            InstallScope = new ValidatableObject<string>();
            AreaCode = new ValidatableObject<string>();
            Area = new ValidatableObject<string>();
            RequiredTime = new ValidatableObject<DateTime?>();
            Requirement = new ValidatableObject<string>();
            Images = new ValidatableObject<string>();
            Contact = new ValidatableObject<string>();
            Owner = new ValidatableObject<bool>();
            Phone = new ValidatableObject<string>();
            Status = new ValidatableObject<int>();
            ManufacturerContent = new ValidatableObject<string>();
            PublishDate = new ValidatableObject<DateTime>();
        }

        /// <summary>
        /// 添加验证规则 (the page clears the scope rules its task type does not use)
        /// </summary>
        public override void AddValidationRules()
        {
            // Each of these seven fields gets one non-empty rule. AreaCode, Images, Owner, Status,
            // ManufacturerContent and PublishDate get none, and ValidationFields does not check
            // them.
            ServiceScope.Validations.Add(new IsNotNullOrEmptyRule<string>("服务范围不能为空"));
            InstallScope.Validations.Add(new IsNotNullOrEmptyRule<string>("安装范围不能为空"));
            Area.Validations.Add(new IsNotNullOrEmptyRule<string>("区域不能为空"));
            RequiredTime.Validations.Add(new IsNotNullOrEmptyRule<DateTime?>("需求时间不能为空"));
            Requirement.Validations.Add(new IsNotNullOrEmptyRule<string>("需求内容不能为空"));
            Contact.Validations.Add(new IsNotNullOrEmptyRule<string>("联系人不能为空"));
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>("手机号不能为空"));
        }

        /// <summary>
        /// 验证字段是否合法 (every field is checked, so each shows its own error)
        /// </summary>
        public override bool ValidationFields()
        {
            // The results are stored first and combined afterwards, because joining the calls with
            // && would stop at the first failure and skip the Validate of every later field.
            bool serviceScopeIsValid = ServiceScope.Validate();
            bool installScopeIsValid = InstallScope.Validate();
            bool areaIsValid = Area.Validate();
            bool requiredTimeIsValid = RequiredTime.Validate();
            bool requirementIsValid = Requirement.Validate();
            bool contactIsValid = Contact.Validate();
            bool phoneIsValid = Phone.Validate();
            // The form is valid only when all seven pass. Example: an empty Phone alone makes the
            // result false, while the other six still show as valid.
            return serviceScopeIsValid && installScopeIsValid && areaIsValid && requiredTimeIsValid &&
                   requirementIsValid && contactIsValid && phoneIsValid;
        }
    }
}
