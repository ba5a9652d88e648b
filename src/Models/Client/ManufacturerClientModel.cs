/*
 * Holds the inputs of a company application form, each wrapped in a ValidatableObject: name,
 * contact person, ID number, phone, address, service area and code, licence, main products and a
 * product image. Every setter calls OnPropertyChanged with the property's name when it receives a
 * different holder. Id, UserId and AuditStatus are holders too, and all thirteen holders are
 * created by InitializeProperties. That call has to come first, since AddValidationRules and
 * ValidationFields dereference the holders they use. AddValidationRules attaches one non-empty
 * rule to nine holders, and ValidationFields validates exactly those nine with no branching on any
 * type selection.
 */
using System;
using ZENTETOR.APP.Validators;
using ZENTETOR.APP.Validators.Rules;


namespace ZENTETOR.APP.Models.Client
{
    /// <summary>
    /// 生产厂家申请表单模型
    /// </summary>
    public class ManufacturerClientModel : UserClientModel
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
        /// A holder with no rule that ValidationFields does not read, so its content never affects
        /// whether the form passes.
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
                // the other holder setters here share this guard.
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


        private ValidatableObject<long> _id;
        /// <summary>
        /// Id is a holder here rather than a plain long, so reading the identifier goes through the
        /// holder, and it gets no rule.
        /// </summary>
        public ValidatableObject<long> Id
        {
            get
            {
                return _id;
            }

            set
            {
                if (Object.Equals(_id, value))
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
        /// 产品图片1
        /// </summary>
        private ValidatableObject<string> _productImage;
        public ValidatableObject<string> ProductImage
        {
            get
            {
                return _productImage;
            }

            set
            {
                if (Object.Equals(_productImage, value))
                    return;

                _productImage = value;
                OnPropertyChanged("ProductImage");
            }
        }


        /// <summary>
        /// 主营产品
        /// </summary>
        private ValidatableObject<string> _products;
        public ValidatableObject<string> Products
        {
            get
            {
                return _products;
            }

            set
            {
                if (Object.Equals(_products, value))
                    return;

                _products = value;
                OnPropertyChanged("Products");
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


        private ValidatableObject<long> _userId;
        /// <summary>
        /// UserId is a holder with no rule, reset along with the form inputs whenever
        /// InitializeProperties runs.
        /// </summary>
        public ValidatableObject<long> UserId
        {
            get
            {
                return _userId;
            }

            set
            {
                if (Object.Equals(_userId, value))
                    return;

                _userId = value;
                OnPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitializeProperties()
        {
            // Creates a holder for every property of the class, so none is null afterwards. Each
            // replacement drops the old holder's value and rules and raises one notification per
            // property.
            Name = new ValidatableObject<string>();
            Address = new ValidatableObject<string>();
            Certificate = new ValidatableObject<string>();
            Contact = new ValidatableObject<string>();
            IdCard = new ValidatableObject<string>();
            Phone = new ValidatableObject<string>();
            ServiceArea = new ValidatableObject<string>();
            ServiceAreaCode = new ValidatableObject<string>();
            Products = new ValidatableObject<string>();
            ProductImage = new ValidatableObject<string>();
            // Id, UserId and AuditStatus are replaced as well, so calling this on an already
            // filled model clears them along with the inputs.
            UserId = new ValidatableObject<long>();
            Id = new ValidatableObject<long>();
            AuditStatus = new ValidatableObject<int>();
        }


        /// <summary>
        /// 添加验证规则
        /// </summary>
        public override void AddValidationRules()
        {
            // Each rule takes its failure message in its constructor, and the holder it is added
            // to decides which field that message belongs to.
            Name.Validations.Add(new IsNotNullOrEmptyRule<string>("公司名称不能为空"));
            Contact.Validations.Add(new IsNotNullOrEmptyRule<string>("负责人不能为空"));
            IdCard.Validations.Add(new IsNotNullOrEmptyRule<string>("身份证号不能为空"));
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>("手机号不能为空"));
            Address.Validations.Add(new IsNotNullOrEmptyRule<string>("地址不能为空"));
            ServiceArea.Validations.Add(new IsNotNullOrEmptyRule<string>("服务区域不能为空"));
            // The licence is required unconditionally here, unlike the form whose type selection
            // can waive it.
            Certificate.Validations.Add(new IsNotNullOrEmptyRule<string>("公司营业执照必须上传"));
            Products.Validations.Add(new IsNotNullOrEmptyRule<string>("主营产品不能为空"));
            ProductImage.Validations.Add(new IsNotNullOrEmptyRule<string>("主营产品配图不能为空"));
        }

        /// <summary>
        /// 验证字段是否合法
        /// </summary>
        /// <returns></returns>
        public override bool ValidationFields()
        {
            // Each field is validated into its own local before the results are combined, so all
            // nine Validate calls run and each holder records its own outcome even after an
            // earlier one fails.
            bool nameIsValid = Name.Validate();

            bool contactIsValid = Contact.Validate();

            bool idCardIsValid = IdCard.Validate();

            bool phoneIsValid = Phone.Validate();

            bool addressIsValid = Address.Validate();

            bool serviceAreaIsValid = ServiceArea.Validate();

            // Checked with no condition, matching the rule added for it; there is no
            // TypeSelectedIndex in this form.
            bool certificateIsValid = Certificate.Validate();

            bool productsIsValid = Products.Validate();

            bool productImageIsValid = ProductImage.Validate();

            // Example: if only Products is empty, productsIsValid is false and the method returns
            // false, while the other eight results stay true.
            return nameIsValid &&
                   contactIsValid &&
                   idCardIsValid &&
                   phoneIsValid &&
                   addressIsValid &&
                   serviceAreaIsValid &&
                   certificateIsValid &&
                   productsIsValid &&
                   productImageIsValid;
        }

    }
}
