// Stand-in for PUN's utility scripts ColorPerPlayer and PlayerRoomIndexingExtensions.GetRoomIndex.
using System;
using UnityEngine;

namespace ExitGames.UtilityScripts
{
    public class ColorPerPlayer : MonoBehaviour
    {
        // One colour a room index.
        public Color[] Colors = new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.white, Color.black, Color.gray, new Color(1, 0, 1) };
    }

    public static class PlayerRoomIndexingExtensions
    {
        // The player's place in its room, by order of joining (actor number); -1 when not in the current room.
        public static int GetRoomIndex(this PhotonPlayer player)
        {
            if (PhotonNetwork.room == null) return -1;
            PhotonPlayer[] list = PhotonNetwork.playerList;
            Array.Sort(list, (a, b) => a.ID.CompareTo(b.ID));
            return Array.IndexOf(list, player);
        }
    }
}
