// The leaf tasks BTSuicidalAttackT0 is built from, each ticking the agent with its BLSuicidalAttack
// action id, and their data.
using Behave.Runtime;
using Behave.Runtime.Tasks;
using Behave.Runtime.Tasks.Leaves;

public class IsPlayerDisableTest { }
public class IsSuicidalAttackTest { }
public class FindEnemyWithTrackEnemy { public float RandomLocationMaxRadius, HeigthAboveTerrain, HeigthMaximumTestUp, HeigthMaximumTestDown; public int Avoidance; }
public class WaitAction { }
public class SuicidalAttackAction { }
public class ContinueAction { }

// The agent fails IsPlayerDisable whenever the player can act (and every action while it cannot),
// so the test passes on that failure: the attack goes on only with the player able to act.
public class IsPlayerDisableTestTask : ActionTask
{
  public IsPlayerDisableTestTask(IAgent agent, IsPlayerDisableTest data, Tree tree) : base(agent, (int)BLSuicidalAttack.ActionType.IsPlayerDisable, tree) { }

  public override BehaveResult Tick() {
    BehaveResult result = base.Tick();
    return result == BehaveResult.Failure ? BehaveResult.Success : result == BehaveResult.Success ? BehaveResult.Failure : result;
  }
}

public class IsSuicidalAttackTestTask : ActionTask
{
  public IsSuicidalAttackTestTask(IAgent agent, IsSuicidalAttackTest data, Tree tree) : base(agent, (int)BLSuicidalAttack.ActionType.IsSuicidalAttack, tree) { }
}

// FindEnemy, then one TrackEnemy step a tick: Running while the agent still jumps or turns toward
// the enemy, Success once TrackEnemy has no step left (on the enemy's block, facing its way).
// Tracking belongs to the suicidal-attack order: under another order it fails, so the fallback
// branch leaves the minion's moves to its occupation or expansion tree.
public class FindEnemyWithTrackEnemyTask : Task
{
  readonly ActionTask order, find, track;

  public FindEnemyWithTrackEnemyTask(IAgent agent, FindEnemyWithTrackEnemy data, Tree tree) : base(tree) {
    order = new ActionTask(agent, (int)BLSuicidalAttack.ActionType.IsSuicidalAttack, tree);
    find = new ActionTask(agent, (int)BLSuicidalAttack.ActionType.FindEnemy, tree);
    track = new ActionTask(agent, (int)BLSuicidalAttack.ActionType.TrackEnemy, tree);
  }

  public override BehaveResult Tick() {
    if (order.Tick() == BehaveResult.Failure || find.Tick() == BehaveResult.Failure) return BehaveResult.Failure;
    return track.Tick() == BehaveResult.Success ? BehaveResult.Running : BehaveResult.Success;
  }

  public override void Reset() {
    order.Reset();
    find.Reset();
    track.Reset();
  }
}

public class WaitActionTask : ActionTask
{
  public WaitActionTask(IAgent agent, WaitAction data, Tree tree) : base(agent, (int)BLSuicidalAttack.ActionType.Wait, tree) { }
}

public class SuicidalAttackActionTask : ActionTask
{
  public SuicidalAttackActionTask(IAgent agent, SuicidalAttackAction data, Tree tree) : base(agent, (int)BLSuicidalAttack.ActionType.SuicidalAttack, tree) { }
}

public class ContinueActionTask : ActionTask
{
  public ContinueActionTask(IAgent agent, ContinueAction data, Tree tree) : base(agent, (int)BLSuicidalAttack.ActionType.Continue, tree) { }
}
