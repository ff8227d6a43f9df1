// The maps the editor would have saved, blank art: blocks laid out as MapCreator's values say
// (Width x Height, Space apart, each a copy of PrfBlock), each with its neighbours, stand
// positions and edge midpoints, and the start blocks, item places and facilities each map needs.
using System;
using block;
using Bot12Enum;
using map;
using Newtonsoft.Json;
using UnityEngine;

public static partial class Prefabs
{
    // Blocks are Space apart (the casts reach 3.8 per block); a unit stands Half out from its
    // block's centre on the face it looks to, up right down left.
    const float Space = 3.8f, Half = 1f;
    static readonly Vector3[] Faces = { Vector3.up, Vector3.right, Vector3.down, Vector3.left };
    static readonly AnimationCurve EaseInOut = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    static Block prfBlock;

    // The match map, 15 x 11 (the monsters start on the middle block [7,5]): each player's three
    // start blocks by its corner (order 0 diagonally in from it, then along the bottom or top
    // row, then up or down the side); an energy pack on every other block of every other row,
    // each looking a quarter round from the last; four thorns on the axes about the middle.
    static GameObject MatchMap()
    {
        const int W = 15, H = 11;
        return NewMap("Map", W, H, b =>
        {
            for (int p = 0; p < 4; p++)
            {
                int ox = p % 2 == 0 ? b.X : W - 1 - b.X, oy = p == 0 || p == 3 ? b.Y : H - 1 - b.Y;
                int order = oy == 1 && (ox == 1 || ox == 2) ? ox - 1 : ox == 1 && oy == 2 ? 2 : -1;
                if (order >= 0) StartBlock(b, p, order);
            }
            if (b.X % 2 == 0 && b.Y % 2 == 0) Items(b, 10f, (EOrientation)((b.X + b.Y) / 2 % 4));
            if (b.Y == 5 && (b.X == 4 || b.X == 10)) Thorn(b, b.X == 4 ? EOrientation.East : EOrientation.West);
            if (b.X == 7 && (b.Y == 2 || b.Y == 8)) Thorn(b, b.Y == 2 ? EOrientation.North : EOrientation.South);
        });
    }

    // Each step's map, drawn top row first: "A0" is player A's (index 0) start block of order 0,
    // "B0" player B's; "+NS" energy packs on the North and South faces; "." a bare block. The
    // user starts on A0 facing North and jumps and turns clockwise.
    static GameObject[] BuildTutorialMaps()
    {
        return new[]
        {
            Drawn("TutorialMap0", "A0 ."),              // jump onto [1,0]
            Drawn("TutorialMap1", "A0"),                // turn to face East
            Drawn("TutorialMap2", "A0 +N"),             // jump onto a pack
            Drawn("TutorialMap3", "A0 +N B0"),          // take the pack, bomb the edge B stands on
            Drawn("TutorialMap4", "A0 +NS +NES"),       // packs to raise the start flower with
            Drawn("TutorialMap5", "A1 . B0",            // packs to grow A0 for minions; they take
                                  "A0 +NES +NS"),       // B0 over and expand onto the bare [1,1]
            Drawn("TutorialMap6", "A1 +NS +S",          // raise A1 at [0,1], take B0, bomb B
                                  "A0 +NS B0"),
        };
    }

    static GameObject Drawn(string name, params string[] rows)
    {
        string[][] cells = Array.ConvertAll(rows, r => r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        return NewMap(name, cells[0].Length, rows.Length, b =>
        {
            string c = cells[rows.Length - 1 - b.Y][b.X];
            if (char.IsLetter(c[0])) StartBlock(b, c[0] - 'A', c[1] - '0');
            if (c[0] == '+') Items(b, 5f, Array.ConvertAll(c.Substring(1).ToCharArray(), f => (EOrientation)"NESW".IndexOf(f)));
        });
    }

    // A map object as saved: Map and MapCreator with the same size, the blocks as its only
    // children, neighbours linked ("up right down left"), then each block's own data.
    static GameObject NewMap(string name, int w, int h, Action<Block> edit)
    {
        if (prfBlock == null) prfBlock = NewBlock("Block", null, 0, 0);
        GameObject go = Obj(name, typeof(Map), typeof(MapCreator));
        Map map = go.GetComponent<Map>();
        map.Width = w; map.Height = h;
        MapCreator creator = go.GetComponent<MapCreator>();
        creator.Width = w; creator.Height = h; creator.Space = Space; creator.PrfBlock = prfBlock.gameObject;
        var blocks = new Block[w, h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++) blocks[x, y] = NewBlock("Block_" + x + "_" + y, go, x, y);
        foreach (Block b in blocks)
        {
            int x = b.X, y = b.Y;
            b.AdjacentBlocks = new[] { y + 1 < h ? blocks[x, y + 1] : null, x + 1 < w ? blocks[x + 1, y] : null, y > 0 ? blocks[x, y - 1] : null, x > 0 ? blocks[x - 1, y] : null };
            edit(b);
        }
        return go;
    }

    // A copy of PrfBlock at [x,y]: turning and jumping clockwise (the way the user's controls
    // go), its visual variants (children named "Block…": rotatable, growing per player, full
    // grown per player and order), and its stand places and edge midpoints in world space (maps
    // are placed at the origin).
    static Block NewBlock(string name, GameObject map, int x, int y)
    {
        Vector3 pos = new Vector3(x * Space, y * Space, 0);
        GameObject go = Obj(name, map, pos, typeof(Block));
        go.layer = LayerMask.NameToLayer("Block");
        Block b = go.GetComponent<Block>();
        b.X = x; b.Y = y;
        b.ERotatablity = ERotatablity.ClockwiseRotatable;
        b.EJumpability = EJumpability.ClockwiseJumpable;
        b.RotationCurve = EaseInOut;
        b.ItemMetaDataJson = b.FacilityMetaDataJson = "";
        b.ObjClockwiseRotatableBlock = Visual(go, "BlockClockwiseRotatable", true);
        b.ObjAntiClockwiseRotatableBlock = Visual(go, "BlockAntiClockwiseRotatable", false);
        b.ObjFlowerGrowingBlocks = new GameObject[4];
        var grown = new GameObject[4][];
        for (int i = 0; i < 4; i++)
        {
            b.ObjFlowerGrowingBlocks[i] = Visual(go, "BlockFlowerGrowingP" + (i + 1), false);
            grown[i] = Array.ConvertAll((EOrderType[])Enum.GetValues(typeof(EOrderType)), o => Visual(go, "BlockP" + (i + 1) + "FullGrown" + o, false));
        }
        b.ObjP1FlowerFullGrownBlocks = grown[0]; b.ObjP2FlowerFullGrownBlocks = grown[1];
        b.ObjP3FlowerFullGrownBlocks = grown[2]; b.ObjP4FlowerFullGrownBlocks = grown[3];
        for (int o = 0; o < 4; o++)
        {
            b.PlayerPositions[o] = pos + Faces[o] * Half;
            b.AdjacentHalfPositions[o] = pos + Faces[o] * (Space / 2);
        }
        return b;
    }

    static GameObject Visual(GameObject block, string name, bool active)
    {
        GameObject go = Obj(name, block, Vector3.zero, typeof(MeshRenderer));
        go.SetActive(active);
        return go;
    }

    static void StartBlock(Block b, int player, int order)
    {
        b.IsStartingBlock = true;
        b.StartingGooglePlayerIndex = player;
        b.StartingBlockOrder = order;
    }

    static void Items(Block b, float cycle, params EOrientation[] faces)
    {
        b.ItemMetaDataJson = JsonConvert.SerializeObject(Array.ConvertAll(faces, f => new ItemMetaData { EItemType = EItemType.EnegyPackRed, EOrientation = f, GenerationCycle = cycle }));
    }

    static void Thorn(Block b, EOrientation face)
    {
        b.FacilityMetaDataJson = JsonConvert.SerializeObject(new[] { new FacilityMetaData { EFacilityType = EFacilityType.Thorn, EOrientation = face } });
    }
}
