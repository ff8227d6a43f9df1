using Behave.Runtime;
using Behave.Runtime.Tasks.Combinators;
using Behave.Runtime.Tasks.Leaves;
using Actions = BLTerritorialOccupationLibrary.ActionType;

public class BTTerritorialOccupationLibraryT0 : Tree {

  public BTTerritorialOccupationLibraryT0(IAgent __agent, ICollection __collection) : base(__agent, __collection) {
    // The agent fails IsPlayerDisable whenever the player can act, so the selector goes on to the
    // occupation order: with a red pack, go to the target flower (one step a tick) and occupy it,
    // then Wait; without one, track the nearest. Continue when there is no such order.
    SetRoot(
      new SelectorTask(__agent, new Selector { }, this,
        new ActionTask(__agent, (int)Actions.IsPlayerDisable, this),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.IsTerritorialOccupation, this),
          new SelectorTask(__agent, new Selector { }, this,
            new SequenceTask(__agent, new Sequence { }, this,
              new ActionTask(__agent, (int)Actions.IsEnegyPackRedHave, this),
              new ActionTask(__agent, (int)Actions.FindTargetFlower, this),
              new SelectorTask(__agent, new Selector { }, this,
                new SequenceTask(__agent, new Sequence { }, this,
                  new ActionTask(__agent, (int)Actions.IsOnTargetFlower, this),
                  new ActionTask(__agent, (int)Actions.OccupyTargetFlower, this),
                  new ActionTask(__agent, (int)Actions.Wait, this)
                ),
                new ActionTask(__agent, (int)Actions.TrackTargetFlower, this)
              )
            ),
            new SequenceTask(__agent, new Sequence { }, this,
              new ActionTask(__agent, (int)Actions.FindEnegyPackRed, this),
              new ActionTask(__agent, (int)Actions.TrackItem, this),
              new ActionTask(__agent, (int)Actions.IsItemConsumed, this)
            )
          )
        ),
        new ActionTask(__agent, (int)Actions.Continue, this)
      )
    );
  }
}
