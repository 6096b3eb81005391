using System.Collections.Generic;
using UnityEngine;

public class LogicManager : MonoBehaviour
{
    public GameObject[] SpawnPoints;
    public GameObject TombPrefab;
    public GameObject GhostPrefab;
    public GameObject ZombiePrefab;

    // Start is called before the first frame update
    void Start()
    {
        SpawnStuff();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void SpawnStuff()
    {
        // Randomize spawnpoints
        List<GameObject> TempSpawnList = new List<GameObject>();
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            // A random insert index shuffles the list. The int Range excludes its max, so Count + 1
            // lets a point go last.
            int InsertPos = UnityEngine.Random.Range(0, TempSpawnList.Count + 1);
            TempSpawnList.Insert(InsertPos, SpawnPoints[i]);
        }

        // Each spawned type uses three points (tomb, ghost, zombie), so SpawnPoints needs three
        // per type that is not skipped.
        for (int i = 0; i < Globals.Sizes.Length; i++)
        {
            // Check if we are about to spawn "None"
            if (i == (int)TombTypes.None)
            {
                continue;
            }
            // Spawn tombstone
            Vector3 tombPos = TempSpawnList[0].transform.position;
            GameObject tomb = Instantiate(TombPrefab, tombPos, Quaternion.identity);
            tomb.GetComponent<Tombstone>().Type = (TombTypes)i;
            // Removing the used front entry makes index 0 the next free point.
            TempSpawnList.RemoveAt(0);

            // Spawn Ghost
            float GhostHeightOffset = 0.5f;
            Vector3 ghostPos = TempSpawnList[0].transform.position;
            GameObject ghost = Instantiate(
                GhostPrefab, ghostPos + (Vector3.up * GhostHeightOffset), Quaternion.identity);
            ghost.GetComponent<Ghost>().Type = (TombTypes)i;
            TempSpawnList.RemoveAt(0);

            // Spawn Zombie
            Vector3 zombiePos = TempSpawnList[0].transform.position;
            GameObject zombie = Instantiate(
                ZombiePrefab, zombiePos, Quaternion.identity);
            zombie.GetComponent<Zombie>().Type = (TombTypes)i;
            TempSpawnList.RemoveAt(0);
        }

        // Delete the spawnpoints
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            // All spawn points are destroyed, including unused ones.
            Destroy(SpawnPoints[i]);
        }
    }
}
