// The game's shared enums. The numbers matter where the code indexes arrays with them or sends them as int.
namespace Bot12Enum
{
    // Index into the arrays kept "up right down left"; Count also means none.
    public enum EOrientation { North, East, South, West, Count }

    public enum ERotationalOrientation { Clockwise, Anticlockwise, Count }

    // In the cycle order of Utilities.NextOrderType; index into Block's P1..P4 flower arrays.
    public enum EOrderType { SuicidalAttack, TerritorialOccupation, TerritorialExpansion }

    // Pool prefab index.
    public enum EItemType { EnegyPackRed = 0, EnegyPackBlue = 1 }

    public enum EFacilityType { Thorn = 0 }

    public enum EUpgrowthType { Flower }

    public enum ERotatablity { ClockwiseRotatable, AntiClockwiseRotatable, Disable }

    public enum EJumpability { ClockwiseJumpable, AntiClockwiseJumpable, Disable }

    public enum EPlayerRole { Champion, Minion, Monster }

    public enum EInstallationType { Bomb, InstantBomb }

    public enum EActionResult { Success, Failure, Running }

    public enum EPrefabType
    {
        Champion, Minion, Monster, Item, GainedItem, ItemGainEffect, Facility, Flower, Bomb, InstantBomb, ShockWave,
        BlockChangeEffect, DieEffect, ExplosionEffect, ExplosionReadyEffect, ShockWaveEffect, JumpEffect, TurnEffect, RespawnEffect
    }
}
