/*
 * Champion deaths cost one life, and in the Game scene the champion respawns five seconds later. A
 * respawn in that scene points the follow camera back at the user's own player.
 */
using UnityEngine;
using manager;
using Bot12Enum;
using block;

namespace game_player
{
	public class SinglePlayer : GamePlayer 
	{
		public override EActionResult Die(Block block)
		{
			EActionResult eActionResult = base.Die(block);
			
			if (eActionResult == EActionResult.Success)
			{
				if (EPlayerRole == EPlayerRole.Champion)
				{
					// The life count drops even outside the Game scene. The respawn uses the first
					// starting block listed for this GooglePlayerIndex, facing the default North.
					Game.ChampionPlayerLifeCouts[GooglePlayerIndex]--;
                
                    if (UnityEngine.Application.loadedLevel == (int)SceneIndex.Game)
                    {
						StartCoroutine(CoDelayTask(delegate { Respawn(Game.Map.DicDicStartingBlock[GooglePlayerIndex][0]); }, 5f));
						manager.UIManager.Instance.UpdateUIPlayerInfo(ParticipantID);
                    }
				}
			}
			return eActionResult;
		}
		
		public override EActionResult Respawn(Block respawnblock, EOrientation eOrientation = EOrientation.North)
		{
			EActionResult eActionResult = base.Respawn(respawnblock, eOrientation);
			
			if (eActionResult == EActionResult.Success)
			{
				if (UnityEngine.Application.loadedLevel == (int)SceneIndex.Game)
				{
					if (Equals(Game.UserGamePlayer))
					{
						Game.FollowCamera.Target = transform;
					}
				}
			}			
			return eActionResult;
		}
	}
}
