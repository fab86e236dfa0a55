using GarnoNo.Popup;
using UnityEngine;

namespace GarnoNo.Rating
{
    // Asks the player to rate the game. Rate opens the store page (Url) and closes; Later closes.
    public class PopupRating : PopupBase
    {
        public string Url { get; set; }

        public void OnRateButtonClick()
        {
            if (!string.IsNullOrEmpty(Url))
                Application.OpenURL(Url);
            Close();
        }

        public void OnLaterButtonClick()
        {
            Close();
        }
    }
}
