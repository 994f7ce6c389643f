// Vectrosity stand-in (plain stand-in: a line renderer is not rebuilt): a VectorLine keeps what it
// is given (points, colours, widths, layer); drawing does nothing, and the canvas is a blank object.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
        Points
    }

    public enum Joins
    {
        Fill,
        Weld,
        None
    }

    public class VectorLine
    {
        private static Canvas _canvas;
        private static Camera _camera;

        public string name;
        public List<Vector2> points2;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public int layer;
        public Color color = Color.white;
        public List<Color32> colors = new List<Color32>();
        public List<float> widths = new List<float>();
        public bool smoothWidth;
        public bool continuousTexture;
        public Transform drawTransform;

        public VectorLine(string name, List<Vector2> points, float width) : this(name, points, width, LineType.Discrete, Joins.None)
        {
        }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType) : this(name, points, width, lineType, Joins.None)
        {
        }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points2 = points ?? new List<Vector2>();
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        public static Canvas canvas
        {
            get
            {
                if (!_canvas) _canvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
                return _canvas;
            }
        }

        public static void SetCanvasCamera(Camera cam)
        {
            _camera = cam;
        }

        public static void Destroy(ref VectorLine line)
        {
            line = null;
        }

        public void SetColor(Color c) => color = c;

        public void SetColors(List<Color32> lineColors) => colors = new List<Color32>(lineColors);

        public void SetWidths(List<float> lineWidths) => widths = new List<float>(lineWidths);

        /// <summary>
        /// Draws nothing, where Vectrosity would build the line's mesh here.
        /// </summary>
        public void Draw()
        {
        }
    }
}
