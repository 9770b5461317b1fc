// Stand-in for the Velrilix library's core (Velrilix.Core): game and environment names, and the subroutine pump.
using System;
using System.Collections.Generic;

namespace Velrilix.Core
{
    public enum GameName
    {
        silver
    }

    public enum EnvironmentName
    {
        Development,
        Production
    }

    // Runs the periodic subroutines registered with it; the game pumps it with the frame time.
    public class VelrilixSubroutineController
    {
        private class Subroutine
        {
            public float interval;
            public float elapsed;
            public Action action;
        }

        private readonly List<Subroutine> subroutines = new List<Subroutine>();

        public VelrilixSubroutineController()
        {
            Current = this;
        }

        internal static VelrilixSubroutineController Current { get; private set; }

        internal void Register(float intervalSeconds, Action action)
        {
            this.subroutines.Add(new Subroutine { interval = intervalSeconds, action = action });
        }

        public void Update(float deltaTime)
        {
            foreach (Subroutine subroutine in this.subroutines)
            {
                subroutine.elapsed += deltaTime;
                if (subroutine.elapsed < subroutine.interval) continue;

                subroutine.elapsed = 0f;
                subroutine.action();
            }
        }
    }
}
