using GarnoNo.Popup;
using UnityEngine;

namespace GarnoNo.Rating
{
    // Shows the rating popup by a saved count of CheckAndShowReviewNag calls: first at the
    // ReviewPopupFirstAppearanceWaitCount-th call, then at every ReviewPopupWaitCount-th call after
    // it (with 5 and 10: calls 5, 15, 25...).
    public static class ReviewManager
    {
        private const string CallCountKey = "ReviewManagerCallCount";

        public static int ReviewPopupWaitCount = 10;
        public static int ReviewPopupFirstAppearanceWaitCount = 5;

        public static int CallCount
        {
            get { return PlayerPrefs.GetInt(CallCountKey, 0); }
            private set { PlayerPrefs.SetInt(CallCountKey, value); }
        }

        // Counts this call; when it is a showing one, shows a clone of template (its rate button
        // opening url) through PopupManager and returns it, else returns null.
        public static PopupRating CheckAndShowReviewNag(PopupRating template, string url)
        {
            int count = CallCount + 1;
            CallCount = count;

            if (!IsShowingCount(count))
                return null;

            if (template == null)
            {
                Debug.LogError("ReviewManager: no rating popup template");
                return null;
            }

            var popup = Object.Instantiate(template);
            popup.Url = url;
            PopupManager.Instance.Show(popup);
            return popup;
        }

        private static bool IsShowingCount(int count)
        {
            int first = ReviewPopupFirstAppearanceWaitCount;
            if (count == first)
                return true;

            return count > first && ReviewPopupWaitCount > 0 && (count - first) % ReviewPopupWaitCount == 0;
        }
    }
}
