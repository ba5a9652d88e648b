/*
 * Holds the inputs of an application form: company name, ID number, ID photo, phone, service area
 * and code, service and install scope, licence, and a type. Each input is a ValidatableObject
 * holder, and every setter calls OnPropertyChanged with the property's name only when the new
 * value differs. InitializeProperties must run before AddValidationRules and ValidationFields,
 * because both dereference the holders it creates and would throw NullReferenceException on null
 * fields otherwise. AddValidationRules attaches one non-empty rule to eight holders.
 * ValidationFields runs them, and TypeSelectedIndex chooses whether the ID number or the licence
 * is the document that gets checked.
 */
using System;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;

namespace ZENTETOR.APP.Models.Client
{
    /// <summary>
    /// 施工队申请表单模型
    /// </summary>
    public class ImplementTeamClientModel : UserClientModel
    {
        /// <summary>
        /// 认证状态
        /// </summary>
        private int _auditStatus;
        /// <summary>
        /// A plain int rather than a holder, so it starts at 0, carries no rule, and
        /// ValidationFields never reads it.
        /// </summary>
        public int AuditStatus
        {
            get
            {
                return _auditStatus;
            }

            set
            {
                if (_auditStatus == value)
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
                // Object.Equals returns true when both sides are null or when the holder's Equals
                // matches, so reassigning the same holder instance returns early and raises no
                // notification; every holder setter in this class uses the same guard.
                if (Object.Equals(_certificate, value))
                    return;

                _certificate = value;
                OnPropertyChanged("Certificate");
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

        private long _id;
        /// <summary>
        /// Id and UserId are plain longs that InitializeProperties does not touch, so they keep 0
        /// until assigned and stay outside validation.
        /// </summary>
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
        /// 施工范围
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
        /// 服务区域Code
        /// </summary>
        private ValidatableObject<string> _serviceAreaCode;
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

        private ValidatableObject<int> _type;
        /// <summary>
        /// Type receives an empty holder in InitializeProperties but no rule, and ValidationFields
        /// branches on TypeSelectedIndex rather than on this holder.
        /// </summary>
        public ValidatableObject<int> Type
        {
            get
            {
                return _type;
            }

            set
            {
                if (Object.Equals(_type, value))
                    return;

                _type = value;
                OnPropertyChanged("Type");
            }
        }

        private long _userId;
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
        /// 公司类型SelectedIndex
        /// </summary>
        private int _typeSelectedIndex;
        /// <summary>
        /// This is the selected position in the company-type picker; loading sets it from the saved
        /// Type and saving sends it as Type. ValidationFields reads only the values 0 and 1 from it.
        /// </summary>
        public int TypeSelectedIndex
        {
            get
            {
                return _typeSelectedIndex;
            }

            set
            {
                // Reassigning the index it already holds returns here, so no notification is
                // raised for an unchanged selection.
                if (_typeSelectedIndex == value)
                    return;

                _typeSelectedIndex = value;
                OnPropertyChanged("TypeSelectedIndex");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeProperties()
        {
            // Each assignment goes through the setter, so a new holder replaces the old one,
            // dropping any value and rules it carried, and a notification is raised per property;
            // calling this again therefore resets the whole form.
            Name = new ValidatableObject<string>();
            Type = new ValidatableObject<int>();
            Certificate = new ValidatableObject<string>();
            IdCard = new ValidatableObject<string>();
            Phone = new ValidatableObject<string>();
            ServiceArea = new ValidatableObject<string>();
            ServiceAreaCode = new ValidatableObject<string>();
            ServiceScope = new ValidatableObject<string>();
            InstallScope = new ValidatableObject<string>();
			IdCardImage = new ValidatableObject<string>();
        }

        /// <summary>
        /// 添加验证规则
        /// </summary>
        public override void AddValidationRules()
        {
            //公司名称
            Name.Validations.Add(new IsNotNullOrEmptyRule<string>("公司名称不能为空"));

            //身份证号
            IdCard.Validations.Add(new IsNotNullOrEmptyRule<string>("身份证号不能为空"));

            //手机号
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>("手机号不能为空"));

            //服务区域
            ServiceArea.Validations.Add(new IsNotNullOrEmptyRule<string>("服务区域不能为空"));

            //公司营业执照
            Certificate.Validations.Add(new IsNotNullOrEmptyRule<string>("公司营业执照必须上传"));

			//身份证照片
			IdCardImage.Validations.Add(new IsNotNullOrEmptyRule<string>("身份证照片必须上传"));

            //服务范围
            ServiceScope.Validations.Add(new IsNotNullOrEmptyRule<string>("服务范围不能为空"));

            //安装范围
            InstallScope.Validations.Add(new IsNotNullOrEmptyRule<string>("安装范围不能为空"));
        }

        /// <summary>
        /// 验证字段是否合法
        /// </summary>
        /// <returns></returns>
        public override bool ValidationFields()
        {
            //公司名称
            bool nameIsValid = Name.Validate();

            //身份证号
            bool idCardIsValid = true;

            //手机号
            bool phoneIsValid = Phone.Validate();

            //服务区域
            bool areaIsValid = ServiceArea.Validate();

            //营业执照
            bool certificateIsValid = true;

            //服务范围
            bool scopeIsValid = ServiceScope.Validate();

            //安装范围
            bool installIsValid = InstallScope.Validate();

			//身份证照片
			bool idCardImageIsValid = IdCardImage.Validate();

            // Index 0 makes the ID number the required document. IdCard is validated, and
            // Certificate's IsValid is overwritten with true, clearing any false left from an
            // earlier run under index 1. For example, switching from 1 to 0 with no licence
            // uploaded still lets the form pass if the other fields are filled.
            if (TypeSelectedIndex == 0)
            {
                idCardIsValid = IdCard.Validate();
                Certificate.IsValid = true;
            }

            // Index 1 swaps the roles: the licence is validated and IdCard is marked valid. Any
            // other index, such as -1 or 2, enters neither branch, so idCardIsValid and
            // certificateIsValid both stay true and neither holder's IsValid is changed.
            if (TypeSelectedIndex == 1)
            {
                // Runs after the unconditional checks above, so the licence result joins them only
                // through the local flag.
                certificateIsValid = Certificate.Validate();
                IdCard.IsValid = true;
            }

            // Every Validate call has already run before this line, so each holder gets its own
            // result even after an earlier one fails; the && chain only decides the return value.
            // Example: with TypeSelectedIndex 0, an empty Phone and all else filled, phoneIsValid
            // is false and the method returns false.
            return nameIsValid &&
                   idCardIsValid &&
                   phoneIsValid &&
                   areaIsValid &&
                   certificateIsValid &&
                   scopeIsValid &&
                   installIsValid &&
                   idCardImageIsValid;
        }
    }
}
