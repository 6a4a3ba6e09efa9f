using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Jalsalio.UI.BCWipe.Shared.BCWipe.Model.DAL.Notifications
{
    /// <summary>A notification of the BCWipe family; its text form is its JSON.</summary>
    public class Notification
    {
        public long Id { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public NotificationTypeId TypeId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public NotificationActionType ActionType { get; set; }

        public long TaskSetId { get; set; }

        /// <summary>The Privacy Guard element the notification is about, if any.</summary>
        public string ElementId { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
