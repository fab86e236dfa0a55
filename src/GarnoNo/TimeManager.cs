using UnityEngine;

namespace GarnoNo
{
    public static class TimeManager
    {
        /// <summary>
        /// The frame's scaled delta time.
        /// </summary>
        public static float DeltaTime
        {
            get { return Time.deltaTime; }
        }
    }
}
