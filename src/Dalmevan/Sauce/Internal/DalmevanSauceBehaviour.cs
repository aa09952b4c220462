using System.Collections;
using UnityEngine;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// Runs the SDK's coroutines on one object that is kept across scene loads.
    /// </summary>
    internal class DalmevanSauceBehaviour : MonoBehaviour
    {
        private static DalmevanSauceBehaviour _instance;

        public static void InvokeCoroutine(IEnumerator coroutine)
        {
            // Unity's null check also covers an object that was destroyed since.
            if (_instance == null)
            {
                var go = new GameObject("DalmevanSauce");
                _instance = go.AddComponent<DalmevanSauceBehaviour>();
                DontDestroyOnLoad(go);
            }

            _instance.StartCoroutine(coroutine);
        }
    }
}
