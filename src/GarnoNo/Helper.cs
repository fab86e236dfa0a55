using UnityEngine;

namespace GarnoNo
{
    public static class Helper
    {
        // A screen as tall for its width as an iPhone X's (1125 x 2436): height / width above
        // 2.1. Ordinary 16:9 phones (1.78) and the 18:9 ones (2.0) are not.
        public static bool IsIPhoneX
        {
            get { return Screen.width > 0 && (float) Screen.height / Screen.width > 2.1f; }
        }
    }
}
