/*
 * Maps behavior-tree types to generated tree classes and back, and loads each tree's or
 * collection's bytes from the executing assembly's embedded resources, caching them by index. All
 * public members are static and reach one lazily created instance that holds the two caches.
 * InstantiateTree starts the debug updater and builds the class matching a TreeType, while Type
 * and DidInstantiate recognize those classes by runtime type checks. The enums draw from one
 * numbering space, so IsAction and IsDecorator can classify an id by range alone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Behave.Runtime;

using Int = System.Int32;
using Float = System.Single;
using Bool = System.Boolean;
using Str = System.String;
using ObjRef = System.Int32;
using Object = System.Object;

public class BLChampionBehavior {
	/// <summary>
	/// Created on first access through Instance and kept for the life of the process.
	/// </summary>
	private static BLChampionBehavior instance;
	/// <summary>
	/// Keyed by tree index; a null result from the resource lookup is stored too, so that index is
	/// not looked up again.
	/// </summary>
	private Dictionary<int, byte[]> treeData = new Dictionary<int, byte[]>();
	private Dictionary<int, byte[]> collectionData = new Dictionary<int, byte[]>();

	private static RecordType[] supportedRecords = new RecordType[0];

	private static BLChampionBehavior Instance { get {
		if (instance == null) {
			instance = new BLChampionBehavior();
		}
		return instance;
	}}

	/// <summary>
	/// On the first request for an index, loads the resource named "BLChampionBehaviorT" plus the
	/// index (treeIDX 3 gives "BLChampionBehaviorT3"), then returns the cached array; the tree
	/// argument is not read.
	/// </summary>
	public static byte[] TreeAssetData(int treeIDX, Tree tree) {
		if (!Instance.treeData.ContainsKey(treeIDX)) {
			Instance.treeData[treeIDX] = Resources.GetByteResource("BLChampionBehaviorT"+treeIDX, Assembly.GetExecutingAssembly());
		}
		return Instance.treeData[treeIDX];
	}
	/// <summary>
	/// Same caching as TreeAssetData, but with the "BLChampionBehaviorC" prefix and its own
	/// dictionary; the collection argument is not read.
	/// </summary>
	public static byte[] CollectionAssetData(int collectionIDX, IDebugCollection collection) {
		if (!Instance.collectionData.ContainsKey(collectionIDX)) {
			Instance.collectionData[collectionIDX] = Resources.GetByteResource("BLChampionBehaviorC"+collectionIDX, Assembly.GetExecutingAssembly());
		}
		return Instance.collectionData[collectionIDX];
	}

	public static Tree InstantiateTree(TreeType treeType, IAgent agent) {
		return InstantiateTree(treeType, agent, null);
	}

	/// <summary>
	/// Each known type starts the debug updater with 20 before constructing its tree; Unknown or
	/// any unlisted value returns null.
	/// </summary>
	public static Tree InstantiateTree(TreeType treeType, IAgent agent, ICollection collection) {
		switch (treeType) {
			case TreeType.AttackTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT0(agent, collection);
			}
			case TreeType.ChampionBehaviorTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT1(agent, collection);
			}
			case TreeType.CommandSubTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT2(agent, collection);
			}
			case TreeType.CommandTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT3(agent, collection);
			}
			case TreeType.EvasionTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT4(agent, collection);
			}
			case TreeType.ExpansionTree: {
				Behave.Debugger.DebugUpdater.Start(20);
				return new BTChampionBehaviorT5(agent, collection);
			}
		}
		return null;
	}

	public static ICollection InstantiateCollection(CollectionType collectionType) {
		return InstantiateCollection(collectionType, null);
	}

	public static ICollection InstantiateCollection(CollectionType collectionType, ICollection fallbackCollection) {
		// No collection types are listed, so this returns null for any input.
		switch (collectionType) {}
		return null;
	}

	public static bool SetGetForward(ICollection collection, int id, GetForward forward) {
		return false;
	}

	public static bool SetSetForward(ICollection collection, int id, SetForward forward) {
		return false;
	}

	public static bool ResetForwards(ICollection collection) {
		return ResetForwards(collection, null);
	}

	public static bool ResetForwards(ICollection collection, Object target) {
		return false;
	}

	public static bool ReflectForwards(ICollection collection, Object target) {
		return false;
	}

	/// <summary>
	/// Reverses the InstantiateTree mapping; a null tree or any other class fails every check and
	/// yields Unknown.
	/// </summary>
	public static TreeType Type(Tree tree) {
		if (tree is BTChampionBehaviorT0) {
			return TreeType.AttackTree;
		}
		if (tree is BTChampionBehaviorT1) {
			return TreeType.ChampionBehaviorTree;
		}
		if (tree is BTChampionBehaviorT2) {
			return TreeType.CommandSubTree;
		}
		if (tree is BTChampionBehaviorT3) {
			return TreeType.CommandTree;
		}
		if (tree is BTChampionBehaviorT4) {
			return TreeType.EvasionTree;
		}
		if (tree is BTChampionBehaviorT5) {
			return TreeType.ExpansionTree;
		}
		return TreeType.Unknown;
	}

	public static CollectionType Type(ICollection collection) {
		return CollectionType.Unknown;
	}

	/// <summary>
	/// Every caller gets the same shared, zero-length array.
	/// </summary>
	public static RecordType[] SupportedRecords(ICollection collection) {
		return supportedRecords;
	}

	public static bool DidInstantiate(ICollection collection) {
		return false;
	}

	/// <summary>
	/// True only for the six classes InstantiateTree can create; false for null.
	/// </summary>
	public static bool DidInstantiate(Tree tree) {
		if (tree is BTChampionBehaviorT0) {
			return true;
		}
		if (tree is BTChampionBehaviorT1) {
			return true;
		}
		if (tree is BTChampionBehaviorT2) {
			return true;
		}
		if (tree is BTChampionBehaviorT3) {
			return true;
		}
		if (tree is BTChampionBehaviorT4) {
			return true;
		}
		if (tree is BTChampionBehaviorT5) {
			return true;
		}
		return false;
	}

	public static bool IsAction(int id) {
		// Covers 12 through 31, exactly the ActionType values, ActionType.Unknown (31) included.
		return id > 11 && id <= 31;
	}

	public static bool IsDecorator(int id) {
		// Only 32 passes, the sole DecoratorType value.
		return id > 31 && id <= 32;
	}

	/// <summary>
	/// Values across these enums do not overlap (trees 1–7, records 8, collections 9, contexts 10,
	/// priorities 11, actions 12–31, decorators 32), which the range checks above rely on.
	/// </summary>
	public enum CollectionType {
		Unknown = 9,
	}
	public enum ActionType {
		CheckAllyFullFlowerCount = 12,
		CheckEnegyPackCount = 13,
		CheckOrderType = 14,
		FindAllyFlower = 15,
		FindAllyFullFlower = 16,
		FindEnegyPackRed = 17,
		GiveOrder = 18,
		Idle = 19,
		InstallBomb = 20,
		IsBombExistNearly = 21,
		IsEnegyPackHave = 22,
		IsEnemyChampExistNearly = 23,
		IsOnAllyFlower = 24,
		IsOnAllyFullFlower = 25,
		RaiseAllyFlower = 26,
		TrackAllyFlower = 27,
		TrackAllyFullFlower = 28,
		TrackEnegyPackRed = 29,
		Turn = 30,
		Unknown = 31,
	}
	public enum ContextType {
		Unknown = 10,
	}
	public enum DecoratorType {
		Unknown = 32,
	}
	public enum PriorityType {
		Unknown = 11,
	}
	public enum RecordType {
		Unknown = 8,
	}
	public enum TreeType {
		AttackTree = 1,
		ChampionBehaviorTree = 2,
		CommandSubTree = 3,
		CommandTree = 4,
		EvasionTree = 5,
		ExpansionTree = 6,
		Unknown = 7,
	}
}
