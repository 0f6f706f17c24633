using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Rebuilds the image mesh as a grid with extra rows cut at each gradient key's height, so the
    /// vertical colour change follows the keys. Columns come only from the base mesh's x positions.
    /// </summary>
    public class GradientImage : Image
    {
        /// <summary>
        /// When null, the base Image mesh is kept unchanged.
        /// </summary>
        public Gradient gradient;
        private List<float> yUvs = new List<float>();
        private List<float> xUvs = new List<float>();
        private List<float> xPositions = new List<float>();
        private List<float> yPositions = new List<float>();

        #region Utility classes

        private class GradientColorKeyComparer : IComparer<GradientColorKey>
        {
            public int Compare(GradientColorKey x, GradientColorKey y)
            {
                return (x.time != y.time ? (x.time > y.time ? 1 : -1) : 0);
            }
        }

        #endregion

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);
            List<UIVertex> vertices = new List<UIVertex>();
            toFill.GetUIVertexStream(vertices);

            if (vertices.Count == 0)
            {
                return;
            }

            Vector2 rMin = rectTransform.rect.min;
            float height = rectTransform.rect.height;

            int i;
            if (gradient != null)
            {
                // Clear are lists, but don't dealloc as we will likely reuse the same size in re-allocating the same UiVertices
                yUvs.Clear();
                xUvs.Clear();
                xPositions.Clear();
                yPositions.Clear();

                GradientColorKey[] colorKeys = gradient.colorKeys;

                // Collect all positions (x, y) and uvs (x, y) to split the quad by
                for (i = 0; i < vertices.Count; i++)
                {
                    UIVertex v = vertices[i];

                    // Values are deduplicated by exact float equality. After sorting, each
                    // position list is paired with its uv list by index. That pairing holds only
                    // while every distinct position has one distinct uv and uv rises with
                    // position.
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

                // Clear old UI vert stream ready to repopulate
                toFill.Clear();

                // Adds a y cut at the height of each key not already present in the mesh.
                for (i = 0; i < colorKeys.Length; i++)
                {
                    GradientColorKey k = colorKeys[i];

                    // lerpY is used purely to split, not for actual interpolation along a gradient
                    float lerpY = height * k.time + rMin.y;

                    // If yPositions already contains this value, no split is needed there
                    if (!yPositions.Contains(lerpY))
                    {
                        // yPositions is still in insertion order here. A matching uv is found only
                        // when lerpY falls between two neighbouring entries that are ascending.
                        for (int x = 0; x < yPositions.Count - 1; x++)
                        {
                            float lastY = yPositions[x];
                            float nextY = yPositions[x + 1];

                            if (lerpY > lastY && lerpY < nextY)
                            {
                                //lerp between the two ys to get a new uv between
                                float lastYUv = yUvs[x];
                                float nextYUv = yUvs[x + 1];
                                // For y 0 to 100 with uv 0 to 1, lerpY 25 gives uv 0.25.
                                float actualLerpYuv = (
                                    ((nextYUv - lastYUv) * (lerpY - lastY) / (nextY - lastY)) + lastYUv);

                                if (!yUvs.Contains(actualLerpYuv))
                                {
                                    yUvs.Add(actualLerpYuv);
                                }
                            }
                        }

                        yPositions.Add(lerpY);
                    }
                }

                // Sort our lists as added out of order to split by up and right
                yUvs.Sort();
                xUvs.Sort();
                xPositions.Sort();
                yPositions.Sort();

                GradientColorKey lastCol = colorKeys[0];
                // Needs at least two colour keys, or colorKeys[1] throws.
                GradientColorKey nextCol = colorKeys[1];

                // Uvs and Positions for Y are assumed the same through the whole mesh
                for (int y = 0; y < yPositions.Count - 1; y++)
                {
                    float lastY = yPositions[y];
                    float lastYuv = yUvs[y];
                    float nextY = yPositions[y + 1];
                    float nextYuv = yUvs[y + 1];

                    // Rows end exactly at key heights, so the first key at or above the row top is
                    // the colour for that top edge. If none matches, nextCol keeps its previous
                    // value.
                    for (int colIndex = 0; colIndex < colorKeys.Length; colIndex++)
                    {
                        GradientColorKey col = colorKeys[colIndex];
                        float lerpY = col.time * height + rMin.y;

                        if (nextY <= lerpY)
                        {
                            nextCol = col;
                            break;
                        }
                    }

                    // Population Loop for triangles - X
                    for (int x = 0; x < xPositions.Count - 1; x++)
                    {
                        float lastX = xPositions[x];
                        float lastXuv = xUvs[x];
                        float nextX = xPositions[x + 1];
                        float nextXuv = xUvs[x + 1];
                        // One quad per gap between consecutive distinct x positions in this row.
                        UIVertex[] segmentVerts = CreateSegment(
                            new Vector2(lastX, lastY),
                            new Vector2(nextX, nextY),
                            new Vector2(lastXuv, lastYuv),
                            new Vector2(nextXuv, nextYuv),
                            (gradient.mode == GradientMode.Fixed ? nextCol.color : lastCol.color),
                            nextCol.color
                        );

                        toFill.AddUIVertexQuad(segmentVerts);
                    }

                    // New quad and gradient mode reset
                    lastCol = nextCol;
                }
            }
        }

        /// <summary>
        /// Vertices go start-start, start-end, end-end, end-start. Colour depends only on the y
        /// edge, so the gradient is vertical only.
        /// </summary>
        protected UIVertex[] CreateSegment(
            Vector2 startPosition,
            Vector2 endPosition,
            Vector2 startUV,
            Vector2 endUV,
            Color32 startColor,
            Color32 endColor)
        {
            // Setup output array with 4 points per quad
            UIVertex[] outputVertices = new UIVertex[4];

            // Indices - X is left / right, Y is Top / Bottom
            // startX, startY
            outputVertices[0].uv0 = new Vector2(startUV.x, startUV.y);
            outputVertices[0].color = startColor;
            outputVertices[0].position = new Vector2(startPosition.x, startPosition.y);

            // startX, endY
            outputVertices[1].uv0 = new Vector2(startUV.x, endUV.y);
            outputVertices[1].color = endColor;
            outputVertices[1].position = new Vector2(startPosition.x, endPosition.y);

            // endX, endY
            outputVertices[2].uv0 = new Vector2(endUV.x, endUV.y);
            outputVertices[2].color = endColor;
            outputVertices[2].position = new Vector2(endPosition.x, endPosition.y);

            // endX, startY
            outputVertices[3].uv0 = new Vector2(endUV.x, startUV.y);
            outputVertices[3].color = startColor;
            outputVertices[3].position = new Vector2(endPosition.x, startPosition.y);

            return (outputVertices);
        }
    }
}
