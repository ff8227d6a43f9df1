/*
 * Builds a behaviour tree for one agent that keeps trying a suicidal attack on a tracked enemy.
 * The constructor gives the tree a blackboard, then builds a single root once, and the Behave
 * runtime ticks that root.
 */
using Behave.Runtime;
using Behave.Runtime.Tasks.Combinators;
using Behave.Runtime.Tasks.Decorators;

public class BTSuicidalAttackT0 : Tree {

  /// <summary>
  /// Every task shares the same agent and has this tree as its owner. The two
  /// FindEnemyWithTrackEnemy tasks are set up with identical values, so tracking searches the same
  /// way in the attack branch and in the tracking fallback.
  /// </summary>
  public BTSuicidalAttackT0(IAgent __agent, ICollection __collection) : base(__agent, null) {
    SetBoard(new Blackboard(10, this));
    // The loop count of -1 repeats the root forever. The attack runs only after both tests pass
    // and the track-and-wait step completes. If any of that fails, the selector falls back to
    // tracking alone, then to ContinueAction.
    SetRoot(
      new LoopTask(__agent, -1, this,
        new SelectorTask(__agent, new Selector { }, this,
          new SelectorTask(__agent, new Selector { }, this,
            new SequenceTask(__agent, new Sequence { }, this,
              new SequenceTask(__agent, new Sequence { }, this,
                new IsPlayerDisableTestTask(__agent, new IsPlayerDisableTest { }, this),
                new IsSuicidalAttackTestTask(__agent, new IsSuicidalAttackTest { }, this),
                new FindEnemyWithTrackEnemyTask(__agent, new FindEnemyWithTrackEnemy { RandomLocationMaxRadius = 2.00000000f, HeigthAboveTerrain = 5.00000000f, HeigthMaximumTestUp = 5.00000000f, HeigthMaximumTestDown = 10.00000000f, Avoidance = 1 }, this),
                new WaitActionTask(__agent, new WaitAction { }, this)
              ),
              new SequenceTask(__agent, new Sequence { }, this,
                new SuicidalAttackActionTask(__agent, new SuicidalAttackAction { }, this),
                new WaitActionTask(__agent, new WaitAction { }, this)
              )
            ),
            new SequenceTask(__agent, new Sequence { }, this,
              new FindEnemyWithTrackEnemyTask(__agent, new FindEnemyWithTrackEnemy { RandomLocationMaxRadius = 2.00000000f, HeigthAboveTerrain = 5.00000000f, HeigthMaximumTestUp = 5.00000000f, HeigthMaximumTestDown = 10.00000000f, Avoidance = 1 }, this),
              new WaitActionTask(__agent, new WaitAction { }, this)
            )
          ),
          new ContinueActionTask(__agent, new ContinueAction { }, this)
        )
      )
    );
  }
}
