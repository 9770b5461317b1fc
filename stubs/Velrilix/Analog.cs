// Stand-in for the Velrilix Analog analytics client (Velrilix.Library.Analog): queues events while enabled; there is no server, nothing is sent.
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog
{
    public class EventContext
    {
        public readonly GameName gameName;
        public readonly EnvironmentName environmentName;
        public readonly string userId;
        public readonly string appVersion;
        public readonly int sessionNumber;
        public readonly int sessionLength;
        public readonly int purchaseCount;
        public readonly int purchaseTotal;
        public readonly Dictionary<string, string> extra;

        public EventContext(GameName gameName, EnvironmentName environmentName, string userId, string appVersion,
            int sessionNumber, int sessionLength, int purchaseCount, int purchaseTotal, Dictionary<string, string> extra)
        {
            this.gameName = gameName;
            this.environmentName = environmentName;
            this.userId = userId;
            this.appVersion = appVersion;
            this.sessionNumber = sessionNumber;
            this.sessionLength = sessionLength;
            this.purchaseCount = purchaseCount;
            this.purchaseTotal = purchaseTotal;
            this.extra = extra;
        }
    }

    public class Analog
    {
        private readonly AnalogController controller;

        public Analog(EventContext eventContext, bool enabled, AnalogController controller, string url, string apiKey,
            int dispatchSeconds)
        {
            this.eventContext = eventContext;
            this.Enabled = enabled;
            this.controller = controller;

            VelrilixSubroutineController subroutines = VelrilixSubroutineController.Current;
            if (subroutines != null)
            {
                subroutines.Register(dispatchSeconds, controller.DispatchBatch);
            }
        }

        public bool Enabled { get; set; }
        public EventContext eventContext { get; set; }

        public void Send(BaseEvent analogEvent)
        {
            if (!this.Enabled) return;

            analogEvent.event_context = this.eventContext;
            this.controller.Enqueue(analogEvent);
        }
    }

    // Holds the queued batch; dispatching hands it on to the dispatched record (there is no server).
    public class AnalogController
    {
        private readonly List<BaseEvent> queue = new List<BaseEvent>();

        public bool Initialized { get; private set; }
        public List<BaseEvent> Queued => this.queue;
        public List<BaseEvent> Dispatched { get; } = new List<BaseEvent>();

        public void Initialize()
        {
            this.Initialized = true;
        }

        public void LoadContent()
        {
            this.queue.Clear();
        }

        internal void Enqueue(BaseEvent analogEvent)
        {
            this.queue.Add(analogEvent);
        }

        public void DispatchBatch()
        {
            this.Dispatched.AddRange(this.queue);
            this.queue.Clear();
        }
    }
}
