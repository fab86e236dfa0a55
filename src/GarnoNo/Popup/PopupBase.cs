using System.Collections;
using UnityEngine;

namespace GarnoNo.Popup
{
    // A popup shown through PopupManager. Each popup is a fresh clone, so closing it destroys it.
    public class PopupBase : MonoBehaviour
    {
        public bool IsClosed { get; private set; }

        public virtual void Close()
        {
            Close(0f);
        }

        // Closes after delay seconds of real time (0: at once): the popup leaves the manager's
        // open list, is switched off and destroyed.
        public virtual void Close(float delay)
        {
            if (IsClosed)
                return;

            if (delay > 0f && isActiveAndEnabled)
            {
                StartCoroutine(CloseAfter(delay));
                return;
            }

            CloseNow();
        }

        private IEnumerator CloseAfter(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            CloseNow();
        }

        private void CloseNow()
        {
            if (IsClosed || this == null)
                return;

            IsClosed = true;
            PopupManager.Forget(this);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
