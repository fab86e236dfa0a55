using UnityEngine;

namespace GarnoNo.Obsolete
{
    /// <summary>
    /// The player's high score, saved. Kept across scene loads.
    /// </summary>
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

        /// <summary>
        /// Raises the high score when the score beats it; true when it did.
        /// </summary>
        public bool AddNewScore(float score)
        {
            if (score <= HighScore)
                return false;

            HighScore = score;
            return true;
        }
    }
}
