/// <summary>
/// Keeps one lazily created shared instance whose two dictionaries cache tree and collection asset
/// bytes by index, loading each from the executing assembly's resources on first request.
/// InstantiateTree builds a BTMonsterTravelT0 for MosterTravelTree, and Type and DidInstantiate
/// recognise that same class. Collection creation, the forward setters and collection type queries
/// return null, false or Unknown for every input. The enum values run on from 1 to 19 across all
/// enums without overlap, which lets IsAction and IsDecorator classify a bare integer id by range.
/// </summary>
public class BLMonsterTravel
{
    public enum TreeType
    {
        MosterTravelTree = 1,
        Unknown = 2
    }

    public enum RecordType
    {
        Unknown = 3
    }

    public enum CollectionType
    {
        Unknown = 4
    }

    public enum ContextType
    {
        Unknown = 5
    }

    public enum PriorityType
    {
        Unknown = 6
    }

    /// <summary>
    /// Action ids run from 7 to 18 with Unknown last, and IsAction tests exactly that span, so a
    /// value added after Unknown or outside 7–18 would not count as an action.
    /// </summary>
    public enum ActionType
    {
        FindTargetBlock = 7,
        InstallBomb = 8,
        IsEnegyPackHave = 9,
        IsEnemyExistFar = 10,
        IsEnemyExistNearly = 11,
        IsEnemyExistWithMe = 12,
        IsPlayerDisable = 13,
        SeismicSlam = 14,
        TrackTargetBlock = 15,
        Turn = 16,
        Wait = 17,
        Unknown = 18
    }

    public enum DecoratorType
    {
        Unknown = 19,
    }

    /// <summary>
    /// Only reached through Instance, which creates the object on first access.
    /// </summary>
    private static BLMonsterTravel instance    = null;
    /// <summary>
    /// Empty, so SupportedRecords hands back this same zero-length array on every call.
    /// </summary>
    private static BLMonsterTravel.RecordType[] supportedRecords = new RecordType[] {};
    private static BLMonsterTravel Instance { get { if (instance == null) { instance = new BLMonsterTravel(); } return instance; } }
    /// <summary>
    /// Keyed by tree index and filled on first request in TreeAssetData.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, byte[]> treeData       = new System.Collections.Generic.Dictionary<int, byte[]>();
    private System.Collections.Generic.Dictionary<int, byte[]> collectionData = new System.Collections.Generic.Dictionary<int, byte[]>();

    public static byte[] TreeAssetData(int treeIDX, Behave.Runtime.Tree tree)
    {
        if (!Instance.treeData.ContainsKey(treeIDX))
        {
            // The resource name is the prefix plus the index, e.g. treeIDX 0 gives
            // "BLMonsterTravelT0"; whatever the lookup returns is stored, so later calls with that
            // index skip the load.
            Instance.treeData[treeIDX] = Behave.Runtime.Resources.GetByteResource("BLMonsterTravelT" + treeIDX, System.Reflection.Assembly.GetExecutingAssembly());
        }
        return Instance.treeData[treeIDX];
    }

    public static byte[] CollectionAssetData(int collectionIDX, Behave.Runtime.IDebugCollection collection)
    {
        if (!Instance.collectionData.ContainsKey(collectionIDX))
        {
            // Same caching as TreeAssetData, with names like "BLMonsterTravelC3" for index 3.
            Instance.collectionData[collectionIDX] = Behave.Runtime.Resources.GetByteResource("BLMonsterTravelC" + collectionIDX, System.Reflection.Assembly.GetExecutingAssembly());
        }
        return Instance.collectionData[collectionIDX];
    }

    public static Behave.Runtime.Tree InstantiateTree(BLMonsterTravel.TreeType treeType, Behave.Runtime.IAgent agent)
    {
        return InstantiateTree(treeType, agent, null);
    }

    public static Behave.Runtime.Tree InstantiateTree(BLMonsterTravel.TreeType treeType, Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection)
    {
        // Only MosterTravelTree maps to a tree; Unknown or any other value cast to TreeType falls
        // through to null.
        switch (treeType)
        {
            case BLMonsterTravel.TreeType.MosterTravelTree:
                return new BTMonsterTravelT0(agent, collection);
        }
        return null;
    }

    public static Behave.Runtime.ICollection InstantiateCollection(BLMonsterTravel.CollectionType collectionType)
    {
        return InstantiateCollection(collectionType, null);
    }

    public static Behave.Runtime.ICollection InstantiateCollection(BLMonsterTravel.CollectionType collectionType, Behave.Runtime.ICollection fallbackCollection)
    {
        // No cases, so every collection type ends at the null return below.
        switch (collectionType)
        {
            
        }
        
        return null;
    }


    //--------------------------------------------------------------------------------
    // Forwards


    public static bool SetGetForward(Behave.Runtime.ICollection collection, int id, Behave.Runtime.GetForward forward)
    {
        return false;
    }

    public static bool SetSetForward(Behave.Runtime.ICollection collection, int id, Behave.Runtime.SetForward forward)
    {
        return false;
    }

    public static bool ResetForwards(Behave.Runtime.ICollection collection)
    {
        // Passes a null target, so the result matches the two-argument overload, which returns
        // false.
        return ResetForwards(collection, null);
    }

    public static bool ResetForwards(Behave.Runtime.ICollection collection, object target)
    {
        return false;
    }

    public static bool ReflectForwards(Behave.Runtime.ICollection collection, object target)
    {
        return false;
    }

    public static BLMonsterTravel.TreeType Type(Behave.Runtime.Tree tree)
    {
        // An is-test, so instances of any subclass of BTMonsterTravelT0 are also reported as
        // MosterTravelTree.
        if (tree is BTMonsterTravelT0) { return BLMonsterTravel.TreeType.MosterTravelTree; }
        return BLMonsterTravel.TreeType.Unknown;
    }

    public static BLMonsterTravel.CollectionType Type(Behave.Runtime.ICollection collection)
    {
        return BLMonsterTravel.CollectionType.Unknown;
    }

    public static BLMonsterTravel.RecordType[] SupportedRecords(Behave.Runtime.ICollection collection)
    {
        return supportedRecords;
    }

    public static bool DidInstantiate(Behave.Runtime.ICollection collection)
    {
        return false;
    }

    public static bool DidInstantiate(Behave.Runtime.Tree tree)
    {
        
        if (tree is BTMonsterTravelT0) { return true; }
        
        return false;
    }

    public static bool IsAction(int id)
    {
        // Inclusive 7 to 18: id 12 is an action, while 6 and 19 are not.
        return (id >= (int)BLMonsterTravel.ActionType.FindTargetBlock) && (id <= (int)BLMonsterTravel.ActionType.Unknown);
    }

    public static bool IsDecorator(int id)
    {
        // Both bounds are 19, so id 19 is the only id reported as a decorator.
        return (id >= (int)BLMonsterTravel.DecoratorType.Unknown) && (id <= (int)BLMonsterTravel.DecoratorType.Unknown);
    }
}
