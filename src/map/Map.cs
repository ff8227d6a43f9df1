/*
 * On Awake, puts the Block on each direct child into a grid indexed by the block's X and Y. It
 * also groups starting blocks into two nested dictionaries, one for player starts and one for
 * monster starts. Each outer dictionary is created with keys 0 to 3, and each inner dictionary is
 * keyed by the block's order value.
 */
using UnityEngine;
using System.Collections.Generic;
using block;

namespace map
{
    public class Map : MonoBehaviour
    {
        [SerializeField]
        public int Width;

        [SerializeField]
        public int Height;

        public Block[,] Blocks { get; set; }

        public Dictionary<int, Dictionary<int, Block>> DicDicStartingBlock { get; set; }
        public Dictionary<int, Dictionary<int, Block>> DicDicMonsterStartingBlock { get; set; }

        void Awake()
        {
            // Width and Height come from the inspector and must be larger than every child's X and
            // Y. For example, with Width 5, a block at X 5 throws IndexOutOfRangeException.
            Blocks = new Block[Width, Height];
            DicDicStartingBlock = new Dictionary<int, Dictionary<int, Block>>();
            DicDicStartingBlock.Add(0, new Dictionary<int, Block>());
            DicDicStartingBlock.Add(1, new Dictionary<int, Block>());
            DicDicStartingBlock.Add(2, new Dictionary<int, Block>());
            DicDicStartingBlock.Add(3, new Dictionary<int, Block>());
            DicDicMonsterStartingBlock = new Dictionary<int, Dictionary<int, Block>>();
            DicDicMonsterStartingBlock.Add(0, new Dictionary<int, Block>());
            DicDicMonsterStartingBlock.Add(1, new Dictionary<int, Block>());
            DicDicMonsterStartingBlock.Add(2, new Dictionary<int, Block>());
            DicDicMonsterStartingBlock.Add(3, new Dictionary<int, Block>());

            // A child without a Block makes GetComponent return null, and the next line then
            // throws.
            foreach(Transform trnsChild in transform)
            {
                Block block = trnsChild.GetComponent<Block>();
                Blocks[block.X, block.Y] = block;

                if(block.IsStartingBlock == true)
                {
                    // An index outside 0 to 3 throws KeyNotFoundException, and two blocks with the
                    // same order under one index make Add throw ArgumentException.
                    DicDicStartingBlock[block.StartingGooglePlayerIndex].Add(block.StartingBlockOrder, block);
                }
                if(block.IsMosterStartingBlock == true)
                {
                    DicDicMonsterStartingBlock[block.StartingMonsterGooglePlayerIndex].Add(block.StartingMonsterBlockOrder, block);
                }
            }
        }
    }
}
