/*
 * Holds the placement data that bombs read (type, block, facing, placing player) and a helper that
 * runs an action after a delay.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using installation;
using map;
using Bot12Enum;
using manager;
using block;
using game_player;
using upgrowth;

namespace installation
{
	// 설치물
	public class Installation : MonoBehaviour 
	{
		// 타입
		public EInstallationType EInstallationType
		{
			get;
			set;
		}
		// 설치된 블록
		public Block Block
		{
			get;
			set;
		} 
		// 방배치
		public EOrientation EOrientation
		{
			get;
			set;
		}
		// 설치자
		public GamePlayer Installer
		{
			get;
			set;
		}

		// 코루틴 유틸
		protected IEnumerator CoDelayTask(Action action, float waitTime)
		{
			// A wait of zero or less skips the yield, so the action runs inside the StartCoroutine
			// call itself.
			if (waitTime > 0f)
			{
				yield return new WaitForSeconds(waitTime);
			}
			action();
		}
	}
}
