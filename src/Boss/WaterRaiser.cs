using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Boss
{
    [System.Serializable()]
    
    // Raise Object to a point and back down.
    public class WaterRaiser
    {
        public GameObject waterWallPrefab;
        /// <summary>
        /// Holds only the latest wall; a new spawn overwrites the reference without destroying the
        /// earlier wall.
        /// </summary>
        private GameObject spawn;
        public float minYWater;             // Minimum Y Point to raise from.
        public float maxYWater;             // Maximum Y Point to raise to.
        public float raisingDelay;          // Delay between each rising.
        public bool raised;
        /// <summary>
        /// Each earlier rise adds 0.8 to the wall's top and 0.1 to every rising step.
        /// </summary>
        public int raisedCount;

        /// <summary>
        /// Example: maxYWater 3, raisedCount 2 gives a top at position.y + 4.6.
        /// </summary>
        public IEnumerator SpawnWaterWall(Vector3 position)
        {
            // Get Initial Position
            Vector3 initalPos = position - new Vector3(0, minYWater, 0);
            // Ending Position: Account for Oil Height added to the wall every rise to create a new wall.
            Vector3 endingPos = position + new Vector3(0, maxYWater + (0.8f * raisedCount), 0); 
            // Create Object to Raise
            spawn = GameObject.Instantiate(waterWallPrefab);
            // Go to Initial Position
            spawn.transform.position = initalPos;
            // Traversal Distance
            float traversalDistance = Vector3.Distance(initalPos, endingPos);
            // Distance Traversed
            float traversedDistance = 0;
            // While not Raised enough.
            while(traversedDistance < traversalDistance - 0.002f)
            {
                // Set Traversal Distance.
                traversedDistance += traversalDistance * Time.deltaTime + (0.1f * raisedCount);
                // Move water upward until it is in place.
                spawn.transform.position = initalPos + new Vector3(0, traversedDistance, 0);
                // One step every 0.35 seconds, so the wall rises in visible jumps.
                yield return new WaitForSeconds(0.35f);
            }
            // Counted only when the loop completes; a stopped coroutine leaves the count
            // unchanged.
            raisedCount += 1;
            raised = true;
        }

        /// <summary>
        /// Needs a wall from SpawnWaterWall; with spawn unset the loop throws.
        /// </summary>
        public IEnumerator DespawnWaterWall(Vector3 position)
        {
            // Get Initial Position
            Vector3 initalPos = position - new Vector3(0, minYWater, 0);
            // Ending Position
            Vector3 endingPos = position + new Vector3(0, maxYWater, 0);
            // Traversal Distance
            float traversalDistance = Vector3.Distance(initalPos, endingPos);
            // Distance Traversed: from the wall's raised top
            float traversedDistance = spawn.transform.position.y - initalPos.y;
            // While moving
            while (traversedDistance > 0)
            {
                // Set Traversal Distance.
                traversedDistance -= traversalDistance * Time.deltaTime;
                // Move water downward until it is in place.
                spawn.transform.position = initalPos + new Vector3(0, traversedDistance, 0);
                yield return new WaitForSeconds(0.0005f);
            }
            // Delete Water Wall
            GameObject.Destroy(spawn);
            // Raised
            raised = false;
        }

        public void DestroyCurrent()
        {
            // Remove Current Element
            if(spawn != null)
            {
                GameObject.Destroy(spawn.gameObject);
            }
        }
    }


}
