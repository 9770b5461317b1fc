// Stand-in for the Velrilix Analog base event types (Velrilix.Library.Analog.Events.Base and .Base.App).
using System.Collections.Generic;
using Velrilix.Library.Analog.Events.Base.App;

namespace Velrilix.Library.Analog.Events.Base
{
    public class EventInfo
    {
        public string type;
        public string name;
    }

    public class BaseEvent
    {
        public readonly EventInfo event_info;
        public readonly Dictionary<string, object> event_data = new Dictionary<string, object>();
        public EventContext event_context;

        public BaseEvent(string type, string name)
        {
            this.event_info = new EventInfo { type = type, name = name };
        }

        public void AddEventData(string key, int value)
        {
            this.event_data[key] = value;
        }

        public void AddEventData(string key, float value)
        {
            this.event_data[key] = value;
        }

        public void AddEventData(string key, string value)
        {
            this.event_data[key] = value;
        }

        public void AddEventData(string key, object value)
        {
            this.event_data[key] = value;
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
        protected ApplicationEvent(string name) : base("application", name)
        {
        }
    }
}
