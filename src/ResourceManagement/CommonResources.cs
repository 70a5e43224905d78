/*
 * Holds a static pool of coroutine events shared by all asset managers to signal finished loads.
 */
namespace ResourceManagement
{
    public static class CommonResources
    {
        private const int init_event = 32;
        private const int max_event_cached = 64;

        public static ObjectPool<CoroutineMgr.CoroutineEvent> eventPool = new ObjectPool<CoroutineMgr.CoroutineEvent>(init_event, max_event_cached);
    }
}
