/*
 * Extends Image to draw one rect as bands taken from several sprites, stacked along a vertical or
 * horizontal axis. On each mesh rebuild it reads the distinct vertex positions and UVs of the base
 * Image mesh, adds each part's fill boundary as an extra cut with an interpolated UV, and rebuilds
 * the mesh as a grid of quads. Each band's UVs are shifted from the main sprite's atlas region
 * into the chosen part's region. Because the mesh is still drawn with the main sprite's texture,
 * every part must live in that texture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;


namespace UnityEngine.UI
{
    public class ComplexImage: Image
    {
        public enum Direction { Vertical, Horizontal }

        /// <summary>
        /// Horizontal builds columns through BuildHorizontal; any other value builds rows through
        /// BuildVertical.
        /// </summary>
        public Direction currentDirection;
        [System.Serializable]
        public struct SpritePart
        {
            public Sprite sprite;
            /// <summary>
            /// The fraction of the rect's height (or width, for Horizontal) at which this part's
            /// band ends.
            /// </summary>
            [Range(0f, 1f)]
            public float fillAmount;
            /// <summary>
            /// Overwritten on every rebuild with the main sprite's outer UV minimum minus this
            /// part's, so a value set by hand is not kept.
            /// </summary>
            public Vector2 uvOffset;
        }

        /// <summary>
        /// Index 0 holds the main sprite with fillAmount 0, which OnPopulateMesh inserts when no
        /// equal entry is present.
        /// </summary>
        public List<SpritePart> sprites = new List<SpritePart>();

        /// <summary>
        /// The distinct coordinates of the base mesh, refilled on every rebuild and extended with
        /// part boundaries; after sorting, index k of a UV list pairs with index k of the position
        /// list on the same axis.
        /// </summary>
        List<float> yUvs = new List<float>();
        List<float> xUvs = new List<float>();
        List<float> xPositions = new List<float>();
        List<float> yPositions = new List<float>();

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // The base mesh supplies the grid lines, which for a simple image are just the rect's
            // edges.
            base.OnPopulateMesh(toFill);
            SpritePart main = new SpritePart
            {
                sprite = sprite,
                fillAmount = 0f,
                uvOffset = Vector2.zero,
            };
            if (!sprites.Contains(main))
            {
                sprites.Insert(0, main);
            }
            for (int i = 0; i < sprites.Count; i++)
            {
                var sp = sprites[i];
                // GetOuterUV returns the atlas rectangle as (xMin, yMin, xMax, yMax) and only its
                // min corner is used; a main sprite at (0.5, 0) and a part at (0, 0) give an
                // offset of (0.5, 0).
                var uv = DataUtility.GetOuterUV(sprite);
                var currentUv = DataUtility.GetOuterUV(sp.sprite);

                sp.uvOffset = new Vector2(uv.x - currentUv.x, uv.y - currentUv.y);

                sprites[i] = sp;
            }
            List<UIVertex> verts = new List<UIVertex>();
            toFill.GetUIVertexStream(verts);
            // An empty base mesh returns before clearing, leaving the mesh exactly as the base
            // produced it.
            if (verts.Count == 0)
            {
                return;
            }
            
            yUvs.Clear();
            xUvs.Clear();

            xPositions.Clear();
            yPositions.Clear();

            // Contains compares floats exactly, so only identical coordinates are merged.
            for (int i = 0; i < verts.Count; i++)
            {
                var v = verts[i];
                if (!yUvs.Contains(v.uv0.y))
                {
                    yUvs.Add(v.uv0.y);
                }
                if (!xUvs.Contains(v.uv0.x))
                {
                    xUvs.Add(v.uv0.x);
                }
                if (!xPositions.Contains(v.position.x))
                {
                    xPositions.Add(v.position.x);
                }
                if (!yPositions.Contains(v.position.y))
                {
                    yPositions.Add(v.position.y);
                }
            }

            // Discards the base geometry; only the grid built below is drawn.
            toFill.Clear();
            if (currentDirection == Direction.Horizontal)
                BuildHorizontal(toFill);
            else
                BuildVertical(toFill);
        }


        public void BuildVertical(VertexHelper toFill)
        {
            var height = rectTransform.rect.height;
            Vector2 min = rectTransform.rect.min;

            for (int i = 0; i < sprites.Count; i++)
            {
                var s = sprites[i];
                // With height 100, min.y -50 and fillAmount 0.25, y is -25; between base lines -50
                // (uv 0) and 50 (uv 1), this cut gets uv 0.25.
                var y = height * s.fillAmount + min.y;
                // A boundary that already lies on a line, such as fillAmount 0 at min.y, adds
                // neither a position nor a UV.
                if (!yPositions.Contains(y))
                {
                    for (int j = 0; j < yPositions.Count - 1; j++)
                    {
                        var a = yPositions[j];
                        var b = yPositions[j + 1];
                        if (y > a && y < b)
                        {
                            var uvA = yUvs[j];
                            var uvB = yUvs[j + 1];
                            var uv = (uvB - uvA) * (y - a) / (b - a) + uvA;
                            if (!yUvs.Contains(uv))
                            {
                                yUvs.Add(uv);
                            }
                        }
                    }
                    yPositions.Add(y);
                }
            }
            // Sorting each list on its own keeps positions and UVs paired by index only while UV
            // rises with position.
            yUvs.Sort();
            xUvs.Sort();
            xPositions.Sort();
            yPositions.Sort();

            var previousSprite = sprites[0];
            // Uses the first part besides the main sprite, or the main sprite itself when no part
            // has been added.
            var nextSprite = sprites.Count > 1 ? sprites[1] : sprites[0];

            // Each row between neighbouring cuts becomes a strip of quads, one per column.
            for (int y = 0; y < yPositions.Count - 1; y++)
            {
                // Get the cell position and UVs.
                var yA = yPositions[y];
                var yUvA = yUvs[y];
                var yB = yPositions[y + 1];
                var yUvB = yUvs[y + 1];

                // Picks the first part from index 1 whose boundary is at or above the row's top,
                // so parts are expected in increasing fillAmount. With parts at 0.5 and 1.0, rows
                // in the lower half use the first and rows in the upper half the second; a row
                // above every boundary keeps the previous row's part.
                for (int s = 1; s < sprites.Count; s++)
                {
                    var next = sprites[s];
                    var nextY = next.fillAmount * height + min.y;
                    if (yB <= nextY)
                    {
                        nextSprite = next;
                        break;
                    }
                }

                // Subtracting the offset moves the row's UVs from the main sprite's region into
                // the part's region.
                var spriteSegmentYUvA = yUvA - nextSprite.uvOffset.y;
                var spriteSegmentYUvB = yUvB - nextSprite.uvOffset.y;

                for (int x = 0; x < xPositions.Count - 1; x++)
                {
                    var xA = xPositions[x];
                    var xUvA = xUvs[x];
                    var xB = xPositions[x + 1];
                    var xUvB = xUvs[x + 1];

                    var spriteSegmentXUvA = xUvA - nextSprite.uvOffset.x;
                    var spriteSegmentXUvB = xUvB - nextSprite.uvOffset.x;

                    var segment = CreateSegment(
                        new Vector2(xA, yA),
                        new Vector2(xB, yB),
                        new Vector2(spriteSegmentXUvA, spriteSegmentYUvA),
                        new Vector2(spriteSegmentXUvB, spriteSegmentYUvB),
                        Color.white,
                        Color.white);
                    toFill.AddUIVertexQuad(segment);
                }
                previousSprite = nextSprite;
            }

        }

        /// <summary>
        /// Mirrors BuildVertical with the axes swapped. The same expectations on part order
        /// apply.
        /// </summary>
        public void BuildHorizontal(VertexHelper toFill)
        {
            var width = rectTransform.rect.width;
            Vector2 min = rectTransform.rect.min;

            for (int i = 0; i < sprites.Count; i++)
            {
                var s = sprites[i];
                var x = width * s.fillAmount + min.x;
                if (!xPositions.Contains(x))
                {
                    for (int j = 0; j < xPositions.Count - 1; j++)
                    {
                        var a = xPositions[j];
                        var b = xPositions[j + 1];
                        if (x > a && x < b)
                        {
                            var uvA = xUvs[j];
                            var uvB = xUvs[j + 1];
                            var uv = (uvB - uvA) * (x - a) / (b - a) + uvA;
                            if (!xUvs.Contains(uv))
                            {
                                xUvs.Add(uv);
                            }
                        }
                    }
                    xPositions.Add(x);
                }
            }
            yUvs.Sort();
            xUvs.Sort();
            xPositions.Sort();
            yPositions.Sort();

            var previousSprite = sprites[0];
            var nextSprite = sprites.Count > 1 ? sprites[1] : sprites[0];

            for (int x = 0; x < xPositions.Count - 1; x++)
            {
                // Get the cell position and UVs.
                var xA = xPositions[x];
                var xUvA = xUvs[x];
                var xB = xPositions[x + 1];
                var xUvB = xUvs[x + 1];

                for(int s = 1; s < sprites.Count; s++)
                {
                    var next = sprites[s];
                    var nextX = next.fillAmount * width + min.x;
                    // With width 200, min.x -100 and a part at 0.75, that part's boundary is x =
                    // 50, so a column ending at or before 50 uses it unless an earlier part
                    // already covers that column.
                    if(xB <= nextX)
                    {
                        nextSprite = next;
                        break;
                    }
                }

                var spriteSegmentXUvA = xUvA - nextSprite.uvOffset.x;
                var spriteSegmentXUvB = xUvB - nextSprite.uvOffset.x;

                for (int y = 0; y < yPositions.Count - 1; y++)
                {
                    var yA = yPositions[y];
                    var yUvA = yUvs[y];
                    var yB = yPositions[y + 1];
                    var yUvB = yUvs[y + 1];

                    var spriteSegmentYUvA = yUvA - nextSprite.uvOffset.y;
                    var spriteSegmentYUvB = yUvB - nextSprite.uvOffset.y;

                    var segment = CreateSegment(
                        new Vector2(xA, yA),
                        new Vector2(xB, yB),
                        new Vector2(spriteSegmentXUvA, spriteSegmentYUvA),
                        new Vector2(spriteSegmentXUvB, spriteSegmentYUvB),
                        Color.white,
                        Color.white);
                    toFill.AddUIVertexQuad(segment);
                }
                previousSprite = nextSprite;
            }
        }

        /// <summary>
        /// Builds one quad in the order AddUIVertexQuad takes: bottom-left, top-left, top-right,
        /// bottom-right when start lies below end. startColor goes on the bottom edge and endColor
        /// on the top edge, giving a gradient along y.
        /// </summary>
        protected UIVertex[] CreateSegment(
            Vector2 startPosition, Vector2 endPosition,
            Vector2 startUV, Vector2 endUV,
            Color32 startColor,Color32 endColor)
        {
            var segment = new UIVertex[4];
            segment[0] = new UIVertex
            {
                uv0 = new Vector2(startUV.x, startUV.y),
                color = startColor,
                position = new Vector2(startPosition.x, startPosition.y),
            };
            segment[1] = new UIVertex
            {
                uv0 = new Vector2(startUV.x, endUV.y),
                color = endColor,
                position = new Vector2(startPosition.x, endPosition.y)
            };
            segment[2] = new UIVertex
            {
                uv0 = new Vector2(endUV.x, endUV.y),
                color = endColor,
                position = new Vector2(endPosition.x, endPosition.y)
            };
            segment[3] = new UIVertex
            {
                uv0 = new Vector2(endUV.x, startUV.y),
                color = startColor,
                position = new Vector2(endPosition.x, startPosition.y),
            };
            return segment;
        }
    }
}
