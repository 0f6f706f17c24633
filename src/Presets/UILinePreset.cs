/*
 * Applies a LinePrimitivePresetData to a progress line. Set copies color, thickness, Bezier
 * settings, caps and points onto the line renderer, assigns and loads the primitive asset
 * reference, and copies, positions and loads the stage-element sprite. Clear empties the points
 * and both references and drops the data.
 */
using UnityEngine;

namespace Presets
{
    public class UILinePreset : UIPreset
    {
        public LinePrimitivePresetData data;

        public UIProgressLine line;
        public UIPrimitiveAssetReference lineReference;
        public UISpriteAssetReference stageElementReference;

        public override void Init(PresetData data)
        {
            this.data = (LinePrimitivePresetData)data;
        }

        public override void Set()
        {
            // The line block and the primitive-reference block are each skipped when that
            // component is not assigned.
            if (line)
            {
                line.keyColor = this.data.KeyColor;
                line.layout.lineRenderer.LineThickness = this.data.LineThikness;
                line.layout.lineRenderer.BezierMode = this.data.BezierMode;
                line.layout.lineRenderer.BezierSegmentsPerCurve = this.data.BezierSegmentPerCurve;
                line.layout.lineRenderer.LineCaps = this.data.LineCaps;
                line.layout.lineRenderer.Points = this.data.Positions;
                // SetVerticesDirty makes the UI graphic rebuild its mesh with the new points and
                // settings.
                line.layout.lineRenderer.SetVerticesDirty();
            }

            if (lineReference)
            {
                // The asset is assigned directly; NeedLoad then decides whether it must be loaded.
                lineReference.asset = data.PrimitiveReference;
                if (lineReference.NeedLoad())
                {
                    lineReference.LoadObject();
                }
            }

            SpriteObjectData.CopySpriteReferenceFromData(stageElementReference, data.StageElementData);
            if (stageElementReference)
            {
                RectTransformData.CopyRectTranformFromData((RectTransform)stageElementReference.transform, data.StageElementData.position);
                if (stageElementReference.NeedLoad())
                {
                    stageElementReference.LoadObject();
                }
            }
        }

        public override void Clear()
        {
            if (lineReference)
            {
                line.layout.lineRenderer.Points = null;
                lineReference.Clear();
            }

            if (stageElementReference)
            {
                stageElementReference.Clear();
            }

            data = null;
        }
    }
}
