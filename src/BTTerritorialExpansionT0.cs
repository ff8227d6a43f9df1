using Behave.Runtime;
using Behave.Runtime.Tasks.Combinators;
using Behave.Runtime.Tasks.Leaves;
using Actions = BLTerritorialExpansion.ActionType;

public class BTTerritorialExpansionT0 : Tree {

  public BTTerritorialExpansionT0(IAgent __agent, ICollection __collection) : base(__agent, __collection) {
    // The agent fails IsPlayerDisable whenever the player can act, so the selector goes on to the
    // expansion order: first hold a red pack (else track the nearest, one step a tick), then raise
    // the baby flower once on it, or else, as the grower, plant one beside the own flowers.
    SetRoot(
      new SelectorTask(__agent, new Selector { }, this,
        new ActionTask(__agent, (int)Actions.IsPlayerDisable, this),
        new SequenceTask(__agent, new Sequence { }, this,
          new ActionTask(__agent, (int)Actions.IsTerritorialExpansion, this),
          new SelectorTask(__agent, new Selector { }, this,
            new ActionTask(__agent, (int)Actions.IsEnegyPackHave, this),
            new SequenceTask(__agent, new Sequence { }, this,
              new ActionTask(__agent, (int)Actions.FindEnegyPackRed, this),
              new ActionTask(__agent, (int)Actions.TrackItem, this),
              new ActionTask(__agent, (int)Actions.IsItemConsumed, this)
            )
          ),
          new SelectorTask(__agent, new Selector { }, this,
            new SequenceTask(__agent, new Sequence { }, this,
              new ActionTask(__agent, (int)Actions.IsBabeFlowerExist, this),
              new SelectorTask(__agent, new Selector { }, this,
                new SequenceTask(__agent, new Sequence { }, this,
                  new ActionTask(__agent, (int)Actions.IsOnBabeFlower, this),
                  new ActionTask(__agent, (int)Actions.RaiseBabeFlower, this)
                ),
                new ActionTask(__agent, (int)Actions.TrackBabeFlower, this)
              )
            ),
            new SequenceTask(__agent, new Sequence { }, this,
              new ActionTask(__agent, (int)Actions.SelectBabeFlowerGrower, this),
              new ActionTask(__agent, (int)Actions.FindPlantedBlock, this),
              new SelectorTask(__agent, new Selector { }, this,
                new SequenceTask(__agent, new Sequence { }, this,
                  new ActionTask(__agent, (int)Actions.IsOnPlantedBlock, this),
                  new ActionTask(__agent, (int)Actions.PlantBabeFlower, this)
                ),
                new ActionTask(__agent, (int)Actions.TrackPlantedBlock, this)
              )
            )
          )
        )
      )
    );
  }
}
