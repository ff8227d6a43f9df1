using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using block;
using game_player;
using item;
using upgrowth;
using map;
using Bot12Enum;
using follow_camera;

/// <summary>
/// Global game state. Arrays of four are indexed by the player index, from 0 to 3.
/// </summary>
public static class Game
{
	// 맵
	public static Map Map;

	// 유저가 플레이하는 플레이어
	public static GamePlayer UserGamePlayer;

	// 따라가며 보는 카메라
	public static FollowCamera FollowCamera;

	// 구글 플레이어 인덱스 별 다운캐스팅된 게임 플레이어 사전
	public static Dictionary<string, Dictionary<int, GamePlayer>> DicDicGamePlayer = new Dictionary<string, Dictionary<int, GamePlayer>>();

	// 참여자 ID & 구글 게임 플레이어 인덱스 정렬 리스트
	public static SortedList<string, string> SortedListParticipantID = new SortedList<string, string>();

	// 구글 플레이어ID & 이름 사전
	public static Dictionary<string, string> DicGooglePlayerID = new Dictionary<string, string>();
	public static Dictionary<string, string> DicGooglePlayerName = new Dictionary<string, string>();
	
	// 아이템 사전
	public static readonly Dictionary<int, Item> DicItem = new Dictionary<int, Item>();
	
	// 꽃 사전
	public static readonly HashSet<Flower>[] SharedHashSetFlowers = new HashSet<Flower>[]{new HashSet<Flower>(), new HashSet<Flower>(), new HashSet<Flower>(), new HashSet<Flower>()};
	
	// SharedEOrderTypes
	public static readonly EOrderType[] SharedEOrderTypes = new EOrderType[]{EOrderType.SuicidalAttack, EOrderType.SuicidalAttack, EOrderType.SuicidalAttack, EOrderType.SuicidalAttack};
	
    // 챔피언 플레이어들의 수명
	public static int[] ChampionPlayerLifeCouts = new int[4];
	
	// 테스트 플레이어
	public static LocalPlayer[] TestGamePlayers = new LocalPlayer[4];
}
