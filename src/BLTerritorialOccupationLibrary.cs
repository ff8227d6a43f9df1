/*
 * Supplies behaviour-tree data for one library by loading byte resources from the executing
 * assembly, caching them per index, creating tree objects by TreeType, and classifying trees and
 * node ids. A lazily created singleton owns the two caches, so every static call shares the same
 * loaded data. TerritorialOccupationTree maps to BTTerritorialOccupationLibraryT0; any other tree
 * type yields null. Action and decorator checks compare an id against the numeric values of the
 * matching enum.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Behave.Runtime;

public class BLTerritorialOccupationLibrary 
{	
	/// <summary>
	/// Created on first access through Instance and then reused by every static method.
	/// </summary>
	private static BLTerritorialOccupationLibrary instance ;
	
	/// <summary>
	/// Tree resource bytes keyed by tree index, filled on demand by TreeAssetData.
	/// </summary>
	private Dictionary<int ,byte[]> treeData ;
	/// <summary>
	/// Collection resource bytes keyed by collection index, filled on demand by
	/// CollectionAssetData.
	/// </summary>
	private Dictionary<int ,byte[]> collectionData ;
	
	public enum TreeType
	{
		TerritorialOccupationTree = 1,
		Unknown = 2,
	}
	
	public enum RecordType
	{
		Unknown = 3,
	}
	
	public enum CollectionType
	{
		Unknown = 4,
	}
	
	public enum ContextType
	{
		Unknown = 5,
	}	
	
	public enum PriorityType
	{
		Unknown = 6,
	}
	
	/// <summary>
	/// IsAction accepts the numbers 7 through 18 here, and also 19 because Unknown is a defined
	/// member.
	/// </summary>
	public enum ActionType
	{
		Continue = 7,
		FindEnegyPackRed = 8,
		FindTargetFlower = 9,
		IsEnegyPackRedHave = 10,
		IsItemConsumed = 11,
		IsOnTargetFlower = 12,
		IsPlayerDisable = 13,
		IsTerritorialOccupation = 14,
		OccupyTargetFlower = 15,
		TrackItem = 16,
		TrackTargetFlower = 17,
		Wait = 18,
		Unknown = 19,
	}
	
	public enum DecoratorType
	{
		Unknown = 20,
	}
	
	public BLTerritorialOccupationLibrary( )
	{
		treeData = new Dictionary<int, byte[]>( );
		collectionData = new Dictionary<int, byte[]>( );
	}
	
	private static RecordType[] supportedRecords = new RecordType[0];
    private static BLTerritorialOccupationLibrary Instance
    {
        get
        {           
            if (instance == null)
            {
                instance = new BLTerritorialOccupationLibrary( );
            }

            return instance;
        }
    }
	
	/// <summary>
	/// The resource name is the prefix plus the index, so index 0 looks up
	/// "BLTerritorialOccupationLibraryT0". The lookup runs only when the key is absent, and later
	/// calls return the same cached array.
	/// </summary>
	public static byte[] TreeAssetData( int treeIDX, Tree tree )
	{
		if( !Instance.treeData.ContainsKey( treeIDX ) )
		{
			Instance.treeData[ treeIDX ] = Behave.Runtime.Resources.GetByteResource( "BLTerritorialOccupationLibraryT" + treeIDX, Assembly.GetExecutingAssembly() );
		}        
		
		return Instance.treeData[ treeIDX ];
	}

	public static byte[] CollectionAssetData( int collectionIDX, IDebugCollection collection )
	{
		if (!Instance.collectionData.ContainsKey(collectionIDX))
		{
			Instance.collectionData[ collectionIDX ] = Behave.Runtime.Resources.GetByteResource( "BLTerritorialOccupationLibraryC" + collectionIDX, Assembly.GetExecutingAssembly() );
		}
        
		return Instance.collectionData[ collectionIDX ];
	}
	
	public static global::Behave.Runtime.Tree InstantiateTree(TreeType treeType, IAgent agent)
	{
		return InstantiateTree( treeType, agent, null );
	}
	
	/// <summary>
	/// The collection is handed to the tree's constructor, and the two-argument overload passes
	/// null here.
	/// </summary>
	public static global::Behave.Runtime.Tree InstantiateTree( TreeType treeType, IAgent agent, ICollection collection )
	{
		switch( treeType )
		{
			case TreeType.TerritorialOccupationTree:
				return new BTTerritorialOccupationLibraryT0( agent, collection );
				
		}
		
		return null;

	}
	
	public static global::Behave.Runtime.ICollection InstantiateCollection( CollectionType collectionType )
	{		
		return InstantiateCollection( collectionType, null );	
	}
	
	public static global::Behave.Runtime.ICollection InstantiateCollection( CollectionType collectionType, ICollection fallbackCollection )
	{
		switch(collectionType)
		{
			
		}
		
		return null;

	}
	
	public static bool SetGetForward( ICollection collection, int id, GetForward forward )
	{
		
		return false;
	}
	
	public static bool SetSetForward( ICollection collection, int id, SetForward forward )
	{
		return false;
	}
	
	public static bool ResetForwards( ICollection collection )
	{
		return ResetForwards( collection, null );
	}
	
	public static bool ResetForwards( ICollection collection, object target )
	{
		return false;
	}
		
	public static bool ReflectForwards( ICollection collection, object target )
	{
		return false;
	}
	
	/// <summary>
	/// Maps a tree back to its TreeType by its runtime class, so any other class reports Unknown.
	/// </summary>
	public static TreeType Type( Tree tree )
	{
		if( tree is BTTerritorialOccupationLibraryT0 )
		{
			return TreeType.TerritorialOccupationTree;
		}
		
		return TreeType.Unknown;
	}	
	
	public static CollectionType Type( ICollection collection )
	{
		return CollectionType.Unknown;
	}	
	
	public static RecordType[] SupportedRecords( ICollection collection )
	{
		return supportedRecords;
	}	
	
	public static bool DidInstantiate( ICollection collection )
	{
		
		return false;
	}	
	
	public static bool DidInstantiate( Tree tree )
	{
		if (tree is BTTerritorialOccupationLibraryT0)
		{
			return true;
		}
		
		return false;
	}	

	/// <summary>
	/// Enum.IsDefined with an int tests the numeric value, so 8 returns true and 6 returns false.
	/// </summary>
	public static bool IsAction(int id)
	{
		return Enum.IsDefined(typeof(ActionType), id);
	}
	
	public static bool IsDecorator(int id)
	{
		return Enum.IsDefined(typeof(DecoratorType), id);
	}
}
