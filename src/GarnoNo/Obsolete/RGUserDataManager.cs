/*
 * Keeps one saved best score in PlayerPrefs and raises it only when AddNewScore gets a higher
 * value; the object survives scene loads once initialised.
 */
using UnityEngine;

namespace GarnoNo.Obsolete
{
    public class RGUserDataManager : MonoSingleton<RGUserDataManager>
    {
        private const string HighScoreKey = "RGUserDataHighScore";

        public float HighScore
        {
            get { return PlayerPrefs.GetFloat(HighScoreKey, 0f); }
            private set { PlayerPrefs.SetFloat(HighScoreKey, value); }
        }

        public override void Init()
        {
            base.Init();
            DontDestroyOnLoad(gameObject);
        }

        // Raises the high score when the score beats it; true when it did.
        public bool AddNewScore(float score)
        {
            // An equal score returns false, so a tie is not reported as a new best.
            if (score <= HighScore)
                return false;

            HighScore = score;
            return true;
        }
    }
}
