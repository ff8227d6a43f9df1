/*
 * Maps one behaviour tree kind and its action and decorator ids to runtime objects and cached byte
 * resources from the executing assembly. A lazily created single instance holds two caches keyed
 * by index, so each named resource is read from the assembly at most once and later calls return
 * the same array. InstantiateTree, Type(Tree) and DidInstantiate(Tree) all recognise
 * BTSuicidalAttackT0 and nothing else. There are no collection types, so every collection entry
 * point returns null, false, Unknown or an empty array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Behave.Runtime;

public class BLSuicidalAttack {
  /// <summary>
  /// Created on the first read of Instance and kept for the life of the process; both caches live
  /// on it.
  /// </summary>
  private static BLSuicidalAttack instance;

  private static RecordType[] supportedRecords = new RecordType[]{};

  public BLSuicidalAttack(){
  }

  private static BLSuicidalAttack Instance {
    get {
      if (instance == null) {
        instance = new BLSuicidalAttack(); }
      return instance;
    }
  }

  private Dictionary<int, byte[]> treeData = new Dictionary<int, byte[]>();
  /// <summary>
  /// On the first call for an index, loads and stores the resource named "BLSuicidalAttackT" plus
  /// the index, so index 0 reads "BLSuicidalAttackT0". Later calls return the stored array.
  /// </summary>
  public static byte[] TreeAssetData(int treeIDX, Tree tree) {
    if (!BLSuicidalAttack.Instance.treeData.ContainsKey(treeIDX)) {
      BLSuicidalAttack.Instance.treeData[treeIDX] = Behave.Runtime.Resources.GetByteResource("BLSuicidalAttackT" + treeIDX, Assembly.GetExecutingAssembly());
    }
    return BLSuicidalAttack.Instance.treeData[treeIDX];
  }

  private Dictionary<int, byte[]> collectionData = new Dictionary<int, byte[]>();
  /// <summary>
  /// Same caching as TreeAssetData, with the "BLSuicidalAttackC" prefix and a separate dictionary,
  /// so tree and collection indices never collide.
  /// </summary>
  public static byte[] CollectionAssetData(int collectionIDX, IDebugCollection collection) {
    if (!BLSuicidalAttack.Instance.collectionData.ContainsKey(collectionIDX)) {
      BLSuicidalAttack.Instance.collectionData[collectionIDX] = Behave.Runtime.Resources.GetByteResource("BLSuicidalAttackC" + collectionIDX, Assembly.GetExecutingAssembly());
    }
    return BLSuicidalAttack.Instance.collectionData[collectionIDX];
  }

  /// <summary>
  /// Action ids run from 7 to 15, the exact range IsAction accepts.
  /// </summary>
  public enum ActionType {
    Continue = 7,
    FindEnemy = 8,
    IsOnEnemy = 9,
    IsPlayerDisable = 10,
    IsSuicidalAttack = 11,
    SuicidalAttack = 12,
    TrackEnemy = 13,
    Unknown = 15,
    Wait = 14,
  }

  public enum CollectionType {
    Unknown = 4,
  }
  public enum ContextType {
    Unknown = 5,
  }
  public enum DecoratorType {
    Unknown = 16,
  }
  public enum PriorityType {
    Unknown = 6,
  }
  public enum RecordType {
    Unknown = 3,
  }
  public enum TreeType {
    SuicidalAttackTree = 1,
    Unknown = 2,
  }

  public static Tree InstantiateTree(TreeType treeType, IAgent agent) {
    return InstantiateTree(treeType, agent, null);
  }

  /// <summary>
  /// Only SuicidalAttackTree builds a tree. Unknown or any other value returns null, so callers
  /// must check.
  /// </summary>
  public static Tree InstantiateTree(TreeType treeType, IAgent agent, ICollection collection) {
    switch (treeType) {
      case TreeType.SuicidalAttackTree:
        return new BTSuicidalAttackT0(agent, collection);
    }
    return null;
  }

  public static ICollection InstantiateCollection(CollectionType collectionType) {
    return InstantiateCollection(collectionType, null);
  }
  /// <summary>
  /// The switch has no cases, so this returns null for every CollectionType.
  /// </summary>
  public static ICollection InstantiateCollection(CollectionType collectionType, ICollection fallbackCollection) {
    switch (collectionType) {
    }
    return null;
  }

  /// <summary>
  /// Returns false for any input, as do the other forward methods below.
  /// </summary>
  public static bool SetGetForward(ICollection collection, int id, GetForward forward) {
    return false;
  }
  
  public static bool SetSetForward(ICollection collection, int id, SetForward forward) {
    return false;
  }
  public static bool ResetForwards(ICollection collection) {
    return ResetForwards(collection, null);
  }
  public static bool ResetForwards(ICollection collection, object target) {
    return false;
  }
  public static bool ReflectForwards(ICollection collection, object target) {
    return false;
  }

  public static TreeType Type(Tree tree) {
    if (tree is BTSuicidalAttackT0) { return TreeType.SuicidalAttackTree; }
    return TreeType.Unknown;
  }

  /// <summary>
  /// The bounds exclude 6 and include 15. For example, 7 and 15 give true, while 6 and 16 give
  /// false.
  /// </summary>
  public static bool IsAction(int id) {
    return id > 6 && id <= 15;
  }
  
  
  /// <summary>
  /// Only id 16, DecoratorType.Unknown, passes.
  /// </summary>
  public static bool IsDecorator(int id) {
    return id > 15 && id <= 16;
  }
  

  public static CollectionType Type(ICollection collection) {
    return CollectionType.Unknown;
  }

  public static RecordType[] SupportedRecords(ICollection collection) {
    return supportedRecords;
  }

  public static bool DidInstantiate(ICollection collection) {
    return false;
  }

  /// <summary>
  /// Uses the same type test as Type(Tree), so this is true exactly when that returns
  /// SuicidalAttackTree.
  /// </summary>
  public static bool DidInstantiate(Tree tree) {
    if (tree is BTSuicidalAttackT0) { return true; }
    return false;
  }
}
