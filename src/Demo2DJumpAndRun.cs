/*
 * When the local client joins a room as master client, spawns six "Physics Box" scene objects in
 * two columns of three, so the boxes are created once for the room rather than once per joining
 * player.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
    {
    void OnJoinedRoom()
        {
        if (!PhotonNetwork.isMasterClient)
            {
            return;
            
            }
        // hStep lowers each box by one unit, so rows sit at y = 5.5, 4.5 and 3.5 in both the x =
        // -4.5 and x = 4.5 columns.
        const float hPos = 5.5f;
        const float hStep = -1f;
        
         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f,  hPos + (0 * hStep), 0), Quaternion.identity, 0, null);
         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f,  hPos + (1 * hStep), 0), Quaternion.identity, 0, null);
         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f,  hPos + (2 * hStep), 0), Quaternion.identity, 0, null);

         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3( 4.5f,  hPos + (0 * hStep), 0), Quaternion.identity, 0, null);
         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3( 4.5f,  hPos + (1 * hStep), 0), Quaternion.identity, 0, null);
         PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3( 4.5f,  hPos + (2 * hStep), 0), Quaternion.identity, 0, null);
        }
    }
