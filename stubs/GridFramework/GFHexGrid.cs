// Grid Framework stand-in (working replacement, written from the game's calls): GFHexGrid's cell
// and vertex maths, and the two GFRectGrid/SlidingPuzzleExample members SlidingPuzzleGrid uses.
//
// Coordinates (the ones the level files use): grid coordinates are axial and linear, so a cell
// centre has whole coordinates and any other point fractional ones. With r the radius (centre to
// corner) and w = sqrt(3) r:
//   FlatSides (pointy-top hexes, flat left and right sides):
//     world = origin + x * (w, 0) + y * (w / 2, 1.5 r)
//   PointySides (flat-top hexes):
//     world = origin + x * (1.5 r, w / 2) + y * (0, w)
// origin is the grid object's position plus originOffset. Corners of a cell lie a third of the way
// between cells: for FlatSides the corner above the cell (0, 0) is (-1/3, 2/3), the one below it
// (1/3, -2/3). The z coordinate is passed through.
using System;
using System.Text;
using UnityEngine;

public class GFHexGrid : MonoBehaviour
{
    public enum HexOrientation
    {
        PointySides,
        FlatSides
    }

    public enum HexGridShape
    {
        Rectangle,
        CompactRectangle
    }

    public float radius = 1f;
    public bool useCustomRenderRange;
    public HexGridShape gridStyle = HexGridShape.Rectangle;
    public Vector3 size = new Vector3(8, 5, 0);
    public Vector3 originOffset;
    public HexOrientation hexSideMode = HexOrientation.FlatSides;

    private float W => Mathf.Sqrt(3f) * radius;

    private Vector3 Origin => transform.position + originOffset;

    private (Vector2 a, Vector2 b) Basis()
    {
        return hexSideMode == HexOrientation.FlatSides
            ? (new Vector2(W, 0), new Vector2(W / 2, 1.5f * radius))
            : (new Vector2(1.5f * radius, W / 2), new Vector2(0, W));
    }

    public Vector3 GridToWorld(Vector3 gridPoint)
    {
        var (a, b) = Basis();
        Vector2 p = a * gridPoint.x + b * gridPoint.y;
        Vector3 o = Origin;
        return new Vector3(o.x + p.x, o.y + p.y, o.z + gridPoint.z);
    }

    public Vector3 WorldToGrid(Vector3 worldPoint)
    {
        var (a, b) = Basis();
        Vector3 o = Origin;
        float px = worldPoint.x - o.x, py = worldPoint.y - o.y;
        float det = a.x * b.y - b.x * a.y;
        float x = (px * b.y - b.x * py) / det;
        float y = (a.x * py - px * a.y) / det;
        return new Vector3(x, y, worldPoint.z - o.z);
    }

    /// <summary>The whole grid coordinates of the cell that holds the point (cube rounding).</summary>
    private Vector3 NearestCell(Vector3 grid)
    {
        float x = grid.x, y = grid.y, z = -x - y;
        float rx = Mathf.Round(x), ry = Mathf.Round(y), rz = Mathf.Round(z);
        float dx = Math.Abs(rx - x), dy = Math.Abs(ry - y), dz = Math.Abs(rz - z);
        if (dx > dy && dx > dz) rx = -ry - rz;
        else if (dy > dz) ry = -rx - rz;
        return new Vector3(rx, ry, grid.z);
    }

    /// <summary>The six corners of a cell, in grid coordinates.</summary>
    private static Vector3[] Corners(Vector3 cell)
    {
        const float t = 1f / 3f;
        Vector2[] offsets =
        {
            new Vector2(-t, 2 * t), new Vector2(t, t), new Vector2(2 * t, -t),
            new Vector2(t, -2 * t), new Vector2(-t, -t), new Vector2(-2 * t, t)
        };
        var corners = new Vector3[6];
        for (int i = 0; i < 6; i++) corners[i] = new Vector3(cell.x + offsets[i].x, cell.y + offsets[i].y, cell.z);
        return corners;
    }

    public Vector3 NearestVertexG(Vector3 worldPoint)
    {
        Vector3 grid = WorldToGrid(worldPoint);
        Vector3 best = grid;
        float bestDistance = float.MaxValue;
        foreach (Vector3 corner in Corners(NearestCell(grid)))
        {
            float d = Vector2.Distance(GridToWorld(corner), worldPoint);
            if (d < bestDistance)
            {
                bestDistance = d;
                best = corner;
            }
        }
        return best;
    }

    public Vector3 NearestVertexW(Vector3 worldPoint)
    {
        Vector3 v = GridToWorld(NearestVertexG(worldPoint));
        return new Vector3(v.x, v.y, worldPoint.z);
    }

    private Vector3 NearestFaceW(Vector3 worldPoint)
    {
        Vector3 c = GridToWorld(NearestCell(WorldToGrid(worldPoint)));
        return new Vector3(c.x, c.y, worldPoint.z);
    }

    /// <summary>Moves the transform onto the centre of the cell it is in.</summary>
    public void AlignTransform(Transform t)
    {
        t.position = NearestFaceW(t.position);
    }
}

public class GFRectGrid : MonoBehaviour
{
    public Vector3 size = new Vector3(4, 4, 0);
}

/// <summary>The sliding-puzzle example's bookkeeping: which squares of the grid are taken.</summary>
public static class SlidingPuzzleExample
{
    public static GFRectGrid mainGrid;
    private static bool[,] _taken;

    private static bool[,] Matrix()
    {
        int w = mainGrid ? Math.Max(1, Mathf.RoundToInt(mainGrid.size.x)) : 1;
        int h = mainGrid ? Math.Max(1, Mathf.RoundToInt(mainGrid.size.y)) : 1;
        if (_taken == null || _taken.GetLength(0) != w || _taken.GetLength(1) != h) _taken = new bool[w, h];
        return _taken;
    }

    /// <summary>The matrix, top row first, one "0" (free) or "1" (taken) per square.</summary>
    public static string MatrixToString()
    {
        bool[,] m = Matrix();
        var sb = new StringBuilder();
        for (int y = m.GetLength(1) - 1; y >= 0; y--)
        {
            for (int x = 0; x < m.GetLength(0); x++) sb.Append(m[x, y] ? "1 " : "0 ");
            sb.Append('\n');
        }
        return sb.ToString();
    }
}
