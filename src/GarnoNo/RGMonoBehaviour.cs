/*
 * Each component is looked up on first use and the reference is kept, so later reads skip the
 * lookup. A null cache is looked up again on every access, so a component that is missing at first
 * is still found once it is added.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    // MonoBehaviour with cached accessors for the components that sit on its own object.
    public class RGMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Marked NonSerialized so the caches are never saved with the object.
        /// </summary>
        [NonSerialized] private Image cachedImage;
        [NonSerialized] private RectTransform cachedRectTransform;
        [NonSerialized] private MeshRenderer cachedMeshRenderer;
        [NonSerialized] private MeshFilter cachedMeshFilter;

        public Image image
        {
            get
            {
                if (cachedImage == null)
                    cachedImage = GetComponent<Image>();
                return cachedImage;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (cachedRectTransform == null)
                    cachedRectTransform = transform as RectTransform;
                return cachedRectTransform;
            }
        }

        public MeshRenderer meshRenderer
        {
            get
            {
                if (cachedMeshRenderer == null)
                    cachedMeshRenderer = GetComponent<MeshRenderer>();
                return cachedMeshRenderer;
            }
        }

        public MeshFilter meshFilter
        {
            get
            {
                if (cachedMeshFilter == null)
                    cachedMeshFilter = GetComponent<MeshFilter>();
                return cachedMeshFilter;
            }
        }
    }
}
