// Stand-in for the Velrilix Analog event types (Velrilix.Library.Analog.Events): ad and generic player events.
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    public class GenericEvent : BaseEvent
    {
        public GenericEvent(string type, string name) : base(name)
        {
        }
    }

    public class AdRequest : BaseEvent
    {
        public AdRequest(string adType, string network, string placement) : base("ad_request")
        {
        }
    }

    public class AdResponse : BaseEvent
    {
        public enum Status
        {
            Failed,
            Skipped,
            Finished
        }

        public AdResponse(string adType, string network, Status status, string placement) : base("ad_response")
        {
        }
    }
}
