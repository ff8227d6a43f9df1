// The scenes the editor would have saved: the root objects, the game's components on them, the
// widgets under them by the names the code looks up, and the inspector values.
using System.Text;
using UnityEngine;

public static partial class Scenes
{
    public static void Build(int index)
    {
    }

    // In a match: each side's name, lives, champion's block and flowers, and the controlled unit.
    public static void ShowMatch(StringBuilder sb)
    {
    }
}
