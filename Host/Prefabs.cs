// The prefabs the editor would have saved, with blank art: units, items, facilities, flowers,
// effects and the maps.
using UnityEngine;

public static class Prefabs
{
    // Fills PrefabManager's inspector arrays.
    public static void Fill(manager.PrefabManager prefabManager)
    {
    }

    // The seven tutorial maps, PrfTutorialMap[0..6].
    public static GameObject[] TutorialMaps()
    {
        return new GameObject[0];
    }
}
