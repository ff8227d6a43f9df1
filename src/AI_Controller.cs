using UnityEngine;
using game_player;
using upgrowth;
using block;

// The board a side's champion shares with its minions' GamePlayerContoller: GameManager adds it to
// each champion and hands it on.
public class AI_Controller : MonoBehaviour
{
    public GamePlayer AgentPlayer { get; set; }
    public Flower TargetFlower { get; set; }
    public Flower BabeFlower { get; set; }
    public GamePlayer BabeFlowerGrower { get; set; }
    public Block PlantedBlock { get; set; }
}
