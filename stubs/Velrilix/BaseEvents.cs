// Stand-in for the Velrilix Analog base event types (Velrilix.Library.Analog.Events.Base and .Base.App).
using Velrilix.Library.Analog.Events.Base.App;

namespace Velrilix.Library.Analog.Events.Base
{
    public class EventInfo
    {
        public string name;
    }

    // An event's type and data go to the server with it; nothing is sent, so only its name is kept.
    public class BaseEvent
    {
        public readonly EventInfo event_info;

        public BaseEvent(string name)
        {
            this.event_info = new EventInfo { name = name };
        }

        public void AddEventData(string key, object value)
        {
        }
    }

    public class ApplicationInstall : ApplicationEvent
    {
        public ApplicationInstall() : base("application_install")
        {
        }
    }

    public class ApplicationOpen : ApplicationEvent
    {
        public ApplicationOpen() : base("application_open")
        {
        }
    }
}

namespace Velrilix.Library.Analog.Events.Base.App
{
    // Base of the application lifecycle events.
    public class ApplicationEvent : BaseEvent
    {
        protected ApplicationEvent(string name) : base(name)
        {
        }
    }
}
