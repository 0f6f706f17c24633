/*
 * Shapes a tutorial mask from FUEMaskProperties by placing, rotating, sizing and mirroring the
 * inner image. It then converts that image's world corners into the cut-out's space and passes
 * them to the mesh and the cut-out rect. While the component is enabled, UpdateImage runs again
 * each time the inner image's vertices are marked dirty. isClickable and the skip image follow the
 * clickable flag in the properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class UIFUEMaskController : MonoBehaviour
    {
        public Image innerImage;
        public CutOutImage outImage;
        public UIFueMesh outImageMesh;
        public GameObject skipImage;
        public bool isClickable { get; private set; } = false;

        public FUEMaskProperties maskProperties;

        Vector3 offset;

        private void OnEnable()
        {
            innerImage.RegisterDirtyVerticesCallback(UpdateImage);
            // The main UI's anchored position is captured once, at enable time, and ConvertPoint
            // subtracts it from every corner.
            offset = (MonoSingleton<UIMainController>.Instance.transform as RectTransform).anchoredPosition;
        }

        private void OnDisable()
        {
            innerImage.UnregisterDirtyVerticesCallback(UpdateImage);
        }

        public void UpdateImage()
        {
            outImageMesh.UpdateImage();
            // SetProperties stores the corners in GetWorldCorners order, so index 0 is bottom-left
            // and index 2 is top-right; corners (0,0) and (100,50) give Rect(0,0,100,50).
            outImage.SetTargetRect(new Rect(outImageMesh.corners[0], outImageMesh.corners[2] - outImageMesh.corners[0]));
        }

        public void SetProperties()
        {
            innerImage.sprite = maskProperties.sprite;
            innerImage.rectTransform.localScale = maskProperties.scale;
            innerImage.rectTransform.position = maskProperties.position;
            innerImage.rectTransform.pivot = maskProperties.pivot;

            if(maskProperties.flipXY)
            {
                RectTransformUtility.FlipLayoutAxes(innerImage.rectTransform, true, false);
            }
            // A non-flipped mask has its rotation set back to zero, so a rotation from an earlier
            // flipped mask does not carry over.
            innerImage.rectTransform.eulerAngles = maskProperties.flipXY ? new Vector3(0, 0, 90) : Vector3.zero;

            // Any non-zero slice component selects the Sliced type; the slice values themselves
            // are not applied here.
            var slice = maskProperties.slice != Vector4.zero;
            innerImage.type = slice ? Image.Type.Sliced : Image.Type.Simple;
            innerImage.rectTransform.sizeDelta = maskProperties.size;

            innerImage.preserveAspect = false;

            // This overwrites the earlier scale and negates the axes chosen for mirroring; scale
            // (1,2) with mirrorX gives (-1,2).
            innerImage.rectTransform.localScale = new Vector2(maskProperties.mirrorX ? -maskProperties.scale.x : maskProperties.scale.x,
                maskProperties.mirrorY ? -maskProperties.scale.y : maskProperties.scale.y);  

            var corners = new Vector3[4];
            // Corners are read only after every transform change above, so they reflect the final
            // placement.
            innerImage.rectTransform.GetWorldCorners(corners);
            outImageMesh.corners = ConvertPoints(corners);

            isClickable = maskProperties.isClickable;
            if(skipImage != null)
            {
                skipImage.SetActive(isClickable);
            }

            UpdateImage();
        }

        private Vector3 ConvertPoint(Vector3 point)
        {
            // For point (110,60), offset (10,10) and an x lossyScale of 2, the result is (50,25);
            // the x scale is used for every axis.
            return (point - offset) / outImage.transform.lossyScale.x;
        }

        private Vector3[] ConvertPoints(Vector3[] points)
        {
            // Converts the array in place and returns that same array.
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = ConvertPoint(points[i]);
            }

            return points;
        }
    }
}
