/*
 * Holds the inputs of a plant application form: name, address, contact, ID number and photo,
 * phone, service area and code, licence, photos, and service and install scope. Each input is a
 * ValidatableObject, with plain long Id and UserId values beside them. Every setter calls
 * OnPropertyChanged with the property's name only when its value changes. InitializeProperties
 * creates thirteen holders, and AddValidationRules and ValidationFields dereference them, so it
 * must run before either. AddValidationRules gives ten holders one non-empty rule each, and
 * ValidationFields validates eleven holders and combines the results without any type-based
 * branching.
 */
using System;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;

namespace ZENTETOR.APP.Models.Client
{
    /// <summary>
    /// 加工厂申请表单模型
    /// </summary>
    public class ProcessingPlantClientModel : UserClientModel
    {
        /// <summary>
        /// 公司地址
        /// </summary>
        private ValidatableObject<string> _address;
        public ValidatableObject<string> Address
        {
            get
            {
                return _address;
            }

            set
            {
                if (Object.Equals(_address, value))
                    return;

                _address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// 证书状态
        /// </summary>
        private ValidatableObject<int> _auditStatus;
        /// <summary>
        /// A holder created by InitializeProperties that gets no rule and is not read by
        /// ValidationFields, so it never affects the result.
        /// </summary>
        public ValidatableObject<int> AuditStatus
        {
            get
            {
                return _auditStatus;
            }

            set
            {
                if (Object.Equals(_auditStatus, value))
                    return;

                _auditStatus = value;
                OnPropertyChanged("AuditStatus");
            }
        }

        /// <summary>
        /// 公司营业执照
        /// </summary>
        private ValidatableObject<string> _certificate;
        public ValidatableObject<string> Certificate
        {
            get
            {
                return _certificate;
            }

            set
            {
                // Object.Equals is true for two nulls or when the holder's Equals matches, so
                // reassigning the same holder instance returns early and raises no notification;
                // every holder setter in this class uses this guard.
                if (Object.Equals(_certificate, value))
                    return;

                _certificate = value;
                OnPropertyChanged("Certificate");
            }
        }


        /// <summary>
        /// 负责人姓名
        /// </summary>
        private ValidatableObject<string> _contact;
        public ValidatableObject<string> Contact
        {
            get
            {
                return _contact;
            }

            set
            {
                if (Object.Equals(_contact, value))
                    return;

                _contact = value;
                OnPropertyChanged("Contact");
            }
        }


        /// <summary>
        /// A plain long that InitializeProperties leaves alone, so it keeps 0 until assigned and
        /// survives a reset of the form inputs.
        /// </summary>
        private long _id;
        public long Id
        {
            get
            {
                return _id;
            }

            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged("Id");
            }
        }


        /// <summary>
        /// 身份证号
        /// </summary>
        private ValidatableObject<string> _idCard;
        public ValidatableObject<string> IdCard
        {
            get
            {
                return _idCard;
            }

            set
            {
                if (Object.Equals(_idCard, value))
                    return;

                _idCard = value;
                OnPropertyChanged("IdCard");
            }
        }


        /// <summary>
        /// 安装范围
        /// </summary>
        private ValidatableObject<string> _installScope;
        public ValidatableObject<string> InstallScope
        {
            get
            {
                return _installScope;
            }

            set
            {
                if (Object.Equals(_installScope, value))
                    return;

                _installScope = value;
                OnPropertyChanged("InstallScope");
            }
        }


        /// <summary>
        /// 公司名称
        /// </summary>
        private ValidatableObject<string> _name;
        public ValidatableObject<string> Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (Object.Equals(_name, value))
                    return;

                _name = value;
                OnPropertyChanged("Name");
            }
        }


        /// <summary>
        /// 手机号
        /// </summary>
        private ValidatableObject<string> _phone;
        public ValidatableObject<string> Phone
        {
            get
            {
                return _phone;
            }

            set
            {
                if (Object.Equals(_phone, value))
                    return;

                _phone = value;
                OnPropertyChanged("Phone");
            }
        }


        /// <summary>
        /// 公司照片
        /// </summary>
        private ValidatableObject<string> _photos;
        public ValidatableObject<string> Photos
        {
            get
            {
                return _photos;
            }

            set
            {
                if (Object.Equals(_photos, value))
                    return;

                _photos = value;
                OnPropertyChanged("Photos");
            }
        }


        /// <summary>
        /// 服务区域
        /// </summary>
        private ValidatableObject<string> _serviceArea;
        public ValidatableObject<string> ServiceArea
        {
            get
            {
                return _serviceArea;
            }

            set
            {
                if (Object.Equals(_serviceArea, value))
                    return;

                _serviceArea = value;
                OnPropertyChanged("ServiceArea");
            }
        }

        /// <summary>
        /// 服务区域
        /// </summary>
        private ValidatableObject<string> _serviceAreaCode;
        /// <summary>
        /// Created but given no rule and not validated, so only ServiceArea decides whether the
        /// area input passes.
        /// </summary>
        public ValidatableObject<string> ServiceAreaCode
        {
            get
            {
                return _serviceAreaCode;
            }

            set
            {
                if (Object.Equals(_serviceAreaCode, value))
                    return;

                _serviceAreaCode = value;
                OnPropertyChanged("ServiceAreaCode");
            }
        }


        /// <summary>
        /// 服务范围
        /// </summary>
        private ValidatableObject<string> _serviceScope;
        public ValidatableObject<string> ServiceScope
        {
            get
            {
                return _serviceScope;
            }

            set
            {
                if (Object.Equals(_serviceScope, value))
                    return;

                _serviceScope = value;
                OnPropertyChanged("ServiceScope");
            }
        }

        /// <summary>
        /// UserId
        /// </summary>
        private long _userId;
        /// <summary>
        /// Like Id, a plain long outside validation, with a value-equality guard instead of
        /// Object.Equals.
        /// </summary>
        public long UserId
        {
            get
            {
                return _userId;
            }

            set
            {
                if (_userId == value)
                    return;

                _userId = value;
                OnPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// 身份证照片
        /// </summary>
        private ValidatableObject<string> _idCardImage;
        public ValidatableObject<string> IdCardImage
        {
            get
            {
                return _idCardImage;
            }

            set
            {
                if (Object.Equals(_idCardImage, value))
                    return;

                _idCardImage = value;
                OnPropertyChanged("IdCardImage");
            }
        }

        /// <summary>
        /// 初始化属性
        /// </summary>
        public override void InitializeProperties()
        {
            // Each assignment runs through the setter, replacing any earlier holder with its value
            // and rules and raising one notification per property.
            Name = new ValidatableObject<string>();
            Address = new ValidatableObject<string>();
            Certificate = new ValidatableObject<string>();
            // Contact is created here but gets no rule in AddValidationRules. Its Validate result
            // below depends only on whatever the holder does when its rule list is empty.
            Contact = new ValidatableObject<string>();
            IdCard = new ValidatableObject<string>();
            Phone = new ValidatableObject<string>();
            ServiceArea = new ValidatableObject<string>();
            ServiceAreaCode = new ValidatableObject<string>();
            Photos = new ValidatableObject<string>();
            // AuditStatus is reset here too, so re-initialising clears it along with the form
            // inputs.
            AuditStatus = new ValidatableObject<int>();
            ServiceScope = new ValidatableObject<string>();
            InstallScope = new ValidatableObject<string>();
			IdCardImage = new ValidatableObject<string>();
        }

        /// <summary>
        /// 添加验证规则
        /// </summary>
        public override void AddValidationRules()
        {
            // Ten fields get a single non-empty rule each. Adding rules again to the same
            // holders, without first calling InitializeProperties, would duplicate them.
            Name.Validations.Add(new IsNotNullOrEmptyRule<string>("公司名称不能为空"));
            // The ID number is required unconditionally; this form has no type selection that
            // could waive it or the licence.
            IdCard.Validations.Add(new IsNotNullOrEmptyRule<string>("身份证号不能为空"));
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>("手机号不能为空"));
            Address.Validations.Add(new IsNotNullOrEmptyRule<string>("地址不能为空"));
            ServiceArea.Validations.Add(new IsNotNullOrEmptyRule<string>("服务区域不能为空"));
            Certificate.Validations.Add(new IsNotNullOrEmptyRule<string>("公司营业执照必须上传"));
            // Photos is a single string holder, so the rule checks that one value, not a count of
            // pictures.
            Photos.Validations.Add(new IsNotNullOrEmptyRule<string>("工厂照片不能为空"));
			//身份证照片
			IdCardImage.Validations.Add(new IsNotNullOrEmptyRule<string>("身份证照片不能为空"));
			// Both scope fields are required, matching the two scope checks in ValidationFields.
			ServiceScope.Validations.Add(new IsNotNullOrEmptyRule<string>("服务范围不能为空"));
            InstallScope.Validations.Add(new IsNotNullOrEmptyRule<string>("安装范围不能为空"));
        }

        /// <summary>
        /// 验证字段是否合法
        /// </summary>
        /// <returns></returns>
        public override bool ValidationFields()
        {
            // Every field is validated into a local first, so all eleven Validate calls run and
            // each holder records its own outcome even after an earlier one fails.
            bool nameIsValid = Name.Validate();

            bool contactIsValid = Contact.Validate();

            bool idCardIsValid = IdCard.Validate();

            bool phoneIsValid = Phone.Validate();

            bool addressIsValid = Address.Validate();

            bool serviceAreaIsValid = ServiceArea.Validate();

            // Checked with no condition, matching its unconditional rule.
            bool certificateIsValid = Certificate.Validate();

            bool photosIsValid = Photos.Validate();

            bool scopeIsValid = ServiceScope.Validate();

            bool installIsValid = InstallScope.Validate();

			// Runs last but is combined like the others; its rule was added between Photos and
			// ServiceScope, and that order does not affect the result.
			bool idCardImageIsValid = IdCardImage.Validate();

            // Example: if Photos is empty and everything else is filled, photosIsValid is false
            // and the method returns false; if every ruled field is filled, the result also
            // depends on Contact's Validate.
            return nameIsValid &&
                   contactIsValid &&
                   idCardIsValid &&
                   phoneIsValid &&
                   addressIsValid &&
                   serviceAreaIsValid &&
                   certificateIsValid &&
                   photosIsValid &&
                   scopeIsValid &&
                   installIsValid &&
                   idCardImageIsValid;
        }
    }
}
