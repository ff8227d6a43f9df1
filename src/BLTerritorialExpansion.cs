/*
 * Maps the territorial-expansion tree type to its runtime class and loads tree and collection
 * bytes from resources in the executing assembly. InstantiateTree builds a tree, and Type and
 * DidInstantiate recognise it afterwards; BTTerritorialExpansionT0 is the only class they know.
 * Asset bytes are read on first request and then served from per-index dictionaries on a lazily
 * created instance. The collection, forward and record methods answer null, false, Unknown or an
 * empty array for every input.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Behave.Runtime;

public class BLTerritorialExpansion {

	#region Instance

	private static BLTerritorialExpansion instance;

	// Tree asset data is cached per-tree-index in a dictionary.
	private Dictionary<Int32, Byte[]> treeData = new Dictionary<Int32, Byte[]>();
	// Collection asset data is cached in a separate dictionary.
	private Dictionary<Int32, Byte[]> collectionData = new Dictionary<Int32, Byte[]>();


	#endregion

	#region Types

	/// <summary>
	/// Values across these enums are distinct, from 0x01 to 0x17, so a single integer id identifies
	/// both the kind and the member. IsAction and IsDecorator depend on each kind occupying one
	/// contiguous range.
	/// </summary>
	public enum TreeType : int {
		TerritorialExpansionTree            = 0x01,
		Unknown                     = 0x02,
	}

	public enum CollectionType : int {
		Unknown                     = 0x04,
	}

	public enum RecordType : int {
		Unknown                     = 0x03,
	}

	public enum PriorityType : int {
		Unknown                     = 0x06,
	}

	public enum ActionType : int {
		FindEnegyPackRed            = 0x07,
		FindPlantedBlock            = 0x08,
		IsBabeFlowerExist           = 0x09,
		IsEnegyPackHave             = 0x0A,
		IsItemConsumed              = 0x0B,
		IsOnBabeFlower              = 0x0C,
		IsOnPlantedBlock            = 0x0D,
		IsPlayerDisable             = 0x0E,
		IsTerritorialExpansion      = 0x0F,
		PlantBabeFlower             = 0x10,
		RaiseBabeFlower             = 0x11,
		SelectBabeFlowerGrower      = 0x12,
		TrackBabeFlower             = 0x13,
		TrackItem                   = 0x14,
		TrackPlantedBlock           = 0x15,
		Unknown                     = 0x16,
	}

	public enum DecoratorType : int {
		Unknown                     = 0x17,
	}

	public enum ContextType : int {
		Unknown                     = 0x05,
	}


	#endregion

	#region Public

	/// <summary>
	/// The resource name is the prefix plus the decimal index, so index 0 loads
	/// BLTerritorialExpansionT0. The tree argument plays no part in the lookup, and a repeated
	/// index returns the cached array.
	/// </summary>
	public static Byte[] TreeAssetData(Int32 treeIDX, Tree tree) {
		if (!Instance.treeData.ContainsKey(treeIDX))
			Instance.treeData[treeIDX] = Resources.GetByteResource("BLTerritorialExpansionT" + treeIDX, Assembly.GetExecutingAssembly());
		return Instance.treeData[treeIDX];
	}

	/// <summary>
	/// Uses the C prefix and its own dictionary, so tree 3 and collection 3 never share an entry.
	/// </summary>
	public static Byte[] CollectionAssetData(Int32 collectionIDX, IDebugCollection collection) {
		if (!Instance.collectionData.ContainsKey(collectionIDX))
			Instance.collectionData[collectionIDX] = Resources.GetByteResource("BLTerritorialExpansionC" + collectionIDX, Assembly.GetExecutingAssembly());
		return Instance.collectionData[collectionIDX];
	}

	public static Tree InstantiateTree(TreeType treeType, IAgent agent) {
		return InstantiateTree(treeType, agent, null);
	}

	/// <summary>
	/// Every type except TerritorialExpansionTree, including Unknown, gives null, so callers must
	/// check the result.
	/// </summary>
	public static Tree InstantiateTree(TreeType treeType, IAgent agent, ICollection collection) {
		switch (treeType) {
		case TreeType.TerritorialExpansionTree: return new BTTerritorialExpansionT0(agent, collection);
		}
		return null;
	}

	public static ICollection InstantiateCollection(CollectionType collectionType) {
		return InstantiateCollection(collectionType, null);
	}

	public static ICollection InstantiateCollection(CollectionType collectionType, ICollection fallbackCollection) {
		switch (collectionType) {
		}
		return null;
	}

	public static Boolean SetGetForward(ICollection collection, Int32 id, GetForward forward) {
		switch (id) {
		}
		return false;
	}

	public static Boolean SetSetForward(ICollection collection, Int32 id, SetForward forward) {
		switch (id) {
		}
		return false;
	}

	public static Boolean ResetForwards(ICollection collection) {
		return ResetForwards(collection, null);
	}

	public static Boolean ResetForwards(ICollection collection, System.Object target) {
		return false;
	}

	public static Boolean ReflectForwards(ICollection collection, System.Object target) {
		return false;
	}

	/// <summary>
	/// A tree built by InstantiateTree maps back to TerritorialExpansionTree; anything else maps to
	/// Unknown.
	/// </summary>
	public static TreeType Type(Tree tree) {
		if (tree is BTTerritorialExpansionT0) return TreeType.TerritorialExpansionTree;
		return TreeType.Unknown;
	}

	public static CollectionType Type(ICollection collection) {
		return CollectionType.Unknown;
	}

	/// <summary>
	/// One shared zero-length array is returned for every collection, giving an empty result that
	/// is never null.
	/// </summary>
	private static RecordType[] supportedRecords = new RecordType[0];

	public static RecordType[] SupportedRecords(ICollection collection) {
		return supportedRecords;
	}

	public static Boolean DidInstantiate(ICollection collection) {
		return false;
	}

	public static Boolean DidInstantiate(Tree tree) {
		if (tree is BTTerritorialExpansionT0) return true;
		return false;
	}

	/// <summary>
	/// Bounds are inclusive: 0x07 is FindEnegyPackRed and 0x16 is ActionType.Unknown, so 0x06 gives
	/// false.
	/// </summary>
	public static Boolean IsAction(Int32 id) {
		return id >= 0x07 && id <= 0x16;
	}

	public static Boolean IsDecorator(Int32 id) {
		return id >= 0x17 && id <= 0x17;
	}


	#endregion

	#region Private

	/// <summary>
	/// The caches live on this instance, so they last for as long as the static field holds it.
	/// </summary>
	private static BLTerritorialExpansion Instance {
		get {
			if (instance == null)
				instance = new BLTerritorialExpansion();
			return instance;
		}
	}

	#endregion
}
