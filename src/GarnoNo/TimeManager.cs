/*
 * Gives the frame's scaled delta time through one shared accessor.
 */
using UnityEngine;

namespace GarnoNo
{
    public static class TimeManager
    {
        public static float DeltaTime
        {
            get { return Time.deltaTime; }
        }
    }
}
