using UnityEngine;

namespace manager {
	/// <summary>
	/// 프리팹 관리자
	/// </summary>
	public class PrefabManager : MonoBehaviour {
		/// <summary>
		/// 맵 프리팹 배열
		/// </summary>
		public GameObject[] PrfMaps;
		/// <summary>
		/// 플레이어 프리팹 배열
		/// </summary>
		public GameObject[] PrfChampions;
		/// <summary>
		/// 부하 프리팹 배열
		/// </summary>
		public GameObject[] PrfMinions;
		/// <summary>
		/// 몬스터 프리팹 배열
		/// </summary>
		public GameObject[] PrfMonsters;
		/// <summary>
		/// 아이템 프리팹 배열
		/// </summary>
		public GameObject[] PrfItems;
		public GameObject[] PrfFacilities;
		/// <summary>
		/// 블럭 변화 이펙트 프리팹 배열
		/// </summary>
		public GameObject[] PrfBlockChangeEffects;
		/// <summary>
		/// 죽음 이펙트 프리팹
		/// </summary>
		public GameObject PrfDieEffect;
		/// <summary>
		/// 폭발 이펙트 프리팹
		/// </summary>
		public GameObject PrfExplosionEffect;
		/// <summary>
		/// 폭발 준비됨 이펙트 프리팹
		/// </summary>
		public GameObject PrfExplosionReadyEffect;
		/// <summary>
		/// 쇼크웨이브 이펙트 프리팹
		/// </summary>
		public GameObject PrfShockWaveEffect;
		/// <summary>
		/// 아이템을 얻었을때 이펙트 프리팹 배열
		/// </summary>
		public GameObject[] PrfItemGainEffects;
		/// <summary>
		/// 점프 이펙트 프리팹
		/// </summary>
		public GameObject PrfJumpEffect;
		/// <summary>
		/// 턴 이펙트 프리팹
		/// </summary>
		public GameObject PrfTurnEffect;
		/// <summary>
		/// 부활시 이펙트 프리팹 배열
		/// </summary>
		public GameObject[] PrfRespawnEffects;
		/// <summary>
		/// 생성한 플레이어 프리팹 배열
		/// </summary>
		public GameObject[] PrfFlowers;
		/// <summary>
		/// 생성할 플레이어재질 배열
		/// </summary>
		public Material[] MatFlowers;
		/// <summary>
		/// 행동 가능한 골드블럭
		/// </summary>
		public GameObject[] PrfGainedItems; 
	
		//<singleton>
		private static PrefabManager oneInstance = null;
		/// <summary>
		/// Looked up lazily by the scene object name "Manager"; the cached reference is reused
		/// afterwards, so only the first access pays for GameObject.Find. If no object has that
		/// name, Find returns null and GetComponent throws.
		/// </summary>
		public static PrefabManager Instance {
			get {
				if (oneInstance == null) {
					// Requires this component on the same "Manager" object; if missing, null is
					// cached and the lookup repeats on each access.
					oneInstance = GameObject.Find("Manager").GetComponent<PrefabManager>(); 
				}
			
				return oneInstance;
			}
		}
		//</singleton>

		//<property>
		/// <summary>
		/// 게임 오브젝트풀 프로퍼티
		/// </summary>
		public GameObjectPool GameObjectPool {
			set; get;
		}
		//</property>

	

		void Awake() {
			// The pool is created in Awake, so other scripts should use GameObjectPool from Start
			// or later; before Awake it is null.
			this.GameObjectPool = new GameObjectPool(this);
		}

		/// <summary>
		/// Releases the pool when the manager is destroyed, such as on scene unload.
		/// </summary>
		void OnDestroy() {
			this.GameObjectPool.Destory();
		}
	}
}
