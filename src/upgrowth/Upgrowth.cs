using UnityEngine;
using Bot12Enum;

namespace upgrowth {
    /// <summary>
    /// 키우면 자원을 사용하고 보유 자원을 다른 방식으로 획득하거나
    /// 다른 기능을 수행하는 아이템의 기본 클래스.
    /// </summary>
    public class Upgrowth : MonoBehaviour {
        #region Properties.
        public EUpgrowthType EUpgrowthType { get; set; }
        public game_player.GamePlayer ChampionGamePlayer { get; set; }
        public int GooglePlayerIndex { get; set; }
        public block.Block Block { get; set; }
        /// <summary>
        /// For example, 50 of 100 gives 0.5. MaxGrowthAmount must be nonzero.
        /// </summary>
        public float GrowthGaugePercent { get { return CurrentGrowthAmount / MaxGrowthAmount; } }
        public bool IsFullGrown { get { return CurrentGrowthAmount >= MaxGrowthAmount; } }
        public bool IsMinimumGrown { get { return CurrentGrowthAmount <= 0f; } }
        /// <summary>
        /// Mathf.RoundToInt sends halves to even, so 50/20 = 2.5 gives level 2 while 70/20 = 3.5
        /// gives level 4.
        /// </summary>
        public int Level {
            get { return Mathf.RoundToInt(CurrentGrowthAmount / DivideGrowthAmount); }
        }
        #endregion

        #region Auto-Implemented Properties
        public float MaxGrowthAmount { get; protected set; }
        /// <summary>
        /// The public setter bypasses the clamps in GrowUp and Shrink.
        /// </summary>
        public float CurrentGrowthAmount { get; set; }
        /// <summary>
        /// 발전 정도를 증가시킬 때 증량.
        /// </summary>
        public float IncreseGrowthAmount { get; protected set; }
        /// <summary>
        /// 발전 정도를 감소시킬 때 감량.
        /// </summary>
        public float DecreseGrowthAmount { get; protected set; }
        /// <summary>
        /// 발전 정도로부터 아이템의 수준을 얻기 위해 나눌 때 나누는 수.
        /// </summary>
        public float DivideGrowthAmount { get; protected set; }
        #endregion

        #region MonoBehaviour Methods.
        protected virtual void Awake() {
        }

        protected virtual void Start() {
        }
        #endregion

        #region Public Methods.
        /// <summary>
        /// The base versions do nothing. Subclasses supply growth.
        /// </summary>
        public virtual void GrowUp() {

        }

        public virtual void Shrink() {

        }
        #endregion
    }
}
