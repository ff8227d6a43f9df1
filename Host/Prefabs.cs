// The prefabs the editor would have saved, with blank art: units, items, facilities, flowers and
// effects (the maps are in Maps.cs). Built once, as assets outside the scene.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Prefabs
{
    static manager.PrefabManager saved;
    static GameObject[] tutorialMaps;

    // Fills PrefabManager's inspector arrays.
    public static void Fill(manager.PrefabManager prefabManager)
    {
        Build();
        foreach (FieldInfo f in typeof(manager.PrefabManager).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            f.SetValue(prefabManager, f.GetValue(saved));
    }

    // The seven tutorial maps, PrfTutorialMap[0..6].
    public static GameObject[] TutorialMaps()
    {
        Build();
        return (GameObject[])tutorialMaps.Clone();
    }

    static void Build()
    {
        if (saved != null) return;
        bool was = Engine.CreatingAssets;
        Engine.CreatingAssets = true;
        try
        {
            var pm = new GameObject("Prefabs").AddComponent<manager.PrefabManager>();
            string[] p = { "P1", "P2", "P3", "P4" };
            pm.MatFlowers = Array.ConvertAll(p, s => new Material { name = "MatFlower" + s });
            pm.PrfFlowers = Array.ConvertAll(p, s => Obj("Flower" + s, typeof(Animator), typeof(MeshRenderer)));
            for (int i = 0; i < 4; i++) pm.PrfFlowers[i].GetComponent<MeshRenderer>().material = pm.MatFlowers[i];
            pm.PrfChampions = Array.ConvertAll(p, s => Unit("Champion" + s));
            pm.PrfMinions = Array.ConvertAll(p, s => Unit("Minion" + s));
            pm.PrfMonsters = new[] { Unit("Monster") };
            // Indexed by EItemType and EFacilityType; the pool tells gained packs apart by name.
            pm.PrfItems = new[] { Pickup("EnegyPackRed", Half), Pickup("EnegyPackBlue", Half) };
            pm.PrfFacilities = new[] { Pickup("Thorn", -Half) };
            pm.PrfGainedItems = new[] { Obj("GainedEnegyPackRed", typeof(MeshRenderer)), Obj("GainedEnegyPackBlue", typeof(MeshRenderer)) };
            pm.PrfItemGainEffects = new[] { Effect("ItemGainEffectRed", 1f), Effect("ItemGainEffectBlue", 1f) };
            pm.PrfBlockChangeEffects = Array.ConvertAll(p, s => Effect("ChangeEffect" + s, 1f));
            pm.PrfRespawnEffects = Array.ConvertAll(p, s => Effect("RespawnEffect" + s, 1f));
            pm.PrfDieEffect = Effect("DieEffect", 2f);
            pm.PrfExplosionEffect = Effect("ExplosionEffect", 1f);
            pm.PrfShockWaveEffect = Effect("ShockWaveEffect", 1f);
            pm.PrfJumpEffect = Effect("JumpEffect", 0.5f);
            pm.PrfTurnEffect = Effect("TurnEffect", 0.5f);
            // A bomb goes off when the longest of these ends: a 2 s fuse.
            pm.PrfExplosionReadyEffect = Obj("ExplosionReadyEffect");
            Effect("Fuse", 2f).transform.SetParent(pm.PrfExplosionReadyEffect.transform, false);
            Effect("Glow", 1f).transform.SetParent(pm.PrfExplosionReadyEffect.transform, false);
            pm.PrfMaps = new[] { MatchMap() };
            tutorialMaps = BuildTutorialMaps();
            saved = pm;
        }
        finally { Engine.CreatingAssets = was; }
    }

    static GameObject Obj(string name, params Type[] components) { return Obj(name, null, Vector3.zero, components); }

    static GameObject Obj(string name, GameObject parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // A unit: a solid sphere at its feet on the block face (what triggers and casts meet), its
    // voice, and its model (animated, drawn) about its centre.
    static GameObject Unit(string name)
    {
        GameObject go = Obj(name, typeof(Collider), typeof(AudioSource));
        go.layer = LayerMask.NameToLayer("Character");
        go.GetComponent<Collider>().isTrigger = false;
        Obj("Model", go, game_player.GamePlayer.PlayerCenterLocalPos, typeof(Animator), typeof(MeshRenderer));
        return go;
    }

    // An item or facility: its script sets it at its block's centre, turned so that local z
    // (an item's +z, a facility's -z) looks to its face; its trigger and model sit on that face.
    static GameObject Pickup(string name, float z)
    {
        GameObject go = Obj(name, typeof(Collider));
        go.GetComponent<Collider>().center = new Vector3(0, 0, z);
        Obj("Model", go, new Vector3(0, 0, z), typeof(MeshRenderer));
        return go;
    }

    static GameObject Effect(string name, float duration)
    {
        GameObject go = Obj(name, typeof(ParticleSystem));
        go.GetComponent<ParticleSystem>().duration = duration;
        return go;
    }
}
