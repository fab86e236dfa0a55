namespace GarnoNo
{
    // An object that ObjectPooler hands out and takes back. Init runs each time it is taken from
    // the pool (after it is activated); Deactivate cleans it up and returns it to the pool.
    public class PoolableObject : RGMonoBehaviour
    {
        public virtual void Init()
        {
        }

        public virtual void CleanUp()
        {
        }

        // CleanUp runs while the object is still active, then the object is switched off, which
        // marks it free for the pool. The parent is left as it is.
        public virtual void Deactivate()
        {
            CleanUp();
            gameObject.SetActive(false);
        }
    }
}
