/*
 * A style asset that turns an Image into a framed, masked photo and positions its content.
 * ApplyStyle gives the image its own copy of the material with the frame and mask textures set. It
 * also moves and tilts the content transform and, when a VerticalLayoutGroup is present, replaces
 * its padding and marks the layout for rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYDATO.Game.UI
{
    [CreateAssetMenu()]
    public class MaskedPhotoStyle : ScriptableObject
    {
        public const string OverlayTextureName = "_OverlayTex";
        public const string MaskTextureName = "_MaskTex";
        public Material Material;
        public Texture2D Frame;
        public Texture2D Mask;
        public float ContentTilt;
        public Vector2 ContentAnchorPos;
        public RectOffset ContentPadding;

        public void ApplyStyle(Image targetImage, RectTransform contentTransform = null)
        {
            if(targetImage != null)
            {
                //replace material and set textures
                targetImage.material = Instantiate(Material);
                targetImage.material.SetTexture(OverlayTextureName, Frame);
                targetImage.material.SetTexture(MaskTextureName, Mask);
            }

            if (contentTransform != null)
            {
                contentTransform.anchoredPosition = ContentAnchorPos;
                contentTransform.localEulerAngles = new Vector3(0, 0, ContentTilt);

                LayoutElement le = contentTransform.GetComponentInChildren<LayoutElement>(true);

                VerticalLayoutGroup vlg;
                if (ContentPadding != null && contentTransform.TryGetComponent(out vlg))
                {
                    // Copied field by field, so the layout group never holds the asset's own
                    // RectOffset.
                    vlg.padding = new RectOffset(
                        ContentPadding.left,
                        ContentPadding.right,
                        ContentPadding.top,
                        ContentPadding.bottom
                    );

                    LayoutRebuilder.MarkLayoutForRebuild(contentTransform);
                }
            }

        }


    }
}
