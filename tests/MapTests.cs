/*
 * Checks map building blocks without calling Boot: a tiled ledge laying out its tiles and
 * collider, a copied ledge not duplicating its tiles, the segment list finding the ground height
 * under a point, and a parallax layer following a target. Each test builds its objects directly
 * and sets private fields through SetField.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Builds a prefab whose tiled mesh lays out `columns` tiles from the left, middle and right
    /// sprites over a 1 by 0.5 box collider.
    /// </summary>
    private static GameObject LedgePrefab(int columns, Sprite left, Sprite middle, Sprite right)
    {
        GameObject prefab = EngineLoop.CreatePrefab("Ledge");
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.5f);
        HTiledBorderSprite sprite = prefab.AddComponent<HTiledBorderSprite>();
        SetField(sprite, "_left", left);
        SetField(sprite, "_sprite", middle);
        SetField(sprite, "_right", right);
        SetField(prefab.AddComponent<HTiledBehaviourMesh>(), "_column", columns);
        return prefab;
    }

    /// <summary>
    /// Collects the SpriteRenderer of each direct child in child order, which is the order the
    /// tiles were laid out in.
    /// </summary>
    private static List<SpriteRenderer> Tiles(GameObject go)
    {
        var tiles = new List<SpriteRenderer>();
        for (int i = 0; i < go.transform.childCount; i++)
            tiles.Add(go.transform.GetChild(i).GetComponent<SpriteRenderer>());
        return tiles;
    }

    [Fact]
    public void LedgeLaysOutItsColumnsOfTilesWithBorderSpritesAndAColliderSpanningThem()
    {
        Sprite left = new Sprite(), middle = new Sprite(), right = new Sprite();

        GameObject ledge = Object.Instantiate(LedgePrefab(4, left, middle, right));

        List<SpriteRenderer> tiles = Tiles(ledge);
        // Four columns come out as left, middle, middle, right.
        Assert.Equal(new[] { left, middle, middle, right }, tiles.ConvertAll(t => t.sprite));
        // The third tile sits 2.5 tile widths along and half a tile height down, so tile i is at
        // (i + 0.5) widths.
        Assert.Equal(new Vector3(2.5f * Configs.TileWidth, -0.5f * Configs.TileHeight, 0), tiles[2].transform.localPosition);
        BoxCollider2D box = ledge.GetComponent<BoxCollider2D>();
        // The collider spans the four columns minus 0.2, keeps its 0.5 height, and is centred at 2
        // widths.
        Assert.Equal(4 * Configs.TileWidth - 0.2f, box.size.x, 4);
        Assert.Equal(0.5f, box.size.y);
        Assert.Equal(2 * Configs.TileWidth, box.offset.x, 4);
    }

    [Fact]
    public void CopyOfALaidOutLedgeKeepsItsOwnTilesInsteadOfAddingMore()
    {
        GameObject ledge = Object.Instantiate(LedgePrefab(3, new Sprite(), new Sprite(), new Sprite()));

        // Copying an already laid-out ledge and running a frame must leave exactly three tiles,
        // each parented to the copy.
        GameObject copy = Object.Instantiate(ledge);
        EngineLoop.Frame();

        Assert.Equal(3, copy.transform.childCount);
        Assert.All(Tiles(copy), t => Assert.Same(copy.transform, t.transform.parent));
    }

    [Theory]
    [InlineData(1.5f, 10f, 3f)]
    [InlineData(1.5f, 2f, 1f)]
    [InlineData(4.5f, 2.5f, 2f)]
    [InlineData(6.5f, 5f, -1f)]
    [InlineData(7.5f, 1f, 0.5f)]
    [InlineData(9.5f, 1f, -1f)]
    [InlineData(1.5f, 0.5f, -1f)]
    public void SegmentListGivesTheHighestLedgeUnderAPointOrTheBaseLine(float x, float y, float expected)
    {
        var root = new GameObject("Segments");
        SetField(root.AddComponent<HSegmentListInspector>(), "_baseY", -1f);
        // For example, the point (1.5, 2) is under the ledge at y 3, so it gets 1. A point below
        // every ledge, such as (1.5, 0.5), gets the base value -1.
        foreach (Vector3 ledge in new[] { new Vector3(0, 1, 2), new Vector3(1, 3, 4), new Vector3(4, 2, 2), new Vector3(7, 0.5f, 1), new Vector3(9, 1, 1) })
        {
            var go = new GameObject("Segment");
            go.transform.SetParent(root.transform, false);
            go.transform.position = new Vector3(ledge.x, ledge.y);
            SetField(go.AddComponent<HSegment>(), "_x2", ledge.z);
            // The segment at x 9 stays inactive, and the row at x 9.5 expects the base value
            // there.
            go.SetActive(ledge.x != 9);
        }

        HSegmentGroupList list = root.GetComponent<HSegmentListInspector>().GetSegmentList(false);

        // A fixed point over the ledge at x 7 is queried first in every row, and then the row's
        // own point.
        Assert.Equal(0.5f, list.GetY(new Vector3(7.5f, 5)));
        Assert.Equal(expected, list.GetY(new Vector3(x, y)));
    }

    [Fact]
    public void ParallaxLayerFollowsItsTargetByItsFactor()
    {
        var target = new GameObject("Camera").transform;
        target.position = new Vector3(4, 0);
        var layer = new GameObject("Far");
        layer.transform.position = new Vector3(1, 2);
        HParallax parallax = layer.AddComponent<HParallax>();
        SetField(parallax, "_factor", 0.5f);
        parallax.Target = target;
        // After OnInit, the target moves by (10, 3). The layer moves by half the x move, 5, taking
        // it from (1, 2) to (6, 2), and its y does not follow.
        parallax.OnInit();

        target.position = new Vector3(14, 3);
        parallax.OnUpdate();

        Assert.Equal(new Vector3(6, 2), layer.transform.position);
    }
}
