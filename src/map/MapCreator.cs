/*
 * Holds inspector settings: grid size, spacing and a block prefab.
 */
using UnityEngine;

namespace map
{
    public class MapCreator : MonoBehaviour
    {
        public int Width;
        public int Height;
        public float Space;

        public GameObject PrfBlock;
    }
}
