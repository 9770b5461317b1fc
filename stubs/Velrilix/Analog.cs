// Stand-in for the Velrilix Analog analytics client (Velrilix.Library.Analog): queues events while enabled; there is no server, nothing is sent.
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog
{
    // The context sent with each event; nothing is sent, so it is not kept.
    public class EventContext
    {
        public EventContext(GameName gameName, EnvironmentName environmentName, string userId, string appVersion,
            int sessionNumber, int sessionLength, int purchaseCount, int purchaseTotal, Dictionary<string, string> extra)
        {
        }
    }

    public class Analog
    {
        private readonly AnalogController controller;

        public Analog(EventContext eventContext, bool enabled, AnalogController controller, string url, string apiKey,
            int dispatchSeconds)
        {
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
            if (this.Enabled) this.controller.Enqueue(analogEvent);
        }
    }

    // Holds the queued batch; dispatching drops it (there is no server).
    public class AnalogController
    {
        private readonly List<BaseEvent> queue = new List<BaseEvent>();

        public List<BaseEvent> Queued => this.queue;

        public void Initialize()
        {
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
            this.queue.Clear();
        }
    }
}
