/*
 * Turns on one entry of pathObjects and keeps it in currentPath so DeactivatePath can later turn
 * the same object off.
 */
using UnityEngine;

namespace Boss
{
    [System.Serializable()]
    public class PlatformPathActivator
    {
        public GameObject[] pathObjects;    // Objects to start with.
        private GameObject currentPath;     // Path at the current time.
        
        public void ActivateRandomPath()
        {
            // The first entry of the shuffled result becomes currentPath, so pathObjects must hold
            // at least one object.
            GameObject[] array = pathObjects.FisherYatesShuffle(5);
            currentPath = array[0];
            currentPath.gameObject.SetActive(true);
        }

        public void DeactivatePath()
        {
            currentPath.gameObject.SetActive(false);
        }
    }

}
