// Stand-in for the maker's CommonAI.Zone.Helper enums: a unit's action states and the attack shapes
// of skills and spells.
namespace CommonAI.Zone.Helper
{
    public enum UnitActionStatus
    {
        Normal, Move, Attack, Action, Pos, Hit, Dizzy, AssetLock, Linking, StrongLink, SkillLink, Dead,
        /// <summary>Stays where it stands and guards there (sentry).</summary>
        哨兵,
        /// <summary>Stays where it stands.</summary>
        ForceStay,
    }

    public enum AttackShape
    {
        CenterCircle, Ring, Fan, Finfoil, RightFinfoil, LeftFinfoil, Rect, RightRect, PassRect, TargetCircle, StraightCircle,
    }
}
