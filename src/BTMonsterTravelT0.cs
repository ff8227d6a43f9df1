using Behave.Runtime;
using Behave.Runtime.Tasks.Combinators;
using Behave.Runtime.Tasks.Leaves;
using Actions = BLMonsterTravel.ActionType;

public class BTMonsterTravelT0 : Tree {

  public BTMonsterTravelT0(IAgent __agent, ICollection __collection) : base(__agent, __collection) {
    // The agent fails IsPlayerDisable whenever the monster can act, so the selector goes on: slam
    // an enemy at hand, bomb one near when holding a pack, turn at one far ahead, else travel to a
    // random block one step a tick; Wait when none of that could be done.
    SetRoot(
      new SelectorTask(__agent, new Selector { }, this,
        new ActionTask(__agent, (int)Actions.IsPlayerDisable, this),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.IsEnemyExistWithMe, this),
          new ActionTask(__agent, (int)Actions.SeismicSlam, this)
        ),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.IsEnemyExistNearly, this),
          new ActionTask(__agent, (int)Actions.IsEnegyPackHave, this),
          new ActionTask(__agent, (int)Actions.InstallBomb, this)
        ),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.IsEnemyExistFar, this),
          new ActionTask(__agent, (int)Actions.Turn, this)
        ),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.FindTargetBlock, this),
          new ActionTask(__agent, (int)Actions.TrackTargetBlock, this)
        ),
        new ActionTask(__agent, (int)Actions.Wait, this)
      )
    );
  }
}
