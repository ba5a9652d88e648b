/*
 * Carries one task record as exchanged with the server: plain auto-properties for contact, area
 * and scope codes with their text forms, images, status and the receiving user, plus nullable
 * dates.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZENTETOR.APP.Models.Server
{
    public class TaskPoolServerModel : INotifyPropertyChanged
    {
        public string Area { get; set; }
        public string AreaCode { get; set; }
        public string Contact { get; set; }
        public long Id { get; set; }
        public string Images { get; set; }
        public string InstallScope { get; set; }
        public string InstallScopeText { get; set; }
        /// <summary>
        /// Nullable DateTime lets these dates stay null, while PublishDate always holds a value,
        /// defaulting to DateTime.MinValue.
        /// </summary>
        public DateTime? LastModufyDate { get; set; }
        public string ManufacturerContent { get; set; }
        public bool Owner { get; set; }
        public string Phone { get; set; }
        public DateTime PublishDate { get; set; }
        public DateTime? RequiredTime { get; set; }
        public string Requirement { get; set; }
        public string ServiceScope { get; set; }
        public string ServiceScopeText { get; set; }
        public int Status { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// TaskNo and TaskType are virtual, so a derived model may override them.
        /// </summary>
        public virtual string TaskNo { get; set; }
        public virtual int TaskType { get; set; }
        public int Role { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public DateTime? CloseDate { get; set; }
        public long? ReceivedUserId { get; set; }
        public string ReceivedPhone { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
