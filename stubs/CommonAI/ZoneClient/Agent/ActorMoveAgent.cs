// Stand-in for the maker's client agents (CommonAI.ZoneClient.Agent): small jobs that drive the actor
// from the client side, stepped by the layer's Update.
using System;
using CommonAI.Zone.Helper;
using CommonLang;

namespace CommonAI.ZoneClient.Agent
{
    public abstract class ActorAgent
    {
        public ZoneActor Actor { get; private set; }
        public bool IsEnd { get; protected set; }
        internal void Start(ZoneActor actor)
        {
            Actor = actor;
            OnStart();
        }
        protected abstract void OnStart();
        protected internal abstract void Update();
    }

    /// <summary>
    /// Walks the actor to (x, y): done within reachDistance, then the actor takes endState and, with
    /// guardAtEnd, turns auto battle on. When the actor stands still short of the point (stopped or
    /// blocked) the move is sent again, at most retry times, then the agent gives up.
    /// </summary>
    public class ActorMoveAgent : ActorAgent
    {
        private const int RESEND_WAIT_MS = 200;
        private long last_send;

        private readonly float TargetX, TargetY, ReachDistance;
        private readonly UnitActionStatus EndState;
        private readonly bool GuardAtEnd;
        private int RetryLeft;

        /// <summary>onEnd is kept for the callers' signature; none of them passes one.</summary>
        public ActorMoveAgent(float x, float y, float reachDistance, UnitActionStatus endState, bool guardAtEnd, Action<ActorMoveAgent> onEnd = null, int retry = 3)
        {
            TargetX = x;
            TargetY = y;
            ReachDistance = reachDistance;
            EndState = endState;
            GuardAtEnd = guardAtEnd;
            RetryLeft = retry;
        }

        protected override void OnStart()
        {
            Actor.SendUnitMove(TargetX, TargetY, EndState);
            last_send = Actor.Parent.CurrentTimeMS;
        }

        protected internal override void Update()
        {
            if (!Actor.IsActive) IsEnd = true;
            else if (CMath.getDistance(Actor.X, Actor.Y, TargetX, TargetY) <= Math.Max(ReachDistance, 0.5f))
            {
                if (GuardAtEnd) Actor.SendUnitGuard(true);
                IsEnd = true;
            }
            else if (Actor.CurrentState != UnitActionStatus.Move && Actor.Parent.CurrentTimeMS - last_send >= RESEND_WAIT_MS)
            {
                if (RetryLeft-- <= 0) IsEnd = true;
                else OnStart();
            }
        }
    }
}
