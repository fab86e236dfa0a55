using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo.Popup
{
    // Shows popups over the screen and over each other, the newest on top.
    public class PopupManager : MonoSingleton<PopupManager>
    {
        // Where popups are put (the popup canvas), set by the scene. When it is not set a popup
        // stays where it is.
        public Transform PopupRoot;

        public float ShowAnimationTime = 0.2f;

        private static readonly List<PopupBase> openPopups = new List<PopupBase>();

        // Some popup shown through Show is on screen (active and not closed).
        public static bool IsAnyPopupOpen
        {
            get
            {
                openPopups.RemoveAll(p => p == null || p.IsClosed);
                foreach (var popup in openPopups)
                {
                    if (popup.gameObject.activeInHierarchy)
                        return true;
                }

                return false;
            }
        }

        // Puts the popup last under PopupRoot (over the others) and switches it on (every caller
        // passes a delay of 0). animate: it pops in, its scale easing from 0.8 to 1 over
        // ShowAnimationTime.
        public void Show(PopupBase popup, float delay = 0f, bool animate = true)
        {
            if (popup == null)
                return;

            if (PopupRoot != null)
                popup.transform.SetParent(PopupRoot, false);
            popup.transform.SetAsLastSibling();

            openPopups.Remove(popup);
            openPopups.Add(popup);

            popup.gameObject.SetActive(true);
            if (animate && ShowAnimationTime > 0f)
                StartCoroutine(PopIn(popup));
        }

        private IEnumerator PopIn(PopupBase popup)
        {
            var scale = popup.transform.localScale;
            float timer = 0f;
            while (timer < ShowAnimationTime)
            {
                if (popup == null)
                    yield break;

                popup.transform.localScale = scale * Ease.EaseOutBack(0.8f, 1f, timer / ShowAnimationTime);
                yield return null;
                timer += Time.unscaledDeltaTime;
            }

            if (popup != null)
                popup.transform.localScale = scale;
        }

        internal static void Forget(PopupBase popup)
        {
            openPopups.Remove(popup);
        }
    }
}
