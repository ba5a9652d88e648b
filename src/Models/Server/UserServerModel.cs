/*
 * Carries a user record from the server as plain auto-properties, including account, contact, role
 * and membership data, with enum-typed MemberType and FixedRole beside their name strings.
 */
using System;
using ZENTETOR.APP.Models.Enums;

namespace ZENTETOR.APP.Models.Server
{
    /// <summary>
    ///  用户的数据
    /// </summary>
    public class UserServerModel
    {
        public string Account { get; set; }
        /// <summary>
        /// Birthday and DeleteTime are nullable and stay null when unset; the other DateTime fields
        /// default to DateTime.MinValue.
        /// </summary>
        public DateTime? Birthday { get; set; }
        public string CheckCode { get; set; }
        public DateTime? DeleteTime { get; set; }
        public string Email { get; set; }
        public DateTime FirstAddTime { get; set; }
        public long Id { get; set; }
        public DateTime LastModifyTime { get; set; }
        public string Name { get; set; }
        public bool Online { get; set; }
        public string Password { get; set; }
        public string Phone { get; set; }
        public long RoleId { get; set; }
        public int Status { get; set; }
        public MemberType MemberType { get; set; }
        public string RoleName { get; set; }
        public string MemberTypeName { get; set; }
        public FixedRole FixedRole { get; set; }
    }
}
